/*
 * Runs the play scene as a singleton that moves between sub-scenes with a fade on m_BlockInput.
 * LoadSubScene records the target and calls DeActive, which fades out; OnFadeOutEnd then tears
 * down the previous sub-scene, and Active builds the new one. Active either loads the menu scene
 * or fades into gameplay or the result screen, and OnFadeEnd runs the step that follows the fade.
 * Server requests are serialized by the shared flag m_bWaitPacket: each Send coroutine waits for
 * it to clear, reconnects if needed, sets it and sends. The acknowledgement handlers registered in
 * DoOnEnable clear it and mostly forward the packet to the result screen. Popup helpers load
 * localized prefabs, rescale them and rotate them for the landscape orientations.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUI_GamePlay : O2Singleton<GUI_GamePlay>
{
    /// <summary>
    /// Stored in m_currentScene. Active builds GamePlay and Result inside this scene. GUI and
    /// GUI_RecipeList both leave it by loading the menu scene.
    /// </summary>
    public enum SubScene
    {
		GamePlay,
        Result,
        GUI,
		GUI_RecipeList,
    }
	
    /// <summary>
    /// Prefix joined with "/" and a prefab name field to build the path given to
    /// LocalizeManager.PrefabLoad, for example "NotePrefabs/" + m_alertPrefabName.
    /// </summary>
    public static readonly string PREFABS_RESOURCE_PATH = "NotePrefabs";
    /// <summary>
    /// DoStart overwrites this with Result or GamePlay before its first Active call. GUI is also
    /// the value that makes DeActive skip the fade.
    /// </summary>
    private SubScene m_currentScene = SubScene.GUI;
	/// <summary>
	/// Set by LoadSubScene so OnFadeOutEnd knows which sub-scene it is leaving. Only Result has
	/// teardown work there.
	/// </summary>
	private SubScene m_prevScene;
	
    /// <summary>
    /// Overlay that both swallows input and is the target of every alpha fade. The fade paths and
    /// Inputblock toggle its active state.
    /// </summary>
    public GameObject m_BlockInput = null;
	
	/// <summary>
	/// Gameplay controller, kept inactive except while ActiveGamePlay has it running. DoAwake,
	/// OnFadeOutEnd and the Result branch of Active deactivate it.
	/// </summary>
	public GamePlayManager m_gamePlayManager = null;
	
	/// <summary>
	/// Created only by the Result branch of Active and destroyed in OnFadeOutEnd when leaving
	/// Result. The ranking, result, mission and album-list handlers call into it directly, so they
	/// expect the result screen to exist when those packets arrive.
	/// </summary>
	private GameResultContents m_result = null;
	public string m_resultPrefab = null;
	
	/// <summary>
	/// The one request-in-flight flag shared by ConnectToServer, every Send coroutine,
	/// StartNetworkWaitTimer and the acknowledgement handlers. While it is set, the Send coroutines
	/// yield one frame at a time before sending.
	/// </summary>
	private bool m_bWaitPacket;
	
	/// <summary>
	/// Prefab names under PREFABS_RESOURCE_PATH. ShowAlertPopup, ShowAddAlbumPopup,
	/// ShowOptimizePresetPopup and ShowInduceFormalPopup each load theirs from one of these fields.
	/// </summary>
	public string m_alertPrefabName = null;
	public string m_strAddAlbumPrefabName = null;
	public string m_strOptimizePresetPrefabName = null;
	public string m_InduceFormalPrefabName = null;
	
	/// <summary>
	/// Created on the first album-list acknowledgement. The two album-music acknowledgement
	/// handlers forward to it, so they need that list to have arrived first.
	/// </summary>
	private GUI_AddAlbum m_GUIAddAlbum = null;
	
    /// <summary>
    /// True while a fade started by DeActive or the GamePlay branch of Active is running. OnFadeEnd
    /// and OnFadeOutEnd clear it.
    /// </summary>
    private bool m_bAnimation;
	public bool IsAnimation{
        get
        {
            return m_bAnimation;
        }
    }
	
	private MissionReward m_reward;
	
	/// <summary>
	/// Instantiated on the first back-key press and then kept as a child of this object. Later
	/// presses only show or hide it.
	/// </summary>
	private GameObject androidExitPopup = null;
	
	/// <summary>
	/// Used as a queue. ShowClassUpPopup shows entry 0, and OnClassUpClicked removes entry 0, so
	/// each click moves on to the next reward.
	/// </summary>
	public List<LevelUpReward> m_listLevelUpReward = new List<LevelUpReward>();
	
	public delegate void delegateOnCloseClassUp();
	
	/// <summary>
	/// Invoked by OnClassUpClicked after each reward is removed. ShowClassUpPopup sets it before
	/// anything else, so it is replaced even when the queue is empty.
	/// </summary>
	public delegateOnCloseClassUp onCloseClassUpHandler = null;
	
	/// <summary>
	/// Static, so it keeps its value across instances of this scene. It holds the last message from
	/// the location callback and is copied into WGS84_my_location by SendGamePlayResult. It stays
	/// empty until a callback arrives.
	/// </summary>
	private static string m_lbsResult = string.Empty;

	/// <summary>
	/// Hides the gameplay objects before Start, so nothing of them shows until Active decides which
	/// sub-scene to build.
	/// </summary>
	protected override void DoAwake()
	{
		m_gamePlayManager.gameObject.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Chooses the first sub-scene: Result when the album play was stopped, GamePlay otherwise. It
	/// then installs the disconnect handler, rotates the camera to the orientation angle and
	/// reconnects if the game server is down. Finally it calls Active directly, with no fade-out,
	/// and hooks the device keys afterwards.
	/// </summary>
	protected override void DoStart()
	{
		PBN_System.OnApplicationShowEvent = OnApplicationShowEvent;
			
        // Orthographic mode sorts transparent objects by depth along the view direction, not by
        // distance from the camera position.
        Camera.main.transparencySortMode = TransparencySortMode.Orthographic;
		
		if (GlobalData.Instance.g_NowPlayData.is_album_play_stop)
		{
			m_currentScene = SubScene.Result;
		}
		else
		{
			m_currentScene = SubScene.GamePlay;
		}	

		NetworkHandler.Instance.OnServerDisconnectedHandler = OnServerDisconnected;
		
		Camera.mainCamera.transform.localEulerAngles = new Vector3(
			0, 0, GlobalData.Instance.GetOrientationAngle());
		
		if(_O2JamU_Application.Instance)
			_O2JamU_Application.Instance.UpdateScreenMarginBlock(10.0f);

		// ConnectToServer sets m_bWaitPacket. The cost-check coroutine started after the GamePlay
		// fade therefore waits until StartNetworkWaitTimer sees the connection up.
		if(!Network.Instance.get_GameServer.Connected)
		{			
			ConnectToServer();
		}
		
		Active();
			
		PBN_System.OnPressedDeviceKey = OnPressedDeviceKey;
	}
	
	
	
	
	/// <summary>
	/// Only the event for becoming active again is handled. It refreshes the camera orientation
	/// after the app returns to the foreground.
	/// </summary>
	private void OnApplicationShowEvent(PBN_System.EApplicationShowType showType)
	{
		if(showType == PBN_System.EApplicationShowType.applicationDidBecomeActive)
		{
			Debug.LogError("GUI_GamePlay - OnApplicationShowEvent");
			
			GlobalData.Instance.UpdateCameraOrientation(true);
        }
	}
	
	/// <summary>
	/// The static PBN_System callbacks point at this instance's methods, so they are cleared before
	/// the object goes away.
	/// </summary>
	protected override void DoOnDestroy()
	{
		PBN_System.OnPressedDeviceKey = null;
		PBN_System.OnApplicationShowEvent = null;
		
		base.DoOnDestroy();
	}
	
	
	
	/// <summary>
	/// Only the back key is handled. The first press instantiates the exit popup, parents it here,
	/// activates it and pauses gameplay. Later presses show it and pause again if it is hidden, or
	/// hide it if it is shown. In GamePlay the same steps run only when enablePause allows a pause.
	/// </summary>
	private void OnPressedDeviceKey(string key)
	{
		if(key.Equals("KEYCODE_BACK"))
		{
			if(m_currentScene != SubScene.GamePlay)
			{
				if(androidExitPopup == null)
				{
	                GameObject prefab = GUI_Base.PrefabLoad("_Android/GUI_Exit");
	                androidExitPopup = (GameObject)Instantiate(prefab);
	                androidExitPopup.transform.parent = gameObject.transform;

	                EZCamera.Rescale(androidExitPopup);
	                EZCamera.Sort();

	                GUIBehaviour popup = androidExitPopup.GetComponent<GUIBehaviour>();
	                if (popup != null)
	                {
	                    popup.Activation(null);
						O2Singleton<GamePlayManager>.Ptr.PauseButtonDown();
	                    return;
	                }
				}
				
				// An inactive popup was hidden by an earlier press, so it is reactivated and
				// gameplay is paused again. An active one is simply hidden.
				if(androidExitPopup.active == false)
				{
					GUIBehaviour popup = androidExitPopup.GetComponent<GUIBehaviour>();
	                popup.Activation(null);
					O2Singleton<GamePlayManager>.Ptr.PauseButtonDown();
				}
				else
				{
					androidExitPopup.SetActiveRecursively(false);
				}
			}
			else
			{
				// Pausing is not allowed at this moment, so the back key does nothing during play.
				if(!O2Singleton<GamePlayManager>.Ptr.enablePause())
				{
					return;
				}
				
				if(androidExitPopup == null)
				{
	                GameObject prefab = GUI_Base.PrefabLoad("_Android/GUI_Exit");
	                androidExitPopup = (GameObject)Instantiate(prefab);
	                androidExitPopup.transform.parent = gameObject.transform;

	                EZCamera.Rescale(androidExitPopup);
	                EZCamera.Sort();

	                GUIBehaviour popup = androidExitPopup.GetComponent<GUIBehaviour>();
	                if (popup != null)
	                {
	                    popup.Activation(null);
						O2Singleton<GamePlayManager>.Ptr.PauseButtonDown();
	                    return;
	                }
				}
				
				if(androidExitPopup.active == false)
				{
					GUIBehaviour popup = androidExitPopup.GetComponent<GUIBehaviour>();
	                popup.Activation(null);
					O2Singleton<GamePlayManager>.Ptr.PauseButtonDown();
				}
				else
				{
					androidExitPopup.SetActiveRecursively(false);
				}
			}
		}
	}
	
	/// <summary>
	/// Each acknowledgement handler added here has a matching removal in DoOnDisable. Keep the two
	/// lists in step so a disabled instance receives no packets.
	/// </summary>
	protected override void DoOnEnable()
	{
		NetworkHandler.Instance.Add_G2C_Handler<G2C_RequestMusicRankingMyRankingAck>(
			OnG2C_RequestMusicRankingMyRanking);
		NetworkHandler.Instance.Add_G2C_Handler<G2C_PlayerGameStartCostCheckAck>(
			OnG2C_CostAck);
		NetworkHandler.Instance.Add_G2C_Handler<G2C_RequestRandomPlayAck>(
			OnG2C_RequestRandomPlayAck);
        NetworkHandler.Instance.Add_G2C_Handler<G2C_SetGameplayResultAck>(
            OnG2C_SetGameplayResultAck);
		NetworkHandler.Instance.Add_G2C_Handler<G2C_SetMyAlbumGameplayResultAck>(
            OnG2C_SetMyAlbumGameplayResultAck);
		NetworkHandler.Instance.Add_G2C_Handler<G2C_RequestMyAlbumListAck>(
			OnG2C_RequestMyAlbumListAck);
		NetworkHandler.Instance.Add_G2C_Handler<G2C_SetMyAlbumMusicListAck>(
           OnG2C_SetMyAlbumMusicListAck);
		NetworkHandler.Instance.Add_G2C_Handler<G2C_AddNewMyAlbumAndAddMusicAck>(
			OnG2C_AddNewMyAlbumAndAddMusicAck);
		NetworkHandler.Instance.Add_G2C_Handler<G2C_PlayerMissionSpot>(
			OnG2C_PlayerMissionSpotAck);
		
		SOLVETRA_LBS.OnLBSEvent = LBSResult;
	}
	
	/// <summary>
	/// Keeps the latest location message for the next result packet.
	/// </summary>
	private void LBSResult(string msg)
	{
		Debug.Log("!! LBS Result - " + m_lbsResult);
		
		m_lbsResult = msg;
	}
	
	/// <summary>
	/// Mirrors DoOnEnable and also drops the back-key hook. DoStart is the only place in this class
	/// that sets that hook.
	/// </summary>
	protected override void DoOnDisable()
	{
		NetworkHandler.Instance.Remove_G2C_Handler<G2C_RequestMusicRankingMyRankingAck>(
			OnG2C_RequestMusicRankingMyRanking);
		NetworkHandler.Instance.Remove_G2C_Handler<G2C_PlayerGameStartCostCheckAck>(
			OnG2C_CostAck);
		NetworkHandler.Instance.Remove_G2C_Handler<G2C_RequestRandomPlayAck>(
			OnG2C_RequestRandomPlayAck);
        NetworkHandler.Instance.Remove_G2C_Handler<G2C_SetGameplayResultAck>(
            OnG2C_SetGameplayResultAck);
		NetworkHandler.Instance.Remove_G2C_Handler<G2C_SetMyAlbumGameplayResultAck>(
            OnG2C_SetMyAlbumGameplayResultAck);
		NetworkHandler.Instance.Remove_G2C_Handler<G2C_RequestMyAlbumListAck>(
			OnG2C_RequestMyAlbumListAck);
		NetworkHandler.Instance.Remove_G2C_Handler<G2C_SetMyAlbumMusicListAck>(
           OnG2C_SetMyAlbumMusicListAck);
		NetworkHandler.Instance.Remove_G2C_Handler<G2C_AddNewMyAlbumAndAddMusicAck>(
			OnG2C_AddNewMyAlbumAndAddMusicAck);
		NetworkHandler.Instance.Remove_G2C_Handler<G2C_PlayerMissionSpot>(
			OnG2C_PlayerMissionSpotAck);
		
		PBN_System.OnPressedDeviceKey = null;
	}
	
	#region Network
	/// <summary>
	/// Returns at once if a request is already pending. Otherwise it marks one pending and starts
	/// the wait timer with input blocked. On connection, OnServerConnected logs in. The timer
	/// clears the flag once Connected is true, or shows the disconnect alert after 15 seconds.
	/// </summary>
	void ConnectToServer()
	{
		if(m_bWaitPacket)
			return;
		
		m_bWaitPacket = true;

		StartCoroutine(StartNetworkWaitTimer(true));
		m_bWaitPacket = true;
			
		NetworkHandler.Instance.OnServerConnectedHandler = OnServerConnected;
		Network.Instance.ConnectTo(BRIVONOR.ServerType.GameServer);
	}
	
	
	/// <summary>
	/// On resume in Result, it reconnects if the game server dropped. On resume during GamePlay
	/// with a request pending, it starts another wait timer without input blocking, which measures
	/// its own 15-second window from this moment.
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		if( (pause == false) && m_currentScene == SubScene.Result)
		{
			if(!Network.Instance.get_GameServer.Connected)
			{			
				ConnectToServer();
			}
		}
		else if(pause == false && m_currentScene == SubScene.GamePlay &&
			m_bWaitPacket == true)
		{
			StartCoroutine(StartNetworkWaitTimer(false));	
		}
	}
	
	/// <summary>
	/// Ignored during GamePlay. Elsewhere it first closes whichever ads are flagged in NetworkData.
	/// If a request was pending it shows the disconnect alert. Otherwise the error code decides
	/// between the alert and a reconnect.
	/// </summary>
	private void OnServerDisconnected(BRIVONOR.ServerType server, int error, string err_msg)
    {
		Debug.Log("-------------DisconnectTo");
		if(m_currentScene == SubScene.GamePlay)
			return;

		if (NetworkData.Instance.ADFresca)
		{
			Inputblock(false, false);
			
			PBN_AD_Helper.Instance.CloseAD(PBN_AD_Helper.eType.FrescaGamePlay);

		}

		if (NetworkData.Instance.ADPopcorn)
		{
			PBN_AD_Helper.Instance.CloseAD(PBN_AD_Helper.eType.PopcornGamePlay);
		}
		
		if(m_bWaitPacket == true)
		{
			// Stops the wait timer and any Send coroutine that is waiting on m_bWaitPacket, so
			// none of them sends or shows a second alert after this one.
			StopAllCoroutines();
			
			Inputblock(true, false);
			Debug.LogError("Server AletPopup Call - 01 -");
			ShowAlertPopup(DisconnectAlertOK, null, GlobalData.GetString(StringDataEnum.Network.DISCONNECTED), string.Empty, "Server", string.Empty, string.Empty);
			
			return;
		}
		
		// These four codes get the same blocking alert as a pending-request disconnect. Any other
		// code only starts a silent reconnect, and only on the result screen.
		switch(error)
		{
		case 90001:
		case 90002:
		case 90003:
		case 90004:
			Debug.LogError("Server AletPopup Call - 02 -");
			Inputblock(true, false);
			ShowAlertPopup(DisconnectAlertOK, null, GlobalData.GetString(StringDataEnum.Network.DISCONNECTED), string.Empty, "Server", string.Empty, string.Empty);
			break;
		default:
			if(m_currentScene == SubScene.Result)
			{
				ConnectToServer();
			}
			break;
		}
	}
	
	/// <summary>
	/// Clears the current play data and goes back to the menu. Because the target is GUI, DeActive
	/// skips the fade and OnFadeOutEnd runs immediately.
	/// </summary>
	private void DisconnectAlertOK()
	{
		Inputblock(false, false);
		
		GlobalData.Instance.g_NowPlayData.Clear();
		
		LoadSubScene(SubScene.GUI);
	}
	#endregion
	
	#region Initialize
	/// <summary>
	/// Runs when a fade-in finishes. It unblocks input, then in GamePlay sends the start-cost
	/// check, whose acknowledgement actually starts play. In Result it finishes the result screen
	/// with PostActive.
	/// </summary>
	void OnFadeEnd(EZAnimation anim)
	{
		m_bAnimation = false;
        m_BlockInput.active = false;
		
		Debug.Log(" $!@!@$!@$!@$!@$ ");
		
		switch(m_currentScene)
		{
		case SubScene.GamePlay:
			StartCoroutine(SendPlayerGameStartCostCheck());
			break;
		case SubScene.Result:
			m_result.PostActive();
			break;
		case SubScene.GUI:
			break;
		}
	}
	
	/// <summary>
	/// The popup is built from m_alertPrefabName and every GUI object under it is rescaled.
	/// Non-empty ok and cancel strings replace the button labels. The popup turns -90 degrees for
	/// LandscapeRight and 90 for LandscapeLeft; any other native orientation is left unrotated.
	/// </summary>
	public void ShowAlertPopup(GUI_Alert.CloseDelegate closeHandle, GUI_Alert.CloseDelegate okHandle, 
		string text1, string text2, string title, string ok = "", string cancel = "")
	{
		GameObject prefab = LocalizeManager.PrefabLoad(PREFABS_RESOURCE_PATH + "/" + m_alertPrefabName);
		GameObject obj = (GameObject)Instantiate(prefab);
		List<GameObject> listGUIObject = new List<GameObject>();
		EZCamera.GetAllGUIObject(obj, ref listGUIObject, false);
		EZCamera.Rescale(ref listGUIObject);
		
		// On non-HD devices every SimpleSprite that has a texture is flagged IsHalfTexture;
		// sprites without a texture are skipped. The other popup helpers repeat this loop.
		if(GlobalData.IsHD() == false)
		{
			for(int i = 0; i < listGUIObject.Count; i++)
			{
				SimpleSprite s = listGUIObject[i].GetComponent<SimpleSprite>();

				if(s != null && s.renderer.material.mainTexture != null)
				{
					s.IsHalfTexture = true;
				}
			}
		}
		
		GUI_Alert alertPopup = obj.GetComponent<GUI_Alert>();
		alertPopup.gameObject.SetActiveRecursively(true);
		alertPopup.ShowPopup(closeHandle, okHandle, text1, text2, title);
		// Empty strings, the default, keep the prefab's own labels.
		if (ok != string.Empty)
		{
			alertPopup.m_acceptText.SetText(ok);
		}
		if (cancel != string.Empty)
		{
			alertPopup.m_cancelText.SetText(cancel);
		}
		
		if(GlobalData.Instance.g_NativeOrientation == ScreenOrientation.LandscapeRight)
		{
			alertPopup.Rotate(-90);
		}
		else if(GlobalData.Instance.g_NativeOrientation == ScreenOrientation.LandscapeLeft)
		{
			alertPopup.Rotate( 90 );
		}
	}
	
	/// <summary>
	/// The arguments go by position. OnBuyPointClose fills the okHandle parameter together with the
	/// Cancel label as ok. OnBuyPointOk fills closeHandle together with the Purchase label as
	/// cancel, so each label is paired with its own callback.
	/// </summary>
	public void ShowBuyPointPopup()
	{
		ShowMissionAlertPopup(OnBuyPointClose, OnBuyPointOk, string.Empty, GlobalData.GetString(StringDataEnum.AlertMsg.SHORT_POINT),
				"REWARD", GlobalData.GetString(StringDataEnum.UITEXT.CANCEL),
				GlobalData.GetString(StringDataEnum.UITEXT.PURCHASE));
	}
	
	public void OnBuyPointClose()
	{
		Debug.Log("OnBuyPointClose");
	}
	
	public void OnBuyPointOk()
	{
		ShowPopup_BuyPoint(OnClosePopup_BuyPoint);	
	}
	
	/// <summary>
	/// Item info is filled in before scaling. Here the half-texture flags are set before Rescale
	/// and Sort. The GUIBehaviour is activated, and only then is the popup parented here and shown
	/// with the close delegate.
	/// </summary>
	void ShowPopup_BuyPoint(Popup_BuyPoint.CloseDelegate closeDelegate)
	{
		GameObject prefab = LocalizeManager.PrefabLoad("NotePrefabs/Popup_BuyPoint");
		GameObject obj = (GameObject)Instantiate(prefab);
		Popup_BuyPoint popup = obj.GetComponent<Popup_BuyPoint>();
		popup.UpdateItemInfo();
		
		List<GameObject> listGUIObject = new List<GameObject>();
		EZCamera.GetAllGUIObject(obj, ref listGUIObject, false);
		
		if(GlobalData.IsHD() == false)
		{
			for(int i = 0; i < listGUIObject.Count; i++)
			{
				SimpleSprite s = listGUIObject[i].GetComponent<SimpleSprite>();

				if(s != null && s.renderer.material.mainTexture != null)
				{
					s.IsHalfTexture = true;
				}
			}
		}
		
		EZCamera.Rescale(ref listGUIObject);
		EZCamera.Sort();

		GUIBehaviour popup2 = popup.GetComponent<GUIBehaviour>();
        if (popup2 != null)
		{
            popup2.Activation(null);
        }

		popup.transform.parent = this.transform;
		popup.Show(closeDelegate);
	}
	
	/// <summary>
	/// The first delegate parameter is stored as okHandle and passed first to
	/// Popup_Alert_Reward.Show. The whole object is rescaled rather than the collected list, and
	/// the popup is parented to this object.
	/// </summary>
	public void ShowMissionAlertPopup(Popup_Alert_Reward.CloseDelegate okHandle, Popup_Alert_Reward.CloseDelegate closeHandle, 
		string text1, string text2, string title, string ok = "", string cancel = "")
	{
		GameObject prefab = LocalizeManager.PrefabLoad("NotePrefabs/Popup_Alert_Reward");
		GameObject obj = (GameObject)Instantiate(prefab);
		Popup_Alert_Reward popup= obj.GetComponent<Popup_Alert_Reward>();
		
		List<GameObject> listGUIObject = new List<GameObject>();
		EZCamera.GetAllGUIObject(obj, ref listGUIObject, false);
		EZCamera.Rescale(obj);
		
		if(GlobalData.IsHD() == false)
		{
			for(int i = 0; i < listGUIObject.Count; i++)
			{
				SimpleSprite s = listGUIObject[i].GetComponent<SimpleSprite>();

				if(s != null && s.renderer.material.mainTexture != null)
				{
					s.IsHalfTexture = true;
				}
			}
		}
		
		EZCamera.Sort();

		GUIBehaviour popup2 = popup.GetComponent<GUIBehaviour>();
        if (popup2 != null)
		{
            popup2.Activation(null);
        }

		popup.transform.parent = transform;
		popup.Show(okHandle, closeHandle, text1, text2, title, ok, cancel);
	}
	
	private void OnClosePopup_BuyPoint()
	{
		Debug.Log("** OnClosePopup_BuyPoint");
	}
	
	/// <summary>
	/// When the ad flag is set it is cleared and the time is recorded, so the ad shows once per
	/// setting of the flag. The popup itself is shown on every call.
	/// </summary>
	public void ShowOptimizePresetPopup(params object[] param)
	{
		if(GlobalData.Instance.ShowInmobiPreset)
		{
			GlobalData.Instance.ShowInmobiPreset = false;
			GlobalData.Instance.InmobiShowTime = System.DateTime.Now;
			PBN_AD_Helper.Instance.ShowAD(PBN_AD_Helper.eType.InmobiPreset);
		}	
		
		GameObject prefab = LocalizeManager.PrefabLoad(PREFABS_RESOURCE_PATH + "/" + m_strOptimizePresetPrefabName);
		GameObject obj = (GameObject)Instantiate(prefab);
		
		List<GameObject> listGUIObject = new List<GameObject>();
		EZCamera.GetAllGUIObject(obj, ref listGUIObject, false);
		EZCamera.Rescale(ref listGUIObject);
		
		if(GlobalData.IsHD() == false)
		{
			for(int i = 0; i < listGUIObject.Count; i++)
			{
				SimpleSprite s = listGUIObject[i].GetComponent<SimpleSprite>();

				if(s != null && s.renderer.material.mainTexture != null)
				{
					s.IsHalfTexture = true;
				}
			}
		}
		
		GUI_OptimizePresetPopup presetPopup = obj.GetComponent<GUI_OptimizePresetPopup>();
		
		if(GlobalData.Instance.g_NativeOrientation == ScreenOrientation.LandscapeRight)
		{
			presetPopup.Rotate(-90);
		}
		else if(GlobalData.Instance.g_NativeOrientation == ScreenOrientation.LandscapeLeft)
		{
			presetPopup.Rotate( 90 );
		}
		
		presetPopup.Init(null);
	}
	
	
	GameObject m_class_up_popup = null;
	
	/// <summary>
	/// Same layout steps as the params overload of ShowClassUpPopup, but with the no-item prefab.
	/// Its button also reaches OnClassUpClicked, so a click here removes the front reward as well.
	/// </summary>
	public void ShowClassUpPopupNoItem(params object[] param)
	{
		GameObject prefab = LocalizeManager.PrefabLoad("NotePrefabs/Popup_Alert_ClassUp_NoItem");
		GameObject obj = (GameObject)Instantiate(prefab);
		
		List<GameObject> listGUIObject = new List<GameObject>();
		EZCamera.GetAllGUIObject(obj, ref listGUIObject, false);
		EZCamera.Rescale(ref listGUIObject);
		
		Popup_Alert_ClassUp classUp = obj.GetComponent<Popup_Alert_ClassUp>();
		classUp.Init(OnClassUpClicked);
		classUp.DisableBackground(false);
		
		Vector3 pos = Vector3.zero;
		pos.z = 100.0f;
		obj.transform.localPosition = pos;
		
		Vector3 angle = Vector3.zero;
		angle.z = GlobalData.Instance.GetOrientationAngle();
		obj.transform.localEulerAngles = angle;
		
		obj.transform.localScale = Vector3.one;
		obj.SetActiveRecursively(true);
		
		classUp.UpdateParam(param);
	}
	
	/// <summary>
	/// Builds the popup data from the front reward, casting now_level straight to CLASS_TYPE; a
	/// now_level of 3 becomes (CLASS_TYPE)3. With an empty queue it stores the handler and shows
	/// nothing.
	/// </summary>
	public void ShowClassUpPopup(delegateOnCloseClassUp handler)
	{
		onCloseClassUpHandler = handler;
		
		if(m_listLevelUpReward.Count == 0)
		{
			return;
		}
		
		ClassUpInfo info = new ClassUpInfo();
		LevelUpReward reward = m_listLevelUpReward[0];
		
		info.classType = (GlobalEnum.CLASS_TYPE)(reward.now_level);
		info.msg = GlobalData.GetString(StringDataEnum.UITEXT.LELVEL_UP_CONGRATULATION);
		info.reward = reward;
		
		// A ClassUpInfo matches only the params overload, so info arrives there as the single
		// element of param.
		ShowClassUpPopup( info);
	}
	
	/// <summary>
	/// Places the popup at local z 100, turns it by the orientation angle and sets unit scale. It
	/// activates it and then hands param over through UpdateParam.
	/// </summary>
	public void ShowClassUpPopup(params object[] param)
	{
		GameObject prefab = LocalizeManager.PrefabLoad(PREFABS_RESOURCE_PATH + "/Popup_Alert_ClassUp");
		GameObject obj = (GameObject)Instantiate(prefab);
		
		List<GameObject> listGUIObject = new List<GameObject>();
		EZCamera.GetAllGUIObject(obj, ref listGUIObject, false);
		EZCamera.Rescale(ref listGUIObject);
		
		Popup_Alert_ClassUp classUp = obj.GetComponent<Popup_Alert_ClassUp>();
		classUp.Init(OnClassUpClicked);
		classUp.DisableBackground(false);
		
		Vector3 pos = Vector3.zero;
		pos.z = 100.0f;
		obj.transform.localPosition = pos;
		
		Vector3 angle = Vector3.zero;
		angle.z = GlobalData.Instance.GetOrientationAngle();
		obj.transform.localEulerAngles = angle;
		
		obj.transform.localScale = Vector3.one;
		obj.SetActiveRecursively(true);
		
		classUp.UpdateParam(param);
	}
	
	/// <summary>
	/// The index argument is ignored. The list must be non-empty and onCloseClassUpHandler set,
	/// because both are used without checks.
	/// </summary>
	public void OnClassUpClicked(int index)
	{
		m_listLevelUpReward.RemoveAt(0);
		
		onCloseClassUpHandler();
	}
		
	#endregion
	
	#region Fade	
	/// <summary>
	/// End of a fade-out, or a direct call when leaving for GUI. It clears the server play-state
	/// flag if connected, unblocks input and hides gameplay. It destroys the result screen when
	/// Result is being left, then frees unused assets and memory before Active builds the next
	/// sub-scene.
	/// </summary>
	private void OnFadeOutEnd(EZAnimation anim)
    {
		if(Network.Instance.is_Connected())
			Network.Instance.get_GameServer.bPlayState = false;
		
		m_BlockInput.active = false;
		m_bAnimation = false;
        m_gamePlayManager.gameObject.SetActiveRecursively(false);
		
		switch(m_prevScene)
		{
		case SubScene.Result:
			m_result.DeActive();
			DestroyImmediate(m_result.gameObject, true);
			m_result = null;
			break;
		}
		
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		
        Active();
    }
	
	/// <summary>
	/// The only scene switch after DoStart. The order matters: the previous value is kept before
	/// the new one is stored, because DeActive and OnFadeOutEnd read both.
	/// </summary>
	public void LoadSubScene(SubScene scene)
	{
		m_prevScene = m_currentScene;
		m_currentScene = scene;
        DeActive();
	}
	
	
	/// <summary>
	/// The two flags act separately. (true, false) blocks input with no spinner, (true, true) adds
	/// the native loading view, and (false, false) unblocks and hides it.
	/// </summary>
	public void Inputblock(bool bEnable, bool bIndicator)
	{
		if(bIndicator)
		{
			SOLVETRA_NativeViewHelper.Instance.ShowLoadingView();
		}
		else
		{
			SOLVETRA_NativeViewHelper.Instance.HideLoadingView();
		}
		
		m_BlockInput.SetActiveRecursively(bEnable);
	}
	#endregion
	
	#region Scene 전환기
	/// <summary>
	/// For GUI it tears down at once. For other targets it fades the block overlay from alpha 0 to
	/// 1 over 0.5 s with the loading view shown, then OnFadeOutEnd continues.
	/// </summary>
	public void DeActive()
	{
		if(m_currentScene == SubScene.GUI)
		{
			OnFadeOutEnd(null);
		}
		else
		{
			m_bAnimation = true;
			m_BlockInput.active = true;
			
			AnimateFadeAlpha.Do(m_BlockInput.gameObject, EZAnimation.ANIM_MODE.FromTo, 0, 1, true,
				EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear), 0.5f, 0.0f, null, OnFadeOutEnd);
			
			Inputblock( true, true);
		}
	}
	
	/// <summary>
	/// Loads audio and decides demo mode, clearing chip choices in demo or when gems fall short. It
	/// copies the options and orientation into the manager, then calls Init and SetChipData in that
	/// order. When note data exists it is handed over, and the play data's copy is released.
	/// </summary>
	public void ActiveGamePlay()
	{	
		m_gamePlayManager.LoadAudioResources();
		
		Debug.Log("ActiveGamePlay() - 1 - " + System.GC.GetTotalMemory(true));
		
        GlobalData glData = GlobalData.Instance;
        NowPlayData playData = glData.g_NowPlayData;
		
		Debug.Log("ActiveGamePlay() - 2 - " + System.GC.GetTotalMemory(true));
		
		// Remaining time is expiry minus the local clock plus the server offset. With expiry 120 s
		// ahead and TimeDifference 60 s the result is 180 s, so the ticket is valid. With
		// TimeDifference -180 s it is -60 s, and the ticket counts as expired.
		System.TimeSpan ticketTime = (NetworkData.Instance.TicketExpiredAt - System.DateTime.Now) + 
			NetworkData.Instance.TimeDifference;
		bool bTicketTime = false;
		if (ticketTime.TotalSeconds > 0) bTicketTime = true;

		System.TimeSpan freeticketTime = (NetworkData.Instance.FreeTicketAt - System.DateTime.Now) +
			NetworkData.Instance.TimeDifference;
		bool bFreeTicketTime = false;
		if (freeticketTime.TotalSeconds > 0) bFreeTicketTime = true;
		
		// Demo only when all three hold. With Coin 5, a song cost of 10 and no valid ticket or
		// free ticket, the play is a demo with no chips.
		if(NetworkData.Instance.Coin < playData.GetCurrentMusicData(false).mMusicInfo.purchase_cash_cost
			&& bTicketTime == false && bFreeTicketTime == false)
		{
			glData.IsDemoPlay = true;
			glData.ChipActiveSelected = GlobalEnum.CHIP.None;
			glData.ChipPassiveSelected = GlobalEnum.CHIP.None;
			glData.ChipPatternSelected = GlobalEnum.CHIP.None;
		}
		else
		{
			glData.IsDemoPlay = false;
		}
		
		if(NetworkData.Instance.GEM < GlobalData.Instance.GemCountOfChip)
		{
			glData.ChipActiveSelected = GlobalEnum.CHIP.None;
			glData.ChipPassiveSelected = GlobalEnum.CHIP.None;
			glData.ChipPatternSelected = GlobalEnum.CHIP.None;
		}
		
		m_gamePlayManager.gameObject.active = true;
		
		if (glData != null)
		{
			m_gamePlayManager.m_gameDif = glData.OptionDifficulty;
			m_gamePlayManager.m_nSpeed = glData.OptionSpeed;
			m_gamePlayManager.m_keyCount = glData.OptionKey;
			m_gamePlayManager.m_pattern = glData.ChipPatternSelected;
			m_gamePlayManager.m_bDemo = glData.IsDemoPlay;
		}
        
        // Only LandscapeLeft plays in landscape; every other display value plays in portrait.
        if(GlobalData.Instance.CurrentDisplay == ScreenOrientation.LandscapeLeft)
        {
            m_gamePlayManager.m_Orientation = ScreenOrientation.LandscapeLeft;
        }
        else
        {
            m_gamePlayManager.m_Orientation = ScreenOrientation.Portrait;
        }
		
		Debug.Log("ActiveGamePlay() - 3 - " + System.GC.GetTotalMemory(true));
		
		m_gamePlayManager.Init();
		m_gamePlayManager.SetChipData(glData.GetChipInfo(glData.ChipActiveSelected), glData.GetChipInfo(glData.ChipPassiveSelected),
				glData.GetChipInfo(glData.ChipPatternSelected));
		
		// PlayClear runs only after InitGameData has taken the data, so the manager's copy
		// survives the unload that follows.
		if(playData.GetNoteData() != null)
		{
			Debug.Log(" playData.GetAudioClipData().Count " + playData.GetAudioClipData().Count.ToString() );
			m_gamePlayManager.InitGameData(playData.GetNoteData(), playData.GetBackground(), playData.GetAudioClipData());
			playData.PlayClear();
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
		}
		
		Debug.Log("ActiveGamePlay() - 4 - " + System.GC.GetTotalMemory(true));
	}
	
    /// <summary>
    /// Builds the current sub-scene. GUI_RecipeList first points the menu selection at MyInfo and
    /// the recipe page. GamePlay fades in and continues in OnFadeEnd. Result loads the menu scene
    /// when an unstopped album play has more music. Otherwise it builds the result screen and fades
    /// in.
    /// </summary>
    public void Active()
    {
        switch (m_currentScene)
        {
		case SubScene.GUI_RecipeList:
			GlobalData.Instance.g_SelectedMyInfo = GlobalEnum.MainMenus.MYINFO_Recipe;
			GlobalData.Instance.g_SelectedHome = GlobalEnum.HomeSub.MyInfo;
			GlobalData.Instance.g_ActiveContents = GlobalEnum.ContentsSub.MyInfo;
			m_gamePlayManager.UnloadResources();
			
			SOLVETRA_NativeViewHelper.Instance.ShowLoadingView();
			_O2JamU_Application.Instance.LoadScene(GlobalEnum.LoadScene.GUI);
			break;
        case SubScene.GamePlay:
			UpdatePlayCount();
            // All music is stopped before the new song's audio is loaded in ActiveGamePlay.
            PB_Audio.AllMusicStop(true);
			ActiveGamePlay();
            
            m_BlockInput.active = true;
			m_bAnimation = true;
			
			AnimateFadeAlpha.Do(m_BlockInput.gameObject, EZAnimation.ANIM_MODE.FromTo, 1, 0, true,
				EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear), 0.5f, 0.0f, null, OnFadeEnd);
            break;
        case SubScene.Result:
			m_gamePlayManager.UnloadResources();
			if (GlobalData.Instance.g_NowPlayData.is_album_play && GlobalData.Instance.g_NowPlayData.HasNextMusic() && !GlobalData.Instance.g_NowPlayData.is_album_play_stop)
            {
				_O2JamU_Application.Instance.LoadScene(GlobalEnum.LoadScene.GUI);
            }
            else
            {
            	GameObject prefab = LocalizeManager.PrefabLoad(PREFABS_RESOURCE_PATH + "/" + m_resultPrefab);
				GameObject obj = (GameObject)Instantiate(prefab);
				
				m_result = obj.GetComponent<GameResultContents>();
				
				if(GlobalData.Instance.g_NativeOrientation == ScreenOrientation.LandscapeRight)
				{
					// Only LandscapeRight gets the result screen turned 180 degrees.
					m_result.transform.localEulerAngles = new Vector3(0, 0,-180);
				}
				
				m_result.transform.parent = this.transform;
				
				m_result.PreActive();
				 
				m_gamePlayManager.gameObject.SetActiveRecursively(false);
				
				m_BlockInput.active = true;
			
				AnimateFadeAlpha.Do(m_BlockInput.gameObject, EZAnimation.ANIM_MODE.FromTo, 1, 0, true,
					EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear), 0.5f, 0.0f, null, OnFadeEnd);
        	}
			break;
        case SubScene.GUI:
		
			m_gamePlayManager.UnloadResources();
			SOLVETRA_NativeViewHelper.Instance.ShowLoadingView();
			_O2JamU_Application.Instance.LoadScene(GlobalEnum.LoadScene.GUI);
			break;
        }
    }
    #endregion
	
	#region NetWork
	/// <summary>
	/// Uses the Send pattern: wait for the flag, reconnect if needed, wait again, then set the
	/// flag. A None chip is sent as a single space and any other chip by its enum name. FreeChip is
	/// reset to None after being read, so it goes out in one packet only.
	/// </summary>
	public IEnumerator SendPlayerGameStartCostCheck()
	{
		while(m_bWaitPacket)
		{
			yield return 0;
		}
		
		if(!Network.Instance.get_GameServer.Connected)
		{			
			ConnectToServer();
		}
		
		while(m_bWaitPacket)
		{
			yield return 0;
		}
		
		m_bWaitPacket = true;
			
		StartCoroutine(StartNetworkWaitTimer(false));
		
		{
            GlobalData data = GlobalData.Instance;
            NowPlayData playData = data.g_NowPlayData;

			if(playData != null)
			{
				C2G_ImprovePlayerGameStartCostCheck packet = new C2G_ImprovePlayerGameStartCostCheck();

				packet.album_idx = playData.album_idx;
				packet.music_idx = playData.GetCurrentMusicData(false).mMusicInfo.music_idx;
				packet.key_level_type = GlobalData.Instance.GetKeyLevelType();
				packet.random = (GlobalData.Instance.ChipActiveSelected == GlobalEnum.CHIP.None) ? " " : GlobalData.Instance.ChipActiveSelected.ToString();
				packet.item1 = (GlobalData.Instance.ChipPassiveSelected == GlobalEnum.CHIP.None) ? " " : GlobalData.Instance.ChipPassiveSelected.ToString();
				packet.item2 = (GlobalData.Instance.ChipPatternSelected == GlobalEnum.CHIP.None) ? " " : GlobalData.Instance.ChipPatternSelected.ToString();
				packet.isDemo = GlobalData.Instance.IsDemoPlay;
                packet.isLandscape = (GlobalData.Instance.CurrentDisplay == ScreenOrientation.LandscapeLeft) ? true : false;
				packet.free_chip_item = GlobalData.Instance.FreeChip.ToString();
				GlobalData.Instance.FreeChip = GlobalEnum.CHIP.None;
				
				Network.Instance.SendPacket(packet);
			}
		}
		yield return 1;
	}
	
	/// <summary>
	/// Same waiting steps, but with no wait timer and no input blocking.
	/// OnG2C_RequestMusicRankingMyRanking clears the flag when the ranking arrives.
	/// </summary>
	public IEnumerator SendRequestMusicRankingMyRanking(int albumIdx, int musicIndex)
	{
		while(m_bWaitPacket)
			yield return 0;
		
		if(!Network.Instance.get_GameServer.Connected)
		{			
			ConnectToServer();
		}
		
		while(m_bWaitPacket)
		{
			yield return 0;
		}
		
		m_bWaitPacket = true;

		{
			C2G_RequestMusicRankingMyRanking send = new C2G_RequestMusicRankingMyRanking();		
			send.album_idx = albumIdx;			
			send.key_level_type = GlobalData.Instance.GetKeyLevelType();		
			send.music_idx = musicIndex;
			Network.Instance.get_GameServer.SendPacket(send);
		}
	}
	
	/// <summary>
	/// Same waiting steps, with a wait timer that blocks input. Counts are cast to short and the
	/// user level to byte, so in the default unchecked context 40000 notes become -25536. Each chip
	/// name passes through ChipSelectedForPacket before Enum.Parse, which throws if the resulting
	/// name is not a CHIP member.
	/// </summary>
	public IEnumerator SendGamePlayResult()
	{
		while(m_bWaitPacket)
		{
			yield return 0;
		}
		
		if(!Network.Instance.get_GameServer.Connected)
		{			
			ConnectToServer();
		}
		
		while(m_bWaitPacket)
		{
			yield return 0;
		}
		
		m_bWaitPacket = true;

		StartCoroutine(StartNetworkWaitTimer(true));
		
		{

            PlayMusicData playData = GlobalData.Instance.g_NowPlayData.GetCurrentMusicData(false);
			
			C2G_SetGameplayResult packet = new C2G_SetGameplayResult();
		    packet.user_idx = NetworkData.Instance.UserIndex;
		    packet.album_idx = GlobalData.Instance.g_NowPlayData.album_idx;
		    packet.music_idx = playData.mMusicInfo.music_idx;
			packet.WGS84_my_location = m_lbsResult;
			packet.key_level_type = GlobalData.Instance.GetKeyLevelType();
			
		    packet.score = playData.m_nScoreBoard;
		    packet.total_note = (short)playData.total_note;
		    packet.max_combo_count = (short)playData.max_combo_count;
		    packet.excellent_count = (short)playData.excellent_count;
		    packet.good_count = (short)playData.good_count;
		    packet.miss_count = (short)playData.miss_count;
	        packet.user_level = (byte)NetworkData.Instance.UserLevel;
	        packet.music_level = playData.mMusicInfo.level;
			packet.elapsed_time = playData.elapsedTime;
			packet.music_time = playData.musicTime;
			
			packet.raisedResume_Count = playData.raisedResume_Count;
			
			string strChipName = string.Empty;

			strChipName = GlobalData.Instance.ChipActiveSelected.ToString();
			GlobalData.Instance.ChipSelectedForPacket(ref strChipName);
			packet.used_active = (CHIP)System.Enum.Parse(typeof(CHIP), strChipName);
			
			strChipName = GlobalData.Instance.ChipPassiveSelected.ToString();
			GlobalData.Instance.ChipSelectedForPacket(ref strChipName);
			packet.used_passive = (CHIP)System.Enum.Parse(typeof(CHIP), strChipName);
			
			strChipName = GlobalData.Instance.ChipPatternSelected.ToString();
			GlobalData.Instance.ChipSelectedForPacket(ref strChipName);
			packet.used_pattern = (CHIP)System.Enum.Parse(typeof(CHIP), strChipName);
			
			packet.isDemo = GlobalData.Instance.IsDemoPlay;
			
			packet.used_green_time = ChipInGameManager.Instance.TotalUsedResultAdapter;
			packet.used_active_time = ChipInGameManager.Instance.UsedActive;
			packet.used_passive_time = ChipInGameManager.Instance.UsedPassive;
			
			Debug.Log("_C2G_SetGameplayResult");
			Network.Instance.SendPacket(packet);
		}
		
		yield return 1;
	}
	
	/// <summary>
	/// The ranking reply ends the pending request and goes to the result screen.
	/// </summary>
	private void OnG2C_RequestMusicRankingMyRanking(G2C_RequestMusicRankingMyRankingAck packet)
	{
		m_bWaitPacket = false;
		
		m_result.OnG2C_RequestMusicRankingMyRanking(packet);
	}
	
	/// <summary>
	/// When the reported gems cannot cover a chip, all chip choices are cleared. The flag is
	/// cleared before the code check. The four disconnect codes show the alert; any other code
	/// starts play with the server's BPM and the life-gauge setting.
	/// </summary>
	private void OnG2C_CostAck(G2C_PlayerGameStartCostCheckAck packet)
	{
		if(packet.gem < GlobalData.Instance.GemCountOfChip)
		{
			GlobalData.Instance.ChipActiveSelected = GlobalEnum.CHIP.None;
			GlobalData.Instance.ChipPassiveSelected = GlobalEnum.CHIP.None;
			GlobalData.Instance.ChipPatternSelected = GlobalEnum.CHIP.None;
		}
		
		m_bWaitPacket = false;

		switch(packet.return_code)
		{
		case 90001:
		case 90002:
		case 90003:
		case 90004:
			Inputblock(true, false);
			ShowAlertPopup(DisconnectAlertOK, null, GlobalData.GetString(StringDataEnum.Network.DISCONNECTED), string.Empty, "Server", string.Empty, string.Empty);
			Debug.LogError("Server AletPopup Call - 03 -");
			break;
		default:
			m_gamePlayManager.Play(packet.music_bpm, NetworkData.Instance.isUseLifeGauge);
			break;
		}
	}
	
	/// <summary>
	/// The server's coin count replaces the local value and also becomes the recharge reference
	/// before the result screen handles the packet.
	/// </summary>
	public void OnG2C_SetGameplayResultAck(G2C_SetGameplayResultAck packet)
	{
		Debug.Log("OnSetGameplayResultAck");

		m_bWaitPacket = false;

        NetworkData.Instance.Coin = packet.now_coin;
		
        NetworkData.Instance.CoinRechargeAtNumCoin = packet.now_coin;

        m_result.OnG2C_SetGameplayResultAck(packet);
    }
	
	/// <summary>
	/// Unlike the single-song acknowledgement, this one also removes the input block.
	/// </summary>
	public void OnG2C_SetMyAlbumGameplayResultAck(G2C_SetMyAlbumGameplayResultAck packet)
	{
		m_bWaitPacket = false;
		
		Inputblock(false, false);
		
		m_result.OnG2C_SetMyAlbumGameplayResultAck(packet);
    }
	
	/// <summary>
	/// Builds a one-song list from the packet, with fixed defaults for fields it does not carry,
	/// such as level 1 and ranker_best_score -1. It replaces the play data with that list at index
	/// 0, marks the play as random and returns to the menu scene.
	/// </summary>
	private void OnG2C_RequestRandomPlayAck(G2C_RequestRandomPlayAck packet)
	{
		m_bWaitPacket = false;
		
		_GetMusicInfobyAlbumIDX music_info = new _GetMusicInfobyAlbumIDX();
	
		music_info.album_asset_idx 		= packet.album_asset_idx;
		music_info.created_at 			= System.DateTime.Today;
		music_info.grade 				= 0;
		music_info.is_hot 				= false;
		music_info.is_new 				= false;
		music_info.level 				= 1;
		music_info.music_artist_name 	= packet.music_artist_name;
		music_info.music_artist_name_idx= 0;
		music_info.music_asset_idx 		= packet.music_asset_idx;
		music_info.music_idx 			= packet.music_idx;
		music_info.play_gem_cost 		= 0;
		music_info.popularity 			= 0;
		music_info.purchase_cash_cost 	= packet.purchase_cash_cost;
		music_info.purchase_type 		= 0;
		music_info.ranker_best_score 	= -1;
		music_info.title 				= packet.title;
		music_info.music_key 			= packet.music_key;

		List<_GetMusicInfobyAlbumIDX> music_info_lsit = new List<_GetMusicInfobyAlbumIDX>();
		music_info_lsit.Add(music_info);
		
		GlobalData.Instance.g_NowPlayData.Clear();
		
		GlobalData.Instance.g_NowPlayData.SavePlayData(music_info_lsit, 0, packet.album_idx);
		
		O2Singleton<GUI_GamePlay>.Ptr.Inputblock(false, false);

		GlobalData.Instance.g_NowPlayData.is_play_random = true;
		O2Singleton<GUI_GamePlay>.Ptr.LoadSubScene(GUI_GamePlay.SubScene.GUI);
	}
	
	/// <summary>
	/// StartCoroutine runs this up to its first yield at once, so when the server is already
	/// connected the first pass clears m_bWaitPacket before the caller continues. Otherwise it
	/// polls every 0.1 s. After 15 s it shows the disconnect alert and leaves the flag set. Input
	/// is unblocked on every exit.
	/// </summary>
	public IEnumerator StartNetworkWaitTimer(bool bInputBlock)
	{
		Inputblock(bInputBlock, true);
		
		float fStartTime = Time.time;
		while(m_bWaitPacket )
		{
			Debug.Log("StartNetworkWaitTimer");
			if(Network.Instance.get_GameServer.Connected)
			{
				m_bWaitPacket = false;
				break;
			}
			
			if(Time.time - fStartTime > 15)
			{
				ShowAlertPopup(DisconnectAlertOK, null, GlobalData.GetString(StringDataEnum.Network.DISCONNECTED), string.Empty, "Server", string.Empty, string.Empty);
				Debug.LogError("Server AletPopup Call - 04 -");
				break;
			}
					
            yield return new WaitForSeconds(0.1f);
		}
		
		Inputblock(false, false);
		yield return 1;
	}
	
	private void OnServerConnected(BRIVONOR.ServerType server)
	{
		if (BRIVONOR.ServerType.GameServer == server)
		{
			// 네트워크 서버에 로그인.
			Network.Instance.Login();
		}
	}
	
	/// <summary>
	/// Creates the album helper on first use and passes the list to it. The result screen's main
	/// buttons are re-enabled once the list is handled.
	/// </summary>
	private void OnG2C_RequestMyAlbumListAck(G2C_RequestMyAlbumListAck packet)
	{
		if(m_GUIAddAlbum == null)
		{
			m_GUIAddAlbum = new GUI_AddAlbum();	
		}
		
		m_GUIAddAlbum.RequestMyAlbumListAck(packet);
		
		m_result.MainBtnEnable();
	}
	
	/// <summary>
	/// The out delegate is filled by PopupAddAlbum.ShowPopup, which gives the caller the function
	/// to run when the music-list acknowledgement comes back.
	/// </summary>
	public void ShowAddAlbumPopup(List<GUI_AddAlbum.GUIAddAlbumData> _lstAlbumData, GUI_AddAlbum.delegateOnAddAlbumClick _delegateOnAddAlbumClick,
			out GUI_AddAlbum.delegateSetMyAlbumMusicListAck _delegateSetMyAlbumMusicListAck)
	{
		Debug.Log("ShowAddAlbumPopup");
		
		GameObject prefab = LocalizeManager.PrefabLoad(PREFABS_RESOURCE_PATH + "/" + m_strAddAlbumPrefabName);
		GameObject obj = (GameObject)Instantiate(prefab);
		
		List<GameObject> listGUIObject = new List<GameObject>();
		EZCamera.GetAllGUIObject(obj, ref listGUIObject, false);
		EZCamera.Rescale(ref listGUIObject);
		
		if(GlobalData.IsHD() == false)
		{
			for(int i = 0; i < listGUIObject.Count; i++)
			{
				SimpleSprite s = listGUIObject[i].GetComponent<SimpleSprite>();

				if(s != null && s.renderer.material.mainTexture != null)
				{
					s.IsHalfTexture = true;
				}
			}
		}
		
		PopupAddAlbum addAlbumPopup = obj.GetComponent<PopupAddAlbum>();
		addAlbumPopup.gameObject.SetActiveRecursively(true);
		addAlbumPopup.ShowPopup(_lstAlbumData, _delegateOnAddAlbumClick, out _delegateSetMyAlbumMusicListAck);
		
		if(GlobalData.Instance.g_NativeOrientation == ScreenOrientation.LandscapeRight)
		{
			addAlbumPopup.Rotate(-90);
		}
		else if(GlobalData.Instance.g_NativeOrientation == ScreenOrientation.LandscapeLeft)
		{
			addAlbumPopup.Rotate( 90 );
		}
	}
	
	/// <summary>
	/// Needs m_GUIAddAlbum, which only the album-list acknowledgement creates.
	/// </summary>
	private void OnG2C_SetMyAlbumMusicListAck(G2C_SetMyAlbumMusicListAck packet)
	{
		m_GUIAddAlbum.SetMyAlbumMusicListAck();
	}
	
	/// <summary>
	/// Records that an album now exists, then completes the same way as a music-list
	/// acknowledgement.
	/// </summary>
	private void OnG2C_AddNewMyAlbumAndAddMusicAck(G2C_AddNewMyAlbumAndAddMusicAck packet)
	{
		if(!GlobalData.Instance.isExistMyAlbum)
			GlobalData.Instance.isExistMyAlbum = true;
		
		m_GUIAddAlbum.SetMyAlbumMusicListAck();
	}
	
	/// <summary>
	/// Mission progress is stored in the play data before the result screen reads the packet.
	/// </summary>
	private void OnG2C_PlayerMissionSpotAck(G2C_PlayerMissionSpot packet)
	{
		GlobalData.Instance.g_NowPlayData.mission_step    = packet.player_step;
		GlobalData.Instance.g_NowPlayData.mission_forward = packet.forward_count;
		
		m_result.OnG2C_PlayerMissionSpotAck(packet);
	}

    #endregion

    #region static methods
	
	/// <summary>
	/// Loads the shared result prefab under rootObject, rescales and sorts it, and returns its
	/// GameResultContents. LoadResultAlbum performs the same steps.
	/// </summary>
	public static GameResultContents LoadResultSingle(GameObject rootObject)
	{
		GameObject prefab = GUI_Base.PrefabLoad("NotePrefabs/ResultPrefab");
		GameObject obj = (GameObject)Instantiate(prefab);
		obj.transform.parent = rootObject.transform;
		EZCamera.Rescale(obj);
		EZCamera.Sort();
		
		return obj.GetComponent<GameResultContents>();
	}
	
	public static GameResultContents LoadResultAlbum(GameObject rootObject)
	{
		GameObject prefab = GUI_Base.PrefabLoad("NotePrefabs/ResultPrefab");
		GameObject obj = (GameObject)Instantiate(prefab);
		obj.transform.parent = rootObject.transform;
		EZCamera.Rescale(obj);
		EZCamera.Sort();
		
		return obj.GetComponent<GameResultContents>();
	}
	
	#endregion
	
    #region Test
	
	/// <summary>
	/// Called from the GamePlay branch of Active, so the count rises once for each entry into
	/// gameplay.
	/// </summary>
	private void UpdatePlayCount()
	{
		GlobalData.Instance.UpdatePlayCount();
	}
	#endregion
	
	
	/// <summary>
	/// Same build steps as the preset popup, with no ad check. Init runs after the rotation.
	/// </summary>
	public void ShowInduceFormalPopup()
	{
		GameObject prefab = LocalizeManager.PrefabLoad(PREFABS_RESOURCE_PATH + "/" + m_InduceFormalPrefabName);
		GameObject obj = (GameObject)Instantiate(prefab);
		
		List<GameObject> listGUIObject = new List<GameObject>();
		EZCamera.GetAllGUIObject(obj, ref listGUIObject, false);
		EZCamera.Rescale(ref listGUIObject);
		
		if(GlobalData.IsHD() == false)
		{
			for(int i = 0; i < listGUIObject.Count; i++)
			{
				SimpleSprite s = listGUIObject[i].GetComponent<SimpleSprite>();

				if(s != null && s.renderer.material.mainTexture != null)
				{
					s.IsHalfTexture = true;
				}
			}
		}
		
		GUI_InduceFormalPopup formalPopup = obj.GetComponent<GUI_InduceFormalPopup>();
		
		if(GlobalData.Instance.g_NativeOrientation == ScreenOrientation.LandscapeRight)
		{
			formalPopup.Rotate(-90);
		}
		else if(GlobalData.Instance.g_NativeOrientation == ScreenOrientation.LandscapeLeft)
		{
			formalPopup.Rotate( 90 );
		}
		
		formalPopup.Init();
	}
}
