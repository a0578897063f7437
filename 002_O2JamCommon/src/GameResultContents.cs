/*
 * Runs the result screen shown after a song. Enabling it loads the localized material textures and
 * the named audio clips, and disabling it destroys those textures and drops the clips. PreActive
 * turns the buttons to the screen orientation, sets which share buttons are visible and disables
 * every child button. PostActive hands the current play data to the album view or the single-song
 * view, and that view's animation-end callback turns the buttons back on. Back, retry and random
 * may first show a pop-up ad; pressedResultMenu records the button so the ad's close callback can
 * run the same handler again, and each path ends by reloading a sub-scene or sending a request.
 */
using System;
using System.Collections.Generic;
using O2JamCommon;
using UnityEngine;

public class GameResultContents : GUIBehaviour {
	/// <summary>
	/// Folder prefix for material textures: LoadMaterialTextures builds each path as this folder, a
	/// slash, the material name and an optional "-half" suffix.
	/// </summary>
	public static readonly string IMAGE_RESOURCE_PATH = "NoteMaterialImages";
	public static readonly string GUI_IMAGE_RESOURCE_PATH = "_MaterialImages";
	public static readonly string AUDIO_RESOURCE_PATH = "_Audio";

	private static GameResultContents _instance;

	/// <summary>
	/// Searches the scene on first access and caches the result. If no object is found it logs an
	/// error and returns null, and because the cache stays null the next access searches again.
	/// </summary>
	public static GameResultContents Instance {
		get {
			if(_instance == null) {
				_instance = FindObjectOfType(typeof(GameResultContents)) as GameResultContents;
				if(_instance == null)
				{
					Debug.LogError("GameResultContents object not found!");
				}
			}
			return _instance;
		}
	}

	public UIButton m_LBSBtn;

	public ResultSingle m_ResultSingle;
	public ResultAlbum m_ResultAlbum;

	public GameObject m_BG;
	
	public GameObject m_mainMenu_AddAlbum;
	public GameObject m_mainMenu_Random;
	public GameObject m_mainMenu_Retry;
	
	public GameObject m_subMenu;
	public GameObject[] m_subMenuSeparateLines;
	
	public Transform[] m_mainMenuBtn;
	public Transform[] m_subMenuBtn;

	/// <summary>
	/// Each material gets its texture in LoadMaterialTextures on enable and loses it in
	/// UnLoadMaterialTextures on disable.
	/// </summary>
	public Material[] m_material;

	public GameObject m_backBtn;

	public Navigator m_navigator;

	public bool m_bDemoPopup;

	/// <summary>
	/// Set while the pop-up ad opened by retry or random is up. When the ad's close callback runs
	/// that handler again, this flag makes it skip the click sound and a second ad. Back, retry and
	/// random clear it when they finish.
	/// </summary>
	bool ShowAdFresca = false;
	
	/// <summary>
	/// Records which button opened the ad, so OnCloseADFresca knows which handler to run again.
	/// </summary>
	eResultMenuType pressedResultMenu = eResultMenuType.None;

	public string m_resultBGMName;
	public string m_Button1SoundName;
	public string m_Button2SoundName;
	public string m_SlideSoundName;
    
    /// <summary>
    /// Names to load from the audio folder. Only the clips that load are kept in
    /// mAudioResourceList, and every Play* method searches that list.
    /// </summary>
    public string[] m_AudioResourceNames = new string[]{};
    private List<AudioClip> mAudioResourceList = new List<AudioClip>();

	public ResultStampList m_stampList;
	
	private enum eResultMenuType {
		None,
		Back,
		Retry,
		RandomPlay,
	}
	
	/// <summary>
	/// Hides both result views, the stamp list and the navigator until PostActive picks a view. It
	/// also registers ShowNavigatore as the navigator delegate on the class-up alert, then decides
	/// whether to create the preset ad.
	/// </summary>
	protected override void DoAwake () {
		m_ResultSingle.gameObject.SetActiveRecursively(false);
		m_ResultAlbum.gameObject.SetActiveRecursively(false);

		m_stampList.gameObject.SetActiveRecursively(false);

		m_navigator.Hide(true);

		Popup_Alert_ClassUp.delegateShowNavigator = ShowNavigatore;

		if (!GlobalData.Instance.ShowInmobiPreset)
		{
			DateTime inmobiday = GlobalData.Instance.InmobiShowTime;
			DateTime now = DateTime.Now;

			// Formatting both days as yyyyMMdd gives integers that sort in calendar order and
			// ignore the time of day. The flag is set only when the stored show day is strictly
			// earlier than today.
			UInt32 inmobiday_int = Convert.ToUInt32 (string.Format ("{0:yyyyMMdd}", inmobiday));
			UInt32 now_int = Convert.ToUInt32 (string.Format ("{0:yyyyMMdd}", now));

			if (inmobiday_int < now_int)
			{
				GlobalData.Instance.ShowInmobiPreset = true;
			}
		}

        // The network setting comes after the date check and overrides it, so the flag is cleared
        // even if the date check has just set it.
        if (!BRIVONOR.Singleton<NetworkData>.Instance.ADInmobi)
        {
            GlobalData.Instance.ShowInmobiPreset = false;
        }

		if (GlobalData.Instance.ShowInmobiPreset)
			PBN_AD_Helper.Instance.CreateAD(PBN_AD_Helper.eType.InmobiPreset);
	}

