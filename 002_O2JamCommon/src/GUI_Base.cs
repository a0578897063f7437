/*
 * Switches the app between full-screen GUI screens and provides shared helpers for prefab loading,
 * input blocking, popups and a network-timeout timer. A switch starts in ActiveGUI, which does
 * per-screen music, material and background work and creates or destroys the particle object.
 * DeactiveGUI then marks the switch in progress, raises an input blocker and asks the outgoing
 * screen's GUIBehaviour to deactivate. OnGUIDeactiveComplete frees memory and reaches
 * _activeInternal either through the splash show/hide transitions or after a one-frame wait, and
 * OnGUIActiveComplete ends the switch. Popups are stacked in depth through mNextPopupZ, and
 * DoUpdate raises a disconnect alert when the timed BlockInput overload stays shown longer than
 * m_nTimeOut seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

//--------------------------------------------------------------------------------
public class GUI_Base : UnityBehaviour
{
	/// <summary>
	/// Screens already instantiated. FindGUI searches this list before loading a prefab and appends
	/// each new screen, and Initialize disables and initializes every entry present at start.
	/// </summary>
	public List<GameObject> m_GUIObjects = new List<GameObject>();
	/// <summary>
	/// PrefabLoad adds this prefix and a slash to every name that does not contain "NotePrefabs",
	/// so "Particle" becomes "_Prefabs/Particle".
	/// </summary>
	public static readonly string PREFAB_RESOURCE_PATH = "_Prefabs";
	public static readonly string IMAGE_RESOURCE_PATH = "_MaterialImages";

	// 파티클
	private GameObject mParticleObj = null;

	/// <summary>
	/// Background effect that ActiveGUI switches per screen; PlayParticle turns it off whenever
	/// particles start.
	/// </summary>
	public Background m_BackgroundScript = null;

	/// <summary>
	/// Passed to PB_Audio.LoadAudioResources in Initialize.
	/// </summary>
	public string[] m_AudioResourceNames = new string[0];

	//
	// 화면 블럭 관련
	//
	public float BlockInputDefaultAlpha = 0.5f;

	/// <summary>
	/// Callback stored by the timed BlockInput overload and run by OnBlockInput when the timeout
	/// alert is answered.
	/// </summary>
	public delegate void delegateBlockInput();
	private delegateBlockInput mBlockInputHandler = null;

	/// <summary>
	/// Compared with whole elapsed seconds truncated toward zero, so with 10 the alert appears only
	/// once 11 seconds have passed.
	/// </summary>
	public int m_nTimeOut; //네트워크 무반응 시간 설정 (초단위)
	/// <summary>
	/// Set only by the timed BlockInput overload; DoUpdate returns early while it is false.
	/// </summary>
	bool    m_bUpdate;     //업데이트함수 구분
	int     m_nCurrentTime;//현재 시간
	DateTime m_dtmBeginningTime; //타이머를 시작한 시간


	
	/// <summary>
	/// Screen currently shown. It is reset to None when the outgoing screen finishes deactivating
	/// and set again in _activeInternal.
	/// </summary>
	protected GlobalEnum.GUIType mActivedGUI = GlobalEnum.GUIType.None;


	/// <summary>
	/// Makes ActiveGUI drop new requests during a switch. DeactiveGUI sets it; OnGUIActiveComplete
	/// clears it, and _activeInternal also clears it for Home.
	/// </summary>
	protected bool mActivationInProgress = false;

	public GameObject NavigatorObject;

	/// <summary>
	/// Full-screen sprite that catches input. BlockInput shows it at BlockInputDefaultAlpha or
	/// fully opaque, and GUIActivationBlock shows it fully transparent during switches.
	/// </summary>
	public SpriteRoot BlockInputObject;
	public PackedSprite m_BlockInputIndicator;


	/// <summary>
	/// OnGUISplashFinish compares a finished transition's name with the show name to decide whether
	/// to chain the hide transition.
	/// </summary>
	private readonly string GUISplashShowName = "GUISplashShow";
	private readonly string GUISplashHideName = "GUISplashHide";

	public AudioClip m_mainBGM = null;


	public GameObject Splash;
	/// <summary>
	/// Target screen kept across the asynchronous splash show and hide transitions.
	/// </summary>
	private GlobalEnum.GUIType mActiveGUIwhenSplashEnd = GlobalEnum.GUIType.None;


	public PopupControl m_PopupControl;
	/// <summary>
	/// Offset subtracted from this object's z for the next popup, so later popups get smaller z
	/// values. It is recomputed after each show and never drops below 100 after a close.
	/// </summary>
	private int mNextPopupZ = 100;


	/// <summary>
	/// Handed to ImageCache in Initialize.
	/// </summary>
	public Material m_ImageDefaultMaterial;

	#region #new virtual 함수 
	// 메모리 관련해서..
	public virtual void baseMusicLoadingNext()
	{}

	/// <summary>
	/// Called by _activeInternal when gameplay ends during album play with a next track, or during
	/// random play. The base versions do nothing.
	/// </summary>
	public virtual void baseMusicLoadingRandom()
	{ }
	#endregion

	/// <summary>
	/// Finishes a switch by recording the new screen in g_LastGUI, then starting the gameplay load,
	/// handing off to the music hooks, or activating the screen's GUIBehaviour with
	/// OnGUIActiveComplete as its callback. A request for None or for the screen already active
	/// only completes the switch.
	/// </summary>
	protected void _activeInternal(GlobalEnum.GUIType gui)
	{
		if (gui == GlobalEnum.GUIType.None || mActivedGUI == gui)
		{
			OnGUIActiveComplete();
			return;
		}

		mActivedGUI = gui;


		// Particles already created by ActiveGUI are restarted only on Home or MainContents, and
		// only when the animation option is on.
		if (mParticleObj != null)
		{
			if (mActivedGUI == GlobalEnum.GUIType.Home || mActivedGUI == GlobalEnum.GUIType.MainContents)
			{
				// 애니메이션 ON/OFF
				if (GlobalData.Instance.OptionAnimation)
				{
					PlayParticle();
				}
			}
		}


		// The previous screen is kept so that the welcome navigator and the post-gameplay music
		// branches can test which screen was left.
		GlobalEnum.GUIType oldGUI = GlobalData.Instance.g_LastGUI;
		GlobalData.Instance.g_LastGUI = mActivedGUI;


		// GamePlay has no screen object here: the splash fades in and the play scene loads
		// instead.
		if (gui == GlobalEnum.GUIType.GamePlay)
		{
			DoLoadGamePlay();
		}
		else
		{
			if (gui == GlobalEnum.GUIType.Home)
			{
				if (oldGUI == GlobalEnum.GUIType.Title)
				{
					if (_O2JamU_Application.Instance.m_useClientLoginSystem == true)
					{
						// The welcome text appears only on arrival at Home from Title while the
						// client login system is enabled.
						ShowNavigator(string.Format(GlobalData.GetString(StringDataEnum.Account.WELCOME_NAVITEXT), BRIVONOR.Singleton<NetworkData>.Instance.UserNickname));
					}
				}
			}

			if (oldGUI == GlobalEnum.GUIType.GamePlay)
			{
				// An album that has a next track and was not stopped skips normal activation: the
				// switch completes first, then the subclass loads the next music. Random play
				// takes the same shortcut.
				if (GlobalData.Instance.g_NowPlayData.is_album_play && GlobalData.Instance.g_NowPlayData.HasNextMusic() && GlobalData.Instance.g_NowPlayData.is_album_play_stop == false)
				{
					OnGUIActiveComplete();
					// 다음 Others를 Load
					baseMusicLoadingNext();
                    return;
				}
				else if (GlobalData.Instance.g_NowPlayData.is_play_random)
				{
					OnGUIActiveComplete();
					// 해당 Others를 Load
					baseMusicLoadingRandom();
                    return;
				}
			}

			// For Home the progress flag and blocker are cleared before its screen is looked up;
			// OnGUIActiveComplete repeats this when activation ends.
			if (mActivedGUI == GlobalEnum.GUIType.Home)
			{
				mActivationInProgress = false;
				GUIActivationBlock(false);
			}


			// FindGUI may instantiate the screen from its prefab on first use.
			GUIBehaviour gb = FindGUI(mActivedGUI);
			if (gb != null)
			{
				gb.Activation(OnGUIActiveComplete);
			}
			else
			{
				if (mActivedGUI != GlobalEnum.GUIType.None)
				{
					Debug.LogWarning("Active GUI not found:" + mActivedGUI);
				}
				OnGUIActiveComplete();
			}
		}
	}

	/// <summary>
	/// Orients the particle object for the current orientation, starts it if it is not already
	/// playing, and turns the background effect off. Snow particles are rotated 45 degrees outside
	/// portrait; other particles are mirrored by setting the y scale to -1. Requires mParticleObj
	/// to be non-null.
	/// </summary>
	public void PlayParticle()
	{
		if (GlobalData.Instance.m_bChristmas == true)
		{
			if (GlobalData.Instance.CurrentDisplay == ScreenOrientation.Portrait)
			{
				mParticleObj.transform.localEulerAngles = new Vector3(0, 0, 0);
			}
			else
			{
				mParticleObj.transform.localEulerAngles = new Vector3(0, 0, 45);
			}
		}
		else
		{
			Vector3 vScale = mParticleObj.transform.localScale;
			if (GlobalData.Instance.CurrentDisplay == ScreenOrientation.Portrait)
			{
				vScale.y = 1.0f;
			}
			else
			{
				vScale.y = -1.0f;
			}
			mParticleObj.transform.localScale = vScale;
		}

		MBParticleSystem mbParticleSystem = mParticleObj.GetComponent<MBParticleSystem>();
		if (mbParticleSystem != null && mbParticleSystem.Playing == false)
		{
			mbParticleSystem.Play();
		}

		if (m_BackgroundScript.gameObject.active == true)
		{
			m_BackgroundScript.SetBackgroundActive(false);			
		}
	}

	/// <summary>
	/// Halts the particles without destroying them; only ActiveGUI destroys the object.
	/// </summary>
	public void StopParticle()
	{
		MBParticleSystem mbParticleSystem = mParticleObj.GetComponent<MBParticleSystem>();
		if (mbParticleSystem != null)
		{
			mbParticleSystem.Halt();
		}
	}

	/// <summary>
	/// Shows or hides the blocker used during screen switches. When shown, its alpha is 0, so it
	/// catches input without dimming the screen. When hidden, its alpha is reset to
	/// BlockInputDefaultAlpha for later BlockInput calls. The indicator is hidden in both cases.
	/// </summary>
	protected void GUIActivationBlock(bool show)
	{
		if (BlockInputObject == null || BlockInputObject.transform == null)
			return;

		if (m_BlockInputIndicator != null)
		{
			m_BlockInputIndicator.gameObject.active = false;
		}

		Color alphaColor = BlockInputObject.color;
		alphaColor.a = show ? 0 : BlockInputDefaultAlpha;
		BlockInputObject.SetColor(alphaColor);
		BlockInputObject.gameObject.active = show;
	}

	/// <summary>
	/// If an activation is still in progress it drops the request and returns before any of the
	/// per-screen side effects (music, materials, background) are applied.
	/// </summary>
	public void ActiveGUI(GlobalEnum.GUIType gui, bool showSplash)
	{
		if (mActivationInProgress == true)
		{
			Debug.LogWarning("ActiveGUI: Waiting activation progress!");
			return;
		}

		switch (gui)
		{
			case (GlobalEnum.GUIType.Home):
				// Main BGM restarts only on arrival from Title or MissingReward or when forced,
				// and the force flag is consumed here.
				if (GlobalData.Instance.g_LastGUI == GlobalEnum.GUIType.Title
					|| GlobalData.Instance.g_LastGUI == GlobalEnum.GUIType.MissingReward
					|| GlobalData.Instance.g_ForcePlayHomeMusic == true)
				{
					PB_Audio.AllMusicStop(false);
					PB_Audio.PlayMusic(m_mainBGM, true, PB_Audio.AudioFade.Both);
					GlobalData.Instance.g_ForcePlayHomeMusic = false;
					// 해당 앨범으로 이동시 start 화면일때 백그라운드 무조건 정지상태가 되게
					m_BackgroundScript.SetBackgroundActive(false);
				}
				// 리셋트
				Debug.Log("g_SaveMusicListState.Clear()");
				// The saved music list state is cleared on every Home request.
				GlobalData.Instance.g_SavedMusicListState.Clear();
				break;
			case (GlobalEnum.GUIType.MissingReward):
				O2Singleton<MaterialManager>.Ptr.LoadSubType(GlobalEnum.SubMaterialType.MissingReward);
				break;
			case (GlobalEnum.GUIType.MainContents):
				// Gameplay stopped all music (see the GamePlay case), so returning from it to
				// MainContents restarts the main BGM.
				if (GlobalData.Instance.g_LastGUI == GlobalEnum.GUIType.GamePlay)
				{
					PB_Audio.AllMusicStop(false);
					PB_Audio.PlayMusic(m_mainBGM, true, PB_Audio.AudioFade.Both);
				}

				// 홈의 하위 화면
				if (GlobalData.Instance.g_SelectedHome == GlobalEnum.HomeSub.Start)
				{
					// @@@@@@@@@@@@이펙트@@@@@@@@@@@@@@@@@@@@
					// 홈의 start 화면이면
					// background 이펙트
					m_BackgroundScript.SetBackgroundActive((GlobalData.Instance.OptionAnimation == true));

				}
				else if (GlobalData.Instance.g_SelectedHome == GlobalEnum.HomeSub.MyAlbum)
				{
					// @@@@@@@@@@@@이펙트@@@@@@@@@@@@@@@@@@@@
					// 홈의 MyAlbum 화면이면
					// background 이펙트
					m_BackgroundScript.SetBackgroundActive((GlobalData.Instance.OptionAnimation == true));
					// start background로 돌아가기 위해서 선택 리셋트 
					GlobalData.Instance.MenuMainSelected = GlobalEnum.MainMenus.MUSICLIST_MyAlbum;
				}
				else if (GlobalData.Instance.g_SelectedHome == GlobalEnum.HomeSub.Store)
				{
					// Store, MyInfo and Option load their own sub-material sets; other sub-screens
					// load none here.
					O2Singleton<MaterialManager>.Ptr.LoadSubType(GlobalEnum.SubMaterialType.Store);
				}
				else if (GlobalData.Instance.g_SelectedHome == GlobalEnum.HomeSub.MyInfo)
				{
					O2Singleton<MaterialManager>.Ptr.LoadSubType(GlobalEnum.SubMaterialType.MyInfo);
					
				}
				else if (GlobalData.Instance.g_SelectedHome == GlobalEnum.HomeSub.Option)
				{
					O2Singleton<MaterialManager>.Ptr.LoadSubType(GlobalEnum.SubMaterialType.Option);
				}
				break;

			case (GlobalEnum.GUIType.GamePlay) :
				PB_Audio.AllMusicStop(false);
				// OnGUIActiveComplete hides this loading view when a switch completes.
				SOLVETRA_NativeViewHelper.Instance.ShowLoadingView();
				break;
			case (GlobalEnum.GUIType.Title):
				GlobalData.Instance.g_ActiveContents = GlobalEnum.ContentsSub.None;
				m_BackgroundScript.SetBackgroundActive(false);
				break;

		} // end of switch

		Debug.Log("ActiveGUI:" + gui);

		// Particles are created on Home, and on MainContents when IsDestroyPaticle is false.
		// Otherwise they are destroyed when IsDestroyPaticle is true, and the existing object is
		// kept in any remaining case.
		if (gui == GlobalEnum.GUIType.Home
			|| (gui == GlobalEnum.GUIType.MainContents && IsDestroyPaticle() == false)
		)
		{
			if (mParticleObj == null)
			{
				// 파티클 불러오기 및 재생
				GameObject particleRoot = null;

				if (GlobalData.Instance.m_bChristmas == true)
				{
					// The snow prefab goes with the rotated branch in PlayParticle.
					particleRoot = PrefabLoad("Particle_snow");
				}
				else
				{
					particleRoot = PrefabLoad("Particle");
				}

				mParticleObj = (GameObject)Instantiate(particleRoot);
				// The particle object is parented under GUI_Main rather than under this screen
				// set.
				mParticleObj.transform.parent = GUI_Main.Instance.transform;
			}

		}
		else if (IsDestroyPaticle() == true)
		{
			if (mParticleObj != null)
			{
				Destroy(mParticleObj);
				mParticleObj = null;
			}
		}

		// Every accepted request ends here, with mActivedGUI still naming the outgoing screen;
		// activation happens later through the deactivation callbacks.
		DeactiveGUI(mActivedGUI, gui, showSplash);
		
	}

	/// <summary>
	/// Drops the BGM clip reference before the base cleanup runs.
	/// </summary>
	protected override void DoOnDestroy()
	{
		m_mainBGM = null;
		Debug.Log(" !!!!!!!!!!!!!!!!!@@@@@@@@@@@@ m_mainBGM - NULL");

		//이 함수를 호출 해줘야 한다.
		base.DoOnDestroy();
	}


	/// <summary>
	/// Ends a switch: new ActiveGUI calls are allowed again, the transparent blocker is removed and
	/// the native loading view is hidden.
	/// </summary>
	private void OnGUIActiveComplete()
	{
		mActivationInProgress = false;
		GUIActivationBlock(false);

		SOLVETRA_NativeViewHelper.Instance.HideLoadingView();
	}


	/// <summary>
	/// Returns true for Start, MyAlbum and any sub-screen not listed, and false for the listed
	/// sub-screens, so particles stay alive while moving among those.
	/// </summary>
	private bool IsDestroyPaticle()
	{
		switch (GlobalData.Instance.g_SelectedHome)
		{
		case GlobalEnum.HomeSub.Start:
		case GlobalEnum.HomeSub.MyAlbum:
			return true;

		case GlobalEnum.HomeSub.MyInfo:
		case GlobalEnum.HomeSub.Option:
		case GlobalEnum.HomeSub.Store:
		case GlobalEnum.HomeSub.Promotion:
		case GlobalEnum.HomeSub.Notice:
		case GlobalEnum.HomeSub.UpdateIssue:
			return false;

		default:
			return true;
		}
	}

	/// <summary>
	/// Fades the splash alpha from 0 to 1 linearly over 0.5 seconds; resources are released and the
	/// Play scene is loaded only after the fade ends.
	/// </summary>
	private void DoLoadGamePlay()
	{
		Splash.active = true;
		AnimateFadeAlpha.Do(Splash, EZAnimation.ANIM_MODE.FromTo, 0, 1, true,
			EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear), 0.5f, 0, null,
			OnLoadGamePlayFadeEnd);
	}

	private void OnLoadGamePlayFadeEnd(EZAnimation anim)
	{
		UnInitialize();
		_O2JamU_Application.Instance.LoadScene(GlobalEnum.LoadScene.Play);
	}

	/// <summary>
	/// Each navigator helper fetches the Navigator component on every call.
	/// </summary>
	public void ShowNavigator(string text)
	{
		Navigator navi = NavigatorObject.GetComponent<Navigator>();
		navi.Show(text);
	}

	public void HideNavigator(bool bForce)
	{
		Navigator navi = NavigatorObject.GetComponent<Navigator>();
		navi.Hide(bForce);
	}

	public void RepositionNavigator()
	{
		Debug.Log("************* RepositionNavigator");
		Navigator navi = NavigatorObject.GetComponent<Navigator>();
		navi.Repositioning(GlobalData.Instance.CurrentDisplay);
	}

	/// <summary>
	/// Returns the listed screen whose GetGUIType matches the request. Otherwise it loads
	/// "MainMenu/" plus the type name, with "_Christmas" added for Home while m_bChristmas is set,
	/// so Home loads "_Prefabs/MainMenu/Home_Christmas". A new screen starts inactive and is
	/// registered and initialized before it is returned. Returns null when the prefab cannot be
	/// loaded.
	/// </summary>
	protected GUIBehaviour FindGUI(GlobalEnum.GUIType gui)
	{
		// 현재 생성되어 있는 지 확인
		foreach (GameObject list in m_GUIObjects)
		{
			if (list == null)
			{
				continue;
			}

			GUIBehaviour gb = list.GetComponent<GUIBehaviour>();
			if (gb != null && gb.GetGUIType() == (int)gui)
			{
				return gb;
			}
		}

		// 새로 생성
		string name = "MainMenu/" + gui.ToString();

		if (gui == GlobalEnum.GUIType.Home)
		{
			if (GlobalData.Instance.m_bChristmas == true)
				name += "_Christmas";
		}

		GameObject prefab = PrefabLoad(name);
		if (prefab != null)
		{
			GameObject guiObject = (GameObject)GameObject.Instantiate(prefab);
			guiObject.transform.parent = this.transform;
			// The prefab's local position and rotation are reapplied after reparenting under this
			// object.
			guiObject.transform.localPosition = prefab.transform.localPosition;
			guiObject.transform.localEulerAngles = prefab.transform.localEulerAngles;
			EZCamera.Rescale(guiObject);
			EZCamera.Sort();

			// The screen stays inactive until its Activation call.
			guiObject.SetActiveRecursively(false);

			// 메모리 사용량 줄이기 (하프텍스쳐)
			List<GameObject> sprites = new List<GameObject>();
			EZCamera.GetAllGUIObject(guiObject, ref sprites, false);

			// 하프텍스쳐
			if (GlobalData.IsHD() == false)
			{
				// Outside HD, each sprite that already has a texture is flagged IsHalfTexture to
				// save memory, as SetScale also does.
				for (int i = 0; i < sprites.Count; i++)
				{
					SimpleSprite sprite = sprites[i].GetComponent<SimpleSprite>();
					if (sprite != null)
					{
						if (sprite.renderer.material.mainTexture != null)
						{
							sprite.IsHalfTexture = true;
						}
					}
				}
			}

			// Registered so that the next FindGUI for this type reuses the screen.
			m_GUIObjects.Add(guiObject);
			guiObject.GetComponent<GUIBehaviour>().DoInit();
			return guiObject.GetComponent<GUIBehaviour>();
		}

		return null;
	}

	/// <summary>
	/// Shows or hides a blocker without touching the timeout timer. _bUsedAlpha chooses
	/// BlockInputDefaultAlpha or full opacity, and withIndicator plays the indicator's first
	/// animation.
	/// </summary>
	public void BlockInput(bool bShow, bool withIndicator = false, bool _bUsedAlpha = true)
	{
		if (bShow == false)
		{
			m_BlockInputIndicator.StopAnim();
			m_BlockInputIndicator.gameObject.active = false;
			BlockInputObject.gameObject.active = false;

		}
		else
		{
			Color alphaColor = BlockInputObject.color;
			if (_bUsedAlpha == true)
			{
				alphaColor.a = BlockInputDefaultAlpha;
				BlockInputObject.SetColor(alphaColor);
			}
			else
			{
				alphaColor.a = 1.0f;
				BlockInputObject.SetColor(alphaColor);
			}

			BlockInputObject.gameObject.active = true;

			if (withIndicator == true)
			{
				m_BlockInputIndicator.gameObject.active = true;
				m_BlockInputIndicator.PlayAnim(0);
			}
			else
			{
				m_BlockInputIndicator.StopAnim();
				m_BlockInputIndicator.gameObject.active = false;
			}
		}
	}

	/// <summary>
	/// Timed variant of BlockInput. Showing records the start time and the handler, always plays
	/// the indicator and uses the default alpha. Hiding stops the timer, so no alert appears if
	/// this is called within m_nTimeOut seconds.
	/// </summary>
	public void BlockInput(bool bShow, delegateBlockInput _BlockInputHandler)
	{
		if (bShow == false)
		{
			//타이머 루틴 Off
			m_bUpdate = false;

			m_BlockInputIndicator.StopAnim();
			m_BlockInputIndicator.gameObject.active = false;
			BlockInputObject.gameObject.active = false;
		}
		else
		{
			//타이머 루틴 on
			m_bUpdate = true;

			m_nCurrentTime = 0;
			m_dtmBeginningTime = DateTime.Now; //타이머 시작 시간

			// Only the show branch stores the handler, so DoUpdate's hide call with null keeps it
			// available for OnBlockInput.
			mBlockInputHandler = _BlockInputHandler;

			Color alphaColor = BlockInputObject.color;
			alphaColor.a = BlockInputDefaultAlpha;
			BlockInputObject.SetColor(alphaColor);
			BlockInputObject.gameObject.active = true;

			
			m_BlockInputIndicator.gameObject.active = true;
			m_BlockInputIndicator.PlayAnim(0);
		}
	}

	//---------------------------------------------------------------------------------
	public static GameObject InstantiateScale(GameObject parent, GameObject prefab, Vector3 position)
	{
		// Instantiates under parent at the given local position, rescales through SetScale and
		// returns the copy inactive.
		GameObject td = Instantiate(prefab) as GameObject;
		td.transform.parent = parent.transform;
		td.transform.localPosition = position;
		SetScale(td);

		td.SetActiveRecursively(false);

		return td;
	}

	public static GameObject InstantiateScale(GameObject parent, GameObject prefab)
	{
		// Places the copy at the parent's world position one unit lower in z, so a parent at z 5
		// gives z 4.
		GameObject td = Instantiate(prefab) as GameObject;
		td.transform.parent = parent.transform;
		Vector3 vPos = parent.transform.position;
		vPos.z--;
		td.transform.position = vPos;

		SetScale(td);

		td.SetActiveRecursively(false);

		return td;
    }

	/// <summary>
	/// Names containing "NotePrefabs" are passed to LocalizeManager unchanged; all others get the
	/// prefix. Logs a warning and returns null when nothing loads.
	/// </summary>
	public static GameObject PrefabLoad(string name)
	{
		GameObject prefab;
		if (name.Contains("NotePrefabs"))
		{
			prefab = LocalizeManager.PrefabLoad(name);
		}
		else
		{
			prefab = LocalizeManager.PrefabLoad(PREFAB_RESOURCE_PATH + "/" + name);
		}

		if (prefab == null)
		{
			Debug.LogWarning("** PREFAB_RESOURCE_PATH :" + PREFAB_RESOURCE_PATH);
			Debug.LogWarning("** PrefabLoad : invalid prefab " + name);
			return null;
		}

		return prefab;
	}

	/// <summary>
	/// Loads a Texture2D from Resources onto the sprite's material, then sets the sprite up with
	/// its current width and height and a texture area sized to the image, starting at (0,0).
	/// Returns false and leaves the sprite unchanged when the texture is missing.
	/// </summary>
	public static bool SimpleSpriteLoad(string _strPath, SimpleSprite _outImg)
	{
		Texture2D img = UnityEngine.Resources.Load(_strPath) as Texture2D;

		if (img == null)
		{
			return false;
		}

		_outImg.renderer.material.mainTexture = img;
		_outImg.Setup(_outImg.width, _outImg.height, Vector2.zero, new Vector2(img.width, img.height));

		return true;
	}

	public static bool CountryLoad(string _country, SimpleSprite _outImg)
	{
		// A code such as "KR" gives the path "Country_Flag/KR24". On failure the sprite is hidden.
		string strPath = string.Format("Country_Flag/{0}24", _country);

		if (!SimpleSpriteLoad(strPath, _outImg))
		{
			_outImg.Hide(true);
			return false;
		}

		return true;
	}

	public static bool LevelLoad(int _level, SimpleSprite _outImg)
	{
		// Levels above 30 are clamped, so 45 loads "Class_Code/Lv_30"; lower values are used as
		// given.
		if (_level > 30)
		{
			_level = 30;
		}

		string strPath = string.Format("Class_Code/Lv_{0}", _level);

		if (!SimpleSpriteLoad(strPath, _outImg))
		{
			_outImg.Hide(true);
			return false;
		}

		return true;
	}

	/// <summary>
	/// Collects every GUI object under obj, rescales them together and applies the half-texture
	/// flag outside HD.
	/// </summary>
	public static void SetScale(GameObject obj)
	{
		List<GameObject> objectList = new List<GameObject>();
		EZCamera.GetAllGUIObject(obj, ref objectList, false);

		EZCamera.Rescale(ref objectList);

		// 하프텍스쳐
		if (GlobalData.IsHD() == false)
		{
			for (int i = 0; i < objectList.Count; i++)
			{
				SimpleSprite sprite = objectList[i].GetComponent<SimpleSprite>();
				if (sprite != null)
				{
					if (sprite.renderer.material.mainTexture != null)
					{
						sprite.IsHalfTexture = true;
					}
				}
			}
		}
	}

	#region : GUI Activation/Deactivation
	/// <summary>
	/// Starts a switch: marks it in progress, closes popups and the navigator, and raises the
	/// transparent blocker. It then asks the outgoing screen to deactivate, with
	/// OnGUIDeactiveComplete as the callback and the target and splash flag passed through. When no
	/// outgoing screen is found, as with None, it completes at once.
	/// </summary>
	public void DeactiveGUI(GlobalEnum.GUIType deactiveGUI, GlobalEnum.GUIType activeGUI, bool showSplash)
	{
		mActivationInProgress = true;

		PreDeactive();
		GUIActivationBlock(true);

		// 비활성화 GUI
		GUIBehaviour dgb = FindGUI(deactiveGUI);
		if (dgb != null)
		{
			dgb.Deactivation(OnGUIDeactiveComplete, (int)activeGUI, showSplash);
		}
		else
		{
			if (deactiveGUI != GlobalEnum.GUIType.None)
			{
				Debug.LogWarning("Deactive GUI not found:" + deactiveGUI);
			}
			OnGUIDeactiveComplete((int)activeGUI, showSplash);
		}
	}

	/// <summary>
	/// After memory cleanup the current screen is cleared. The target is then activated through the
	/// splash transitions, or after an end-of-frame wait when no splash transition could start.
	/// </summary>
	private void OnGUIDeactiveComplete(int activeGUI, bool showSplash)
	{
		// 스택된 팝업창 많을경우 렉 걸림
		PostDeactive();

		mActivedGUI = GlobalEnum.GUIType.None;

		if (showSplash == true)
		{
			if (GUISplash(true, (GlobalEnum.GUIType)activeGUI))
			{
				return;
			}
		}

		StartCoroutine(ActiveWait((GlobalEnum.GUIType)activeGUI));
	}

	/// <summary>
	/// Defers _activeInternal until the end of the current frame.
	/// </summary>
	IEnumerator ActiveWait(GlobalEnum.GUIType activeGUI)
	{

		yield return new WaitForEndOfFrame();

		_activeInternal(activeGUI);
	}


	/// <summary>
	/// Stores the target, then plays the show or hide transition with OnGUISplashFinish registered
	/// for its end. Returns false when Splash has no EZAnimate or the named transition is missing.
	/// </summary>
	protected bool GUISplash(bool show, GlobalEnum.GUIType activeWhenSplashEnd)
	{
		mActiveGUIwhenSplashEnd = activeWhenSplashEnd;
		EZAnimate ezanim = Splash.GetComponent<EZAnimate>();
		if (ezanim == null)
		{
			return false;
		}

		if (show)
		{
			Splash.active = true;
			EZTransition t = ezanim.GetTransition(GUISplashShowName);
			if (t != null)
			{
				t.AddTransitionEndDelegate(OnGUISplashFinish);
				ezanim.PlayAnim(GUISplashShowName);
				return true;
			}
		}
		else
		{
			EZTransition t = ezanim.GetTransition(GUISplashHideName);
			if (t != null)
			{
				t.AddTransitionEndDelegate(OnGUISplashFinish);
				ezanim.PlayAnim(GUISplashHideName);
				return true;
			}
		}
		return false;
	}

	private void OnGUISplashFinish(EZTransition trans)
	{
		// The delegate is removed first so that repeated splashes do not stack callbacks on the
		// transition.
		trans.RemoveTransitionEndDelegate(OnGUISplashFinish);

		// After the show transition the hide is chained; after the hide, Splash is turned off, the
		// remembered screen is activated and the target is reset.
		if (trans.name == GUISplashShowName)
		{
			GUISplash(false, mActiveGUIwhenSplashEnd);
		}
		else
		{
			Splash.active = false;
			_activeInternal(mActiveGUIwhenSplashEnd);
			mActiveGUIwhenSplashEnd = GlobalEnum.GUIType.None;
		}
	}
	#endregion

	#region : Pre/Post Deactivate

	/// <summary>
	/// Releases this scene's resources before gameplay loads: audio, popup resources, MainContents
	/// materials, the disconnect handler, unused assets and the image byte cache.
	/// </summary>
	public void UnInitialize()
	{
		// 사운드 리소스 언로드
		PB_Audio.UnloadAudioResources();

		// 팝업창 리소스 언로드
		m_PopupControl.UnLoad();

		// 리소스 매니저 해제
		O2Singleton<MaterialManager>.Ptr.UnLoad(GlobalEnum.MainMaterialType.MainContents);

		BRIVONOR.Singleton<NetworkHandler>.Instance.OnServerDisconnectedHandler = null;
        
        // 중복 Sprite 참조에 대한 사용하지 않는 Sprite 제거
        Resources.UnloadUnusedAssets();

		// Image Memory Cach 제거
		ImageCache.Instance.ClearBytesCache();
	}

	private void PreDeactive()
	{
		// GUI 활성화가 이루어지기 전에는 팝업창 종류
		ClearPopups();

		HideNavigator(true);
	}

	/// <summary>
	/// Refreshes the image id cache, unloads unreferenced assets and forces a garbage collection,
	/// logging total memory before and after.
	/// </summary>
	private void PostDeactive()
	{
		// 이미지 id 캐시를 제거함
		FT_Manager.RefreshCache();

		// unused reference로 남아 있는 Texture, Mesh, Material 같은 리소스 제거
		Debug.Log(string.Format("**** GUI Deactive GC : {0}", System.GC.GetTotalMemory(true)));
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		Debug.Log(string.Format("**** GUI Deactive GC Finish : {0}", System.GC.GetTotalMemory(true)));
	}
	#endregion

	#region : Popup
	public PopupBackground Popup(PopupControl.Kind kind,
		PopupControl.delegatePopupNotify notifyHandler = null)
	{
		// These overloads forward to the full Popup with null for the missing arguments.
		return Popup(kind, Vector3.zero, notifyHandler, null);
	}

	public PopupBackground Popup(PopupControl.Kind kind,
		Vector3 position, PopupControl.delegatePopupNotify notifyHandler = null)
	{
		return Popup(kind, position, notifyHandler, null);
	}

	public PopupBackground Popup(PopupControl.Kind kind,
		Vector3 position, PopupControl.delegatePopupNotify notifyHandler, AlertData alertData)
	{
		return Popup(kind, position, notifyHandler, alertData, null);
	}
	
	
	/// <summary>
	/// The popup's z is this object's z minus mNextPopupZ. If two popups are open after this one
	/// shows, the next offset becomes 300. Kind None returns null without showing anything.
	/// </summary>
	public PopupBackground Popup(PopupControl.Kind kind,
		Vector3 position, PopupControl.delegatePopupNotify notifyHandler, AlertData alertData, params object[] param)
	{
		if (kind == PopupControl.Kind.None) return null;

		position.z = transform.position.z - mNextPopupZ;
		PopupBackground pb = m_PopupControl.Show(kind, position, OnPopupClose, notifyHandler, alertData, param);

		if (pb != null)
		{
			int openList = m_PopupControl.GetNumOpenPopupList();
			mNextPopupZ = 100 * (openList + 1);
		}
		return pb;
	}

	/// <summary>
	/// Uses the same depth rule but always places the popup at x and y 0 and takes a notify handler
	/// that receives data.
	/// </summary>
	public PopupBackground PopupWithData(PopupControl.Kind kind,
		PopupControl.delegatePopupNotifyWithData notifyWithDataHandler)
	{
		if (kind == PopupControl.Kind.None) return null;

		PopupBackground pb = m_PopupControl.Show(kind, new Vector3(0, 0, transform.position.z - mNextPopupZ), OnPopupClose, notifyWithDataHandler);

		if (pb != null)
		{
			int openList = m_PopupControl.GetNumOpenPopupList();
			mNextPopupZ = 100 * (openList + 1);
		}

		return pb;
	}


	/// <summary>
	/// Alert-type variant; it has no None check and logs the offset used.
	/// </summary>
	public PopupBackground Popup(AlertData.AlertType alertType, PopupControl.delegatePopupNotify notifyHandler = null)
	{
		PopupBackground pb = m_PopupControl.Show(alertType, new Vector3(0, 0, transform.position.z - mNextPopupZ), OnPopupClose, notifyHandler);

		Debug.Log("NextPopup Z : " + mNextPopupZ);

		if (pb != null)
		{
			int openList = m_PopupControl.GetNumOpenPopupList();
			mNextPopupZ = 100 * (openList + 1);
		}

		return pb;
	}

	/// <summary>
	/// Steps the depth back by 100 with a floor of 100, so 300 becomes 200 and 100 stays 100, then
	/// closes through PopupControl.
	/// </summary>
	private void OnPopupClose(GameObject go)
	{
		mNextPopupZ -= 100;
		mNextPopupZ = Mathf.Max(100, mNextPopupZ);

		m_PopupControl.Close();
	}

	/// <summary>
	/// Closing all popups resets the depth to its base of 100.
	/// </summary>
	public void ClearPopups()
	{
		m_PopupControl.CloseAll();

		mNextPopupZ = 100;
	}
	#endregion

	/// <summary>
	/// Re-requests the current screen with the splash. The same-screen shortcut in _activeInternal
	/// does not apply because deactivation resets mActivedGUI to None first. The request is dropped
	/// while a switch is in progress.
	/// </summary>
	protected void OnDisplayChanged(ScreenOrientation changedDisplay)
	{
		ActiveGUI(mActivedGUI, true);
	}


	/// <summary>
	/// Turns the camera 90 degrees for LandscapeLeft, records the native orientation, hooks native
	/// image events, hides the blocker and splash, loads popups and audio, initializes each
	/// prebuilt screen while it is inactive, and leaves the timeout timer off.
	/// </summary>
	protected virtual void Initialize()
	{

		if (GlobalData.Instance.CurrentDisplay == ScreenOrientation.LandscapeLeft)
		{
			Camera.main.transform.localEulerAngles = new Vector3(0, 0, 90);
		}
		else
		{
			Camera.main.transform.localEulerAngles = Vector3.zero;
		}

		GlobalData.Instance.g_NativeOrientation = GlobalData.Instance.CurrentDisplay;

		SOLVETRA_Image.OnImageLoadCompleteEvent += BRIVONOR.Singleton<DownloadData>.Instance.OnNativeImageLoadCompleteHandler;
		SOLVETRA_Image.OnImageLoadFailedEvent += BRIVONOR.Singleton<DownloadData>.Instance.OnNativeImageLoadFailedHandler;
		ImageCache.Instance.SetDefaultMaterial(m_ImageDefaultMaterial);

		Color alphaColor = BlockInputObject.color;
		alphaColor.a = BlockInputDefaultAlpha;
		BlockInputObject.SetColor(alphaColor);
		BlockInputObject.gameObject.active = false;
		Splash.active = false;

		// 팝업창 리소스 로드
		m_PopupControl.Load();
		m_PopupControl.gameObject.SetActiveRecursively(false);

		foreach (GameObject gui in m_GUIObjects)
		{
			gui.SetActiveRecursively(false);
			gui.GetComponent<GUIBehaviour>().DoInit();
		}

		NavigatorObject.SetActiveRecursively(false);

		// 사운드 리소스 로드
		PB_Audio.LoadAudioResources(m_AudioResourceNames);

		_O2JamU_Application.Instance.UpdateScreenMarginBlock(1500f);

		m_bUpdate = false;
	}

	/// <summary>
	/// Runs DoUpdate only while MonoBehaviourUpdateAllow is set, and passes any exception to
	/// HandleException.
	/// </summary>
	protected void Update()
	{
		try
		{
			if (MonoBehaviourUpdateAllow == true)
			{
				DoUpdate();
			}
		}
		catch (Exception e)
		{
			HandleException(e);
		}
	}

	protected override void DoUpdate()
	{
		base.DoUpdate();


		if (m_bUpdate == false)
		{
			return;
		}

		//현재 시간
		TimeSpan chkTime = DateTime.Now - m_dtmBeginningTime;
		m_nCurrentTime = (int)chkTime.TotalSeconds;

		// On timeout the timer stops, the blocker is hidden and a disconnection alert appears
		// whose answer runs OnBlockInput.
		if (m_nCurrentTime > m_nTimeOut) //현재시간이 resTime 초과하면 네트워크 반응 없음 메시지 지정
		{
			m_bUpdate = false;

			BlockInput(false, null);

			AlertData alertData = new AlertData(string.Empty, GlobalData.GetString(StringDataEnum.Network.DISCONNECTED), GlobalData.GetString(StringDataEnum.UITEXT.OKTEXT));
			Popup(PopupControl.Kind.Alert, Vector3.zero, this.OnBlockInput, alertData);
			
		}
	}
	/// <summary>
	/// Runs the stored handler, if any, whichever button or popup kind is reported.
	/// </summary>
	private void OnBlockInput(int btnIndex, PopupControl.Kind popupKind)
	{
		if (mBlockInputHandler != null)
		{
			mBlockInputHandler();
		}
	}
}