	private void LoadMaterialTextures() {
		// In non-HD mode every texture path gets "-half": a material named X loads
		// NoteMaterialImages/X-half, while HD loads NoteMaterialImages/X.
		string str_halfRes = (GlobalData.IsHD()) ? string.Empty : "-half";

		for(int i=0; i<m_material.Length; ++i) {
			// Localization runs first because the material's name after this call is the name used
			// in the load path.
			O2Singleton<LocalizeManager>.Ptr.GetLocalizeMaterial(ref m_material[i]);
			Texture2D t2d = BytesImage.Load(IMAGE_RESOURCE_PATH + "/" + m_material[i].name + str_halfRes);
			// A failed load is only logged; null is still assigned as the main texture.
			if(t2d == null) {
				Debug.LogError("NULL");
			}

			m_material[i].mainTexture = t2d;
		}

		List<GameObject> gameObjects = new List<GameObject>();
		EZCamera.GetAllGUIObject(gameObject, ref gameObjects, false);

		// In non-HD mode, sprites whose material already has a texture are marked as half
		// textures. Rescale then runs on all collected GUI objects in both modes.
		if (!GlobalData.IsHD())
		{
			foreach(var obj in gameObjects)
			{
				var simple_sprite = obj.GetComponent<SimpleSprite>();
				if (simple_sprite != null)
				{
					if (simple_sprite.renderer.material.mainTexture != null)
					{
						simple_sprite.IsHalfTexture = true;
					}
				}
			}
		}
		EZCamera.Rescale(ref gameObjects);
	}

	private void UnLoadMaterialTextures() {
		Debug.Log("!!!!!!!!!!!!!!!!!!! -UnLoadMaterialTextures");
		// Destroys each material's current texture and clears the reference, so the next
		// DoOnEnable loads them again.
		for(int i = 0; m_material.Length > i; ++i) {
			Destroy(m_material[i].mainTexture);
			m_material[i].mainTexture = null;
		}
	}

    /// <summary>
    /// Textures and clips are loaded before the background and menus are turned on, so sounds
    /// played from then on can be found.
    /// </summary>
    protected override void DoOnEnable() {
		LoadMaterialTextures();
        LoadAudioResources();
		
		m_BG.SetActiveRecursively(true);
		
		SetMainMenuActive(true);
		m_subMenu.SetActiveRecursively(true);
	}
	
    /// <summary>
    /// Releases what DoOnEnable loaded. m_BG and m_subMenu are null-checked here but not in
    /// DoOnEnable.
    /// </summary>
    protected override void DoOnDisable() {
        UnLoadMaterialTextures();
        UnloadAudioResources();
        
		if(m_BG != null) {
			m_BG.SetActiveRecursively(false);
		}

		SetMainMenuActive(false);

        if(m_subMenu != null) {
            m_subMenu.SetActiveRecursively(false);
        }
	}
	
	/// <summary>
	/// Unloads unused assets and forces a collection, logging the managed heap size before and
	/// after. It also clears the ad flag so the next result screen can show the ad again.
	/// </summary>
	public void DeActive() {
		Debug.Log(string.Format("**** GUI Deactive GC : {0}", System.GC.GetTotalMemory(true)));
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		Debug.Log(string.Format("**** GUI Deactive GC Finish : {0}", System.GC.GetTotalMemory(true)));

		ShowAdFresca = false;
	}
	
	/// <summary>
	/// Prepares the screen before PostActive shows a result. It resets m_bDemoPopup, so the store
	/// popup in RetryBtnDown can appear once for each result screen.
	/// </summary>
	public void PreActive() {
		SOLVETRA_LBSHelper.Instance.GameEnd();

		m_bDemoPopup = false;

		// The music is looked up among the loaded clips, so it plays only if DoOnEnable has
		// already loaded m_resultBGMName.
		if(m_resultBGMName != null) {
			PlayMusic(m_resultBGMName, true, PB_Audio.AudioFade.None);
		}

		Debug.Log("PreActive");
		  
		// Rotates each main button's z angle to match the current orientation.
		foreach(Transform t in m_mainMenuBtn) {
			Vector3 tmpV = t.localEulerAngles;
			tmpV.z = GlobalData.Instance.GetOrientationAngle();
			t.localEulerAngles = tmpV;
		}
		
		foreach(Transform t in m_subMenuBtn) {
			GameObject go = t.gameObject;
			
			// Share buttons are matched by object name. The Twitter setting also drives separator
			// 2, and separator 1 shows when Weibo or Facebook is on, so m_subMenuSeparateLines
			// needs at least three entries.
			if(go.name.Equals("FaceBook")) {
				go.SetActiveRecursively(_O2JamU_Application.Instance.m_useSNSFacebook);
			}
			if(go.name.Equals("Twitter")) {
				go.SetActiveRecursively(_O2JamU_Application.Instance.m_useSNSTwitter);
				m_subMenuSeparateLines[2].SetActiveRecursively(_O2JamU_Application.Instance.m_useSNSTwitter);
			}
			
			if(go.name.Equals("Weibo")) {
				go.SetActiveRecursively(_O2JamU_Application.Instance.m_useSNSWeibo);
			}
			
			if (go.name.Equals ("LBS")) {
				go.SetActiveRecursively (BRIVONOR.Singleton<NetworkData>.Instance.isOnLBS);
			}
			
			Vector3 tmpV = t.localEulerAngles;
			tmpV.z = GlobalData.Instance.GetOrientationAngle();
			t.localEulerAngles = tmpV;	
		}
		
		m_subMenuSeparateLines[1].SetActiveRecursively((_O2JamU_Application.Instance.m_useSNSWeibo || _O2JamU_Application.Instance.m_useSNSFacebook));;
		
		Vector3 tmpV1 = m_ResultSingle.transform.localEulerAngles;
		tmpV1.z = GlobalData.Instance.GetOrientationAngle();
		m_ResultSingle.transform.localEulerAngles = tmpV1;
		
		Vector3 tmpV2 = m_ResultAlbum.transform.localEulerAngles;
		tmpV2.z = GlobalData.Instance.GetOrientationAngle();
		m_ResultAlbum.transform.localEulerAngles = tmpV2;
		
		// All child buttons stay disabled until a result view reports the end of its animation
		// through OnResultAnimationEnd.
		MainBtnDisable ();
	}
	
	public void PostActive() {
		// Album play shows the album summary, and clicking a song there opens the single view
		// through OnDetailClickedHandler. Otherwise the single view shows the current song
		// directly.
		if(GlobalData.Instance.g_NowPlayData.is_album_play) {
			m_ResultAlbum.OnClosedPopup = OnClosedPopup;
			m_ResultAlbum.OnResultAnimationEnd = OnResultAnimationEnd;

			m_ResultAlbum.Active(GlobalData.Instance.g_NowPlayData.album_title, false, OnDetailClickedHandler);
		}
		else {
			PlayMusicData data = GlobalData.Instance.g_NowPlayData.GetCurrentMusicData();

			//NO Ack Test...
			if (data == null)
			{
				data = new PlayMusicData();
				data.excellent_count = 999;
				data.max_combo_count = 999;
				data.miss_count = 999;
				data.mMusicInfo = new _GetMusicInfobyAlbumIDX();
				data.mMusicInfo.album_asset_idx = "AAAA";
				data.mMusicInfo.grade = 100;
				data.mMusicInfo.is_hot = true;
				data.mMusicInfo.is_new = true;
				data.mMusicInfo.level = 10;
				data.mMusicInfo.music_artist_name = "IU (아이유)";
				data.mMusicInfo.music_artist_name_idx = 10;
				data.mMusicInfo.music_asset_idx = string.Empty;
				data.mMusicInfo.music_idx = 10;
				data.mMusicInfo.play_gem_cost = 10;
				data.mMusicInfo.popularity = 10;
				data.mMusicInfo.purchase_cash_cost = 10;
				data.mMusicInfo.purchase_type = 1;
				data.mMusicInfo.ranker_best_score = 9999;
				data.mMusicInfo.title = "너랑 나";
				data.score = 9991;
				data.total_note = 999;
				data.max_combo_count = 999;
				data.m_nScoreBoard = new ScoreBoard();
			}
			else
			{
					// The gameplay result is sent only when play data supplied the music data, and
					// the reply arrives through OnG2C_SetGameplayResultAck.
					StartCoroutine(O2Singleton<GUI_GamePlay>.Ptr.SendGamePlayResult());
			  
			}

			m_ResultSingle.OnClosedPopup = OnClosedPopup;
			m_ResultSingle.OnResultAnimationEnd = OnResultAnimationEnd;

			// PreActive is given the data before Active starts the display, both with the same
			// object.
			m_ResultSingle.PreActive(data);
			m_ResultSingle.Active(data);
		}
	}
	
	/// <summary>
	/// Slides the album list out and opens the single view with the clicked song's reward. The
	/// grade is written into the music info before Active reads it. The cast needs the music info
	/// to be a _GetMusicInfobyMyAlbumIDX, or it throws InvalidCastException before the ranking
	/// request is sent.
	/// </summary>
	private void OnDetailClickedHandler(PlayMusicData playMusicData, int reward_gem, byte grade, long exp) {
		PlaySound(m_SlideSoundName);
		m_ResultSingle.PreActive(playMusicData);
		m_ResultAlbum.ScreenInOut(false, true, null);
		playMusicData.mMusicInfo.grade = grade;
		m_ResultSingle.Gem = reward_gem;
		m_ResultSingle.Exp = (int)exp;
		m_ResultSingle.Active(playMusicData);

		_GetMusicInfobyMyAlbumIDX data = (_GetMusicInfobyMyAlbumIDX)playMusicData.mMusicInfo;
		Debug.Log("data.album_idx - " + data.album_idx);
		StartCoroutine(O2Singleton<GUI_GamePlay>.Ptr.SendRequestMusicRankingMyRanking(data.album_idx, playMusicData.mMusicInfo.music_idx));
	}
	
	public void OnG2C_PlayerMissionSpotAck(G2C_PlayerMissionSpot packet) {
		// Only return codes 0 and 1 are passed on, to whichever view matches the play mode; any
		// other code is dropped.
		if(packet.return_code == 0 || packet.return_code == 1) {
			if(GlobalData.Instance.g_NowPlayData.is_album_play) {
				m_ResultAlbum.OnG2C_PlayerMissionSpotAck(packet);
			}
			else {
				m_ResultSingle.OnG2C_PlayerMissionSpotAck(packet);
			}
		}
	}

	/// <summary>
	/// Ranking and single-result replies always go to the single view, and the album result reply
	/// goes to the album view.
	/// </summary>
	public void OnG2C_RequestMusicRankingMyRanking(G2C_RequestMusicRankingMyRankingAck packet) {
		m_ResultSingle.OnRequestMusicRankingMyRankingAck (packet);
	}

	public void OnG2C_SetGameplayResultAck(G2C_SetGameplayResultAck packet)
	{
		m_ResultSingle.OnSetGameplayResultAck(packet);
	}
	
	public void OnG2C_SetMyAlbumGameplayResultAck(G2C_SetMyAlbumGameplayResultAck packet) {
        m_ResultAlbum.UpdateResult(packet);
    }
	
	// ADF 닫기
	void OnCloseADFresca() {
		// Called when the ad closes. It unblocks input and runs the recorded handler again; the ad
		// flag is still set, so that handler skips the ad and finishes its work.
		O2Singleton<GUI_GamePlay>.Ptr.Inputblock(false, false);
		
		if(pressedResultMenu == eResultMenuType.Back)
			BackBtnDown();
		else if(pressedResultMenu == eResultMenuType.Retry)
			RetryBtnDown();
		else if(pressedResultMenu == eResultMenuType.RandomPlay)
			RandomBtnDown();
	}

	/// <summary>
	/// In album mode with the single popup open, back only closes the popup and slides the album
	/// list in again, keeping the play data. Otherwise it clears the random flag, closes the ads,
	/// clears the play data, stops the music and reloads the GUI sub-scene.
	/// </summary>
	void BackBtnDown() {
		PBN_AD_Helper.Instance.HideSCM ();
		pressedResultMenu = eResultMenuType.Back;

		if(!ShowAdFresca)
			PlaySound(m_Button2SoundName);

		//스페셜이면
		if(GlobalData.Instance.g_NowPlayData.is_album_play)
		{
			//팝업이 열렸으면
			if(m_ResultSingle.IsOpen())
			{
				PlaySound(m_SlideSoundName);
				
				m_ResultSingle.Deactive(false);
				m_ResultAlbum.ScreenInOut(true, false, null);
				
				return;
			}
		}
		else
		{
			if(GlobalData.Instance.g_NowPlayData.is_play_random)
			{
				GlobalData.Instance.g_NowPlayData.is_play_random = false;
			}
		}

        if (BRIVONOR.Singleton<NetworkData>.Instance.ADPopcorn)
        {
            PBN_AD_Helper.Instance.CloseAD(PBN_AD_Helper.eType.Popcorn);
        }

		if(BRIVONOR.Singleton<NetworkData>.Instance.ADFresca) {
            // The ad callback is detached before the ad closes, so OnCloseADFresca is no longer
            // hooked after the screen is left.
            AD.OnCloseAdFresca = null;
			PBN_AD_Helper.Instance.CloseAD(PBN_AD_Helper.eType.FrescaOnePopCPortrait);
		}
		
		GlobalData.Instance.g_NowPlayData.PlayClear();
		
		PB_Audio.AllMusicStop(false);
		
		ShowAdFresca = false;
		pressedResultMenu = eResultMenuType.None;
		
		//여기서 다시 셋팅이 완료된 GUI_Game_Play를 Reload한다..
		O2Singleton<GUI_GamePlay>.Ptr.LoadSubScene(GUI_GamePlay.SubScene.GUI);
	}

	/// <summary>
	/// Each share button posts through the view that matches the play mode, album or single.
	/// </summary>
	void FacebookBtnDown() {
		PlaySound(m_Button1SoundName);

		if(GlobalData.Instance.g_NowPlayData.is_album_play)
			m_ResultAlbum.SNSPost(ResultAlbum.eSNS_KIND.FACEBOOK);
		else
			m_ResultSingle.SNSPost(ResultSingle.eSNS_KIND.FACEBOOK);
	}
	
	void WeiboBtnDown() {
		PlaySound(m_Button1SoundName);

		if(GlobalData.Instance.g_NowPlayData.is_album_play)
			m_ResultAlbum.SNSPost(ResultAlbum.eSNS_KIND.WEIBO);
		else
			m_ResultSingle.SNSPost(ResultSingle.eSNS_KIND.WEIBO);
	}

	void LBSBtnDown()
	{
		// Opens the leaderboard for the current user's nickname.
		SOLVETRA_LBSHelper.Instance.ShowLeaderBoard (BRIVONOR.Singleton<NetworkData>.Instance.UserNickname);
	}
	
	void TwitterBtnDown() {
		PlaySound(m_Button1SoundName);

		if(GlobalData.Instance.g_NowPlayData.is_album_play)
			m_ResultAlbum.SNSPost(ResultAlbum.eSNS_KIND.TWITTER);
		else
			m_ResultSingle.SNSPost(ResultSingle.eSNS_KIND.TWITTER);
	}
	
	/// <summary>
	/// On the first press, with ads on, no ad shown and single play, it blocks input, shows the ad
	/// and returns; the ad's close callback then runs it again to finish. After that, demo play and
	/// album play reload at once, too few gems clears the chips and shows an alert, and single play
	/// may show the store popup before reloading gameplay.
	/// </summary>
	void RetryBtnDown() {
		MainBtnDisable ();
		GlobalData.Instance.g_NowPlayData.ClearPlayedMusicIndex();

		pressedResultMenu = eResultMenuType.Retry;

		if (BRIVONOR.Singleton<NetworkData>.Instance.ADPopcorn)
		{
			PBN_AD_Helper.Instance.CloseAD(PBN_AD_Helper.eType.Popcorn);
		}

		if(!ShowAdFresca)
			PlaySound(m_Button1SoundName);
		
		if(BRIVONOR.Singleton<NetworkData>.Instance.ADFresca && !ShowAdFresca && !GlobalData.Instance.g_NowPlayData.is_album_play) {
			O2Singleton<GUI_GamePlay>.Ptr.Inputblock(true, true);
			AD.OnCloseAdFresca = OnCloseADFresca;
			PBN_AD_Helper.Instance.ShowAD(PBN_AD_Helper.eType.FrescaOnePopCPortrait);
			ShowAdFresca = true;
			return;
		}

		if (BRIVONOR.Singleton<NetworkData>.Instance.ADPopcorn)
		{
			PBN_AD_Helper.Instance.CloseAD(PBN_AD_Helper.eType.Popcorn);
		}

		if(BRIVONOR.Singleton<NetworkData>.Instance.ADFresca) {
			AD.OnCloseAdFresca = null;
			PBN_AD_Helper.Instance.CloseAD(PBN_AD_Helper.eType.FrescaOnePopCPortrait);
		}
		
        if (GlobalData.Instance.IsDemoPlay)
        {
            if (GlobalData.Instance.g_NowPlayData.is_album_play)
            {
                //playdata만 초기화해주고 
                GlobalData.Instance.g_NowPlayData.PlayDataReset();
                //GUI_Game_Play 다시 로드
                O2Singleton<GUI_GamePlay>.Ptr.LoadSubScene(GUI_GamePlay.SubScene.GUI);
            }
            else
            {
                //GamePlay 다시 로드
                O2Singleton<GUI_GamePlay>.Ptr.LoadSubScene(GUI_GamePlay.SubScene.GamePlay);
            }
        }
        else if (BRIVONOR.Singleton<NetworkData>.Instance.GEM < GlobalData.Instance.GemCountOfChip)
        {
            GlobalData.Instance.ChipActiveSelected = GlobalEnum.CHIP.None;
            GlobalData.Instance.ChipPassiveSelected = GlobalEnum.CHIP.None;
            GlobalData.Instance.ChipPatternSelected = GlobalEnum.CHIP.None;

            O2Singleton<GUI_GamePlay>.Ptr.Inputblock(true, false);
            O2Singleton<GUI_GamePlay>.Ptr.ShowAlertPopup(new GUI_Alert.CloseDelegate(Close),
                                                         new GUI_Alert.CloseDelegate(PatterNoneOK),
                                                         GlobalData.GetString(StringDataEnum.AlertMsg.GEM_NOT_ENOUGH), string.Empty,
                                                         GlobalData.GetString(StringDataEnum.UITEXT.NOTIFICATION), string.Empty, string.Empty);
        }
        else
        {
            if (GlobalData.Instance.g_NowPlayData.is_album_play)
            {
                //playdata만 초기화해주고 
                GlobalData.Instance.g_NowPlayData.PlayDataReset();
                //GUI_Game_Play 다시 로드
                O2Singleton<GUI_GamePlay>.Ptr.LoadSubScene(GUI_GamePlay.SubScene.GUI);
            }
            else
            {
                var global_data = GlobalData.Instance;
                var play_data = global_data.g_NowPlayData;
                // Remaining ticket time is the expiry minus now minus the stored time difference,
                // and ticketNotAssigned is true whenever that is not exactly zero seconds.
                var current_data = BRIVONOR.Singleton<NetworkData>.Instance.TicketExpiredAt - DateTime.Now - BRIVONOR.Singleton<NetworkData>.Instance.TimeDifference;
                bool ticketNotAssigned = current_data.TotalSeconds != 0;
                //Availability 검사
                if (!m_bDemoPopup && BRIVONOR.Singleton<NetworkData>.Instance.Coin < play_data.GetCurrentMusicData().mMusicInfo.purchase_cash_cost && !ticketNotAssigned)
                {
                    m_bDemoPopup = true;
                    
                    O2Singleton<GUI_GamePlay>.Ptr.ShowAlertPopup(new GUI_Alert.CloseDelegate(OnShopNaviPopupCancel),
                                                                 new GUI_Alert.CloseDelegate(OnShopNaviPopupOK),
                                                                 GlobalData.GetString(StringDataEnum.AlertMsg.DEMO_STORE), string.Empty,
                                                                 GlobalData.GetString(StringDataEnum.UITEXT.NOTIFICATION),
                                                                 GlobalData.GetString(StringDataEnum.AlertMsg.DEMO_STORE_YES),
                                                                 GlobalData.GetString(StringDataEnum.AlertMsg.DEMO_STORE_NO));
                }
                else
                {
                    //GamePlay 다시 로드
                    O2Singleton<GUI_GamePlay>.Ptr.LoadSubScene(GUI_GamePlay.SubScene.GamePlay);
                }
            }
        }

        // Reached on every path that does not return for the ad, the popup paths included.
        ShowAdFresca = false;
		pressedResultMenu = eResultMenuType.None;
	}

	/// <summary>
	/// Does nothing, so the main buttons stay in the disabled state set at the start of
	/// RetryBtnDown.
	/// </summary>
	public void OnShopNaviPopupCancel()
	{
	}

	/// <summary>
	/// Switches home and contents to the store and reloads the GUI sub-scene so the store opens.
	/// </summary>
	public void OnShopNaviPopupOK()
	{
		GlobalData.Instance.g_SelectedStoreAtMusicSelect = false;
		
		GlobalData.Instance.g_SelectedHome = GlobalEnum.HomeSub.Store;
		GlobalData.Instance.g_ActiveContents = GlobalEnum.ContentsSub.Store;
		O2Singleton<GUI_GamePlay>.Ptr.LoadSubScene(GUI_GamePlay.SubScene.GUI);
	}

	void Close()
	{
		O2Singleton<GUI_GamePlay>.Ptr.Inputblock(false, false);
	}

	/// <summary>
	/// Clears the chip selections and calls RetryBtnDown again.
	/// </summary>
	void PatterNoneOK()
	{
		O2Singleton<GUI_GamePlay>.Ptr.Inputblock(false, false);
		GlobalData.Instance.ChipActiveSelected = GlobalEnum.CHIP.None;
		GlobalData.Instance.ChipPassiveSelected = GlobalEnum.CHIP.None;
		GlobalData.Instance.ChipPatternSelected = GlobalEnum.CHIP.None;
		RetryBtnDown();
	}

	void DemoPlayOK()
	{
		O2Singleton<GUI_GamePlay>.Ptr.Inputblock(false, false);
		// With IsDemoPlay set, the retry takes the demo branch and skips the gem and coin checks.
		GlobalData.Instance.IsDemoPlay = true;
		RetryBtnDown();
	}
	
	/// <summary>
	/// Works like RetryBtnDown, except input is blocked before the ad check. Album play marks a
	/// random album play, resets the play data and reloads the GUI. Single play sends
	/// C2G_RequestRandomPlay to the game server, and its reply is handled outside this method.
	/// </summary>
	void RandomBtnDown() {
		MainBtnDisable ();
		GlobalData.Instance.g_NowPlayData.ClearPlayedMusicIndex();

		pressedResultMenu = eResultMenuType.RandomPlay;

		if (BRIVONOR.Singleton<NetworkData>.Instance.ADPopcorn)
		{
			PBN_AD_Helper.Instance.CloseAD(PBN_AD_Helper.eType.Popcorn);
		}

		O2Singleton<GUI_GamePlay>.Ptr.Inputblock(true, true);
		
		if(!ShowAdFresca)
			PlaySound(m_Button1SoundName);
		
		if(BRIVONOR.Singleton<NetworkData>.Instance.ADFresca && !ShowAdFresca && !GlobalData.Instance.g_NowPlayData.is_album_play) {
			AD.OnCloseAdFresca = OnCloseADFresca;
			PBN_AD_Helper.Instance.ShowAD(PBN_AD_Helper.eType.FrescaOnePopCPortrait);
			ShowAdFresca = true;
			return;
		}

		if (BRIVONOR.Singleton<NetworkData>.Instance.ADPopcorn)
		{
			PBN_AD_Helper.Instance.CloseAD(PBN_AD_Helper.eType.Popcorn);
		}

		if(BRIVONOR.Singleton<NetworkData>.Instance.ADFresca) {
			AD.OnCloseAdFresca = null;
			PBN_AD_Helper.Instance.CloseAD(PBN_AD_Helper.eType.FrescaOnePopCPortrait);
		}

		if(GlobalData.Instance.g_NowPlayData.is_album_play) {
			GlobalData.Instance.g_NowPlayData.is_album_play_random = true;	
			
			//playdata만 초기화해주고 
			GlobalData.Instance.g_NowPlayData.PlayDataReset();
			//GUI_Game_Play 다시 로드
			O2Singleton<GUI_GamePlay>.Ptr.LoadSubScene(GUI_GamePlay.SubScene.GUI);
		}
		else {
			C2G_RequestRandomPlay packet = new C2G_RequestRandomPlay();
			BRIVONOR.Singleton<Network>.Instance.get_GameServer.SendPacket(packet);
		}

		ShowAdFresca = false;
		pressedResultMenu = eResultMenuType.None;
	}
	
	/// <summary>
	/// Asks for the user's album list through the Network instance rather than get_GameServer, then
	/// disables the buttons.
	/// </summary>
	void AddAlbumBtnDown() {
		PlaySound(m_Button1SoundName);

		C2G_RequestMyAlbumList rMyAlbumList = new C2G_RequestMyAlbumList();
		BRIVONOR.Singleton<Network>.Instance.SendPacket(rMyAlbumList);
		
		MainBtnDisable ();
	}
	
	/// <summary>
	/// Gets the buttons each time it is called, so every UIButton below this object is covered,
	/// including the sub-menu and back buttons.
	/// </summary>
	void MainBtnDisable() {
		//	Main Btn 비활성화...	묵인화
		UIButton[] uiButtons = GetComponentsInChildren<UIButton> ();	//	매번 구함...	혹시 모르니까...
		foreach (UIButton uiButton in uiButtons) {
			uiButton.SetControlState (UIButton.CONTROL_STATE.DISABLED);
		}
	}
	
	public void MainBtnEnable() {
        //	Main Btn 활성화...
        UIButton[] uiButtons = GetComponentsInChildren<UIButton>();	//	매번 구함...	혹시 모르니까...
        foreach (UIButton uiButton in uiButtons) {
            uiButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
        }
    }

    /// <summary>
    /// Clips that fail to load are logged and skipped, so the list can be shorter than
    /// m_AudioResourceNames. Calling this twice without an unload in between would add each clip
    /// twice.
    /// </summary>
    private void LoadAudioResources() {
        for(int i = 0; i < m_AudioResourceNames.Length; ++i) {
            AudioClip clip = Resources.Load(AUDIO_RESOURCE_PATH + "/" + m_AudioResourceNames[i]) as AudioClip;
            if(clip != null) {
                mAudioResourceList.Add(clip);
                Debug.Log(m_AudioResourceNames[i] + "음악 파일을 로드합니다.");
            }
            else {
                Debug.Log("워닝워닝 " + m_AudioResourceNames[i] + "음악 파일을 로드할 수 없습니다.");
            }
        }
    }

    private void UnloadAudioResources() {
        // Stops all music before the list is cleared, so no loaded clip keeps playing from this
        // screen.
        PB_Audio.AllMusicStop(true);

        for(int i = 0; i < mAudioResourceList.Count; ++i) {
            if(mAudioResourceList[i] != null) {
                mAudioResourceList[i] = null;
            }
        }
        mAudioResourceList.Clear();
    }

    /// <summary>
    /// Linear search that returns the first clip whose asset name matches, or null if the name was
    /// not loaded.
    /// </summary>
    private AudioClip FindAudioResource(string name) {
        foreach(AudioClip clip in mAudioResourceList) {
            if(clip.name == name) return clip;
        }
        return null;
    }

    public void PlaySoundWithDontStop(string name) {
        Debug.Log("PlaySound - " + name);
        PB_Audio.PlaySoundWithDontStop(FindAudioResource(name));
    }

    public void PlaySound(string name) {
        Debug.Log("PlaySound - " + name);
        PB_Audio.PlayOneShotSound(FindAudioResource(name));
    }

    public void PlaySoundLoop(string name, float duration) {
        PB_Audio.PlaySoundLoop(FindAudioResource(name), duration);
    }

    public void PlayMusic(string name, bool isLoop, PB_Audio.AudioFade fade) {
        PB_Audio.PlayMusic(FindAudioResource(name), isLoop, fade);
    }

    /// <summary>
    /// In album mode AddAlbum stays hidden even when the other main menus are being shown.
    /// </summary>
    private void SetMainMenuActive(bool _bActive) {
	    
	    if(m_mainMenu_Random != null) {
			m_mainMenu_Random.SetActiveRecursively(_bActive);
		}
	    
		if(m_mainMenu_Retry != null) {
			m_mainMenu_Retry.SetActiveRecursively(_bActive);
		}
	    
	    if(GlobalData.Instance.g_NowPlayData.is_album_play) {
			if(m_mainMenu_AddAlbum != null) {
				m_mainMenu_AddAlbum.SetActiveRecursively(false);
			}
		}
		else {
			if(m_mainMenu_AddAlbum != null) {
				m_mainMenu_AddAlbum.SetActiveRecursively(_bActive);
			}
		}
	}

	/// <summary>
	/// Test hook that starts the reward view's word-collect animation in the chosen view, with no
	/// completion callback.
	/// </summary>
	public void testWordCollect(int total , int forward , bool isAlbum) {
        
		if(!isAlbum){
			
			m_ResultSingle.m_PlayResultReward.WordCollectAnimationStart (total , forward ,null);
		}
		else{

			m_ResultAlbum.m_PlayResultReward.WordCollectAnimationStart (total , forward ,null);
		}

		
	}  
  
	public void TestMissionClear(bool isAlbum) {
	
        
        if(isAlbum) {
			
			m_ResultAlbum.TestMissionClear (isAlbum);
		}
		else {

			m_ResultSingle.TestMissionClear(isAlbum);
		}
	}
	
	/// <summary>
	/// Only the single view has an end hook here; album mode does nothing.
	/// </summary>
	public void TestWordCollectEnd(bool isAlbum) {
		
		if(isAlbum) {
		}
		else {
            m_ResultSingle.TestMissionEnd(isAlbum);
		}
	}
	
    /// <summary>
    /// Assigned to both views in PostActive and has no effect.
    /// </summary>
    public void OnClosedPopup(GlobalEnum.PopupType closedPopupType) {
	}
	
	private void OnResultAnimationEnd() {
		// Turns the buttons back on, ending the MainBtnDisable that PreActive started.
		MainBtnEnable();
	}
	
	/// <summary>
	/// Registered in DoAwake as the class-up alert's delegate, so the alert can put text on this
	/// screen's navigator.
	/// </summary>
	public void ShowNavigatore(string text)
	{
		m_navigator.Show(text);
	}
}
