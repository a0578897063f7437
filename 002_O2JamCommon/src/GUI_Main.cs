/*
 * Hosts the root GUI: it keeps a lazily found static instance, loads shared materials on wake and
 * reopens the last remembered screen on start. Music playback begins by sliding the active
 * GUI_MainContents out and showing m_MusicLoading with a cancel callback. Cancelling slides the
 * contents back in, then runs the stored caller handler once. It routes server disconnects to the
 * title screen, a popup or the DRATERIA event, and schedules ticket-expiry popups and local
 * notifications from NetworkData times. Static PBN_System callbacks and the display-change handler
 * are registered in DoAwake and DoStart and removed in DoOnDestroy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class GUI_Main : GUI_Base
{
    /// <summary>
    /// Signature of the caller's handler, run after a cancelled music load has animated the
    /// contents back in.
    /// </summary>
    public delegate void delegateMusicLoadingCanceled();

    public MusicListPool m_musicPool;
    public StoreMusicListPool m_StoreMusicListPool;
    public InventoryMusicListPool m_InventoryMusicListPool;
    public HomeNotice m_homeNotice;

    public GlobalEnum.GUIType TestStartGUI;
    public GlobalEnum.HomeSub TestHomeSub;

    public GlobalEnum.ContentsSub TestContents;

    private GameObject androidExitPopup;
    public MusicLoading m_MusicLoading;
    /// <summary>
    /// Holds the handler for the current load only; OnCancelAnimEnd runs it once and then clears
    /// it.
    /// </summary>
    private delegateMusicLoadingCanceled mMusicLoadingCanceledHandler;
    /// <summary>
    /// Set in DoAwake and otherwise filled by the scene search in Instance.
    /// </summary>
    static GUI_Main _instance = null;

    /// <summary>
    /// Time left until NetworkData.FreeTicketAt, corrected by the server time difference; positive
    /// values make IsEventTicketTime true.
    /// </summary>
    System.TimeSpan m_eventTicketTime = new System.TimeSpan(0);
    System.TimeSpan m_remainTicketTime = new System.TimeSpan(0);

    /// <summary>
    /// Reports whether an instance is cached, without the scene search that Instance performs.
    /// </summary>
    public static bool Instanced()
    {
        return _instance != null;
    }

    /// <summary>
    /// Falls back to FindObjectOfType when nothing is cached, so it can still return null after
    /// logging an error.
    /// </summary>
    public static GUI_Main Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(GUI_Main)) as GUI_Main;

                if (_instance == null)
                {
                    Debug.LogError("GUI_Main object not found!");
                }
            }

            return _instance;
        }
    }

    public System.TimeSpan EventTicketTime { get { return m_eventTicketTime; } }

    public bool IsEventTicketTime
    {
        get
        {
            if (m_eventTicketTime.TotalSeconds > 0)
            {
                return true;
            }

            return false;
        }
    }
    /// <summary>
    /// Time left on the ticket, refreshed by UpdateTickTime and UpdateTicketExpireTime;
    /// IsTicketTime is true only while it is positive.
    /// </summary>
    public System.TimeSpan RemainTicketTime { get { return m_remainTicketTime; } }

    public bool IsTicketTime
    {
        get
        {
            if (m_remainTicketTime.TotalSeconds > 0)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Caches the instance before any other code asks for Instance, and loads both the normal and
    /// the Christmas MainContents sub-materials; GUI_MainContents later unloads whichever set is
    /// not in use.
    /// </summary>
    override protected  void  DoAwake()
    {
        _instance = this;

        O2Singleton<MaterialManager>.Ptr.LoadMainType( GlobalEnum.MainMaterialType.MainContents );
        O2Singleton<MaterialManager>.Ptr.LoadSubType( GlobalEnum.SubMaterialType.MainContents );
        O2Singleton<MaterialManager>.Ptr.LoadSubType( GlobalEnum.SubMaterialType.Christmas_MainContents );
        Debug.Log("MaterialManager.Ptr.LoadMainType( GlobalEnum.MainMaterialType.MainContents );");

        // Outside HD mode, every GUI sprite under this object that already has a main texture is
        // flagged to use the half texture.
        EZCamera.UseHalfTexture = !GlobalData.IsHD();

        List<GameObject> _listSpr = new List<GameObject>();
        EZCamera.GetAllGUIObject(gameObject, ref _listSpr, false);
        if (!GlobalData.IsHD())
        {
            for (int i = 0; i < _listSpr.Count; i++)
            {
                SimpleSprite spr;
                spr = _listSpr[i].GetComponent< SimpleSprite>();
                if (spr != null && spr.renderer.sharedMaterial.mainTexture != null)
                    spr.IsHalfTexture = true;
            }
        }


        GlobalData.Instance.AddDisplayChangeHandler(OnDisplayChanged);

        NoticeData.Instance.LoadFile();
    }

    /// <summary>
    /// Only the "became active" show event is handled: the camera orientation is refreshed when the
    /// app returns to the foreground.
    /// </summary>
    void OnApplicationShowEvent(PBN_System.EApplicationShowType showType)
    {
        if (showType == PBN_System.EApplicationShowType.applicationDidBecomeActive)
        {
            Debug.LogError("GUI_Main - OnApplicationShowEvent"); 
            GlobalData.Instance.UpdateCameraOrientation(true);
        }
    }

    /// <summary>
    /// Initialize runs first, so the disconnect handler and hidden loading and notice objects are
    /// in place before any GUI is activated.
    /// </summary>
    override protected void DoStart()
    {
        Initialize();

        PBN_System.OnApplicationShowEvent = OnApplicationShowEvent;

        Debug.Log("******************** GUI_Main.DoStart()");
        if (_O2JamU_Application.Instance.m_TestBed)
        {
            Debug.Log("******************** GUI_Testbed Active!");
            ActiveGUI(GlobalEnum.GUIType.TestBed, true);
        }
        else
        {
            // Returning from GamePlay reopens MainContents instead of the play screen; any other
            // remembered GUI is reopened with false as the second argument.
            if (GlobalData.Instance.g_LastGUI == GlobalEnum.GUIType.GamePlay)
            {
                ActiveGUI(GlobalEnum.GUIType.MainContents, true);
            }
            else
            {
                ActiveGUI(GlobalData.Instance.g_LastGUI, false);
            }
        }

        PBN_System.OnPressedDeviceKey = OnPressedDeviceKey;

        UpdateTickTime();
    }

    /// <summary>
    /// Recomputes both timers as target minus local now plus TimeDifference; for example, an expiry
    /// one hour ahead with a zero difference gives one hour, and a past expiry gives a negative
    /// span.
    /// </summary>
    public void UpdateTickTime()
    {
        m_remainTicketTime = NetworkData.Instance.TicketExpiredAt - DateTime.Now + NetworkData.Instance.TimeDifference;
        m_eventTicketTime = NetworkData.Instance.FreeTicketAt - DateTime.Now + NetworkData.Instance.TimeDifference;
    }

    /// <summary>
    /// Android back key: the first press builds the exit popup from its prefab, and later presses
    /// toggle it between shown and hidden.
    /// </summary>
    private void OnPressedDeviceKey(string key)
    {
        Debug.LogWarning("[Unity] OnPressedDeviceKey");

        if (key.Equals("KEYCODE_BACK"))
        {
            // A new popup is parented, rescaled and depth-sorted before activation; if it has no
            // GUIBehaviour, control falls through to the toggle below.
            if (androidExitPopup == null)
            {
                GameObject goPrefab = GUI_Base.PrefabLoad("_Android/GUI_Exit");
                androidExitPopup = (GameObject)Instantiate(goPrefab);                
                androidExitPopup.transform.parent = gameObject.transform;
                EZCamera.Rescale(androidExitPopup);
                
                EZCamera.Sort();

                GUIBehaviour popup = androidExitPopup.GetComponent<GUIBehaviour>();
                if (popup != null)
                {
                    popup.Activation(null);
                    return;
                }
            }

            if (!androidExitPopup.active)
            {
                GUIBehaviour popup = androidExitPopup.GetComponent<GUIBehaviour>();
                if (popup != null)
                    popup.Activation(null);
            }
            else
            {
                androidExitPopup.SetActiveRecursively(false);
            }
        }
    }

    /// <summary>
    /// CancelInvoke matches pending Invoke calls by method name, so these strings must match the
    /// two popup methods; the static callbacks are cleared so PBN_System stops calling into this
    /// destroyed object.
    /// </summary>
    override protected void DoOnDestroy()
    {
        CancelInvoke("ShowPopupTicketRemain");
        CancelInvoke("ShowPopupTicketExpire");
        PBN_System.OnPressedDeviceKey = null;
        PBN_System.OnApplicationShowEvent = null;
        GlobalData.Instance.RemoveDisplayChangeHandler(OnDisplayChanged);

        base.DoOnDestroy();
    }
    #region MusicLoading Active PlayMusic Change
    /// <summary>
    /// An empty or null list calls the cancel handler at once, so the caller is still told the load
    /// did not start.
    /// </summary>
    public void MusicRandomLoadingActive(List<_GetMusicInfobyAlbumIDX> musicList, int albumIndex, delegateMusicLoadingCanceled cancelHandler)
    {
        if (musicList == null || musicList.Count <= 0)
        {
            if (cancelHandler != null)
                cancelHandler();
            Debug.LogError("Check MusicList : if( musicList == null || musicList.Count <= 0 )");
            return;
        }
        MusicLoadingActive(musicList, albumIndex, BRIVONOR.Random.Instance.NextRange(0, musicList.Count - 1), cancelHandler);
    }
   
    /// <summary>
    /// Does nothing unless MainContents is the active GUI, which MusicLoadingAnimation needs for
    /// its cast.
    /// </summary>
    public void MusicLoadingActive(List<_GetMusicInfobyAlbumIDX> musicList, int albumIndex, int playIndex, delegateMusicLoadingCanceled cancelHandler)
    {
        if (mActivedGUI != GlobalEnum.GUIType.MainContents) return;
        if (musicList == null || musicList.Count <= 0) return;

        // The play index is recorded before the range check, and an out-of-range index plays the
        // first track while the given index is still saved.
        GlobalData.Instance.g_NowPlayData.AddPlayMusic(playIndex);
        mMusicLoadingCanceledHandler = cancelHandler;

        MusicLoadingAnimation(false, null);
        GlobalData.Instance.g_NowPlayData.SavePlayData(musicList, playIndex, albumIndex);
        if (playIndex >= 0 && playIndex < musicList.Count)
            m_MusicLoading.Active(OnMusicLoadingCancelHandler, musicList[playIndex], albumIndex);
        else
            m_MusicLoading.Active(OnMusicLoadingCancelHandler, musicList[0], albumIndex);
    }

    /// <summary>
    /// Reloads the current track through the same slide-out and loading path; it does not check
    /// which GUI is active.
    /// </summary>
    public void MusicLoadingRetry(delegateMusicLoadingCanceled cancelHandler)
    {
        mMusicLoadingCanceledHandler = cancelHandler;
        MusicLoadingAnimation(false, null);
        m_MusicLoading.Active(OnMusicLoadingCancelHandler,
                            GlobalData.Instance.g_NowPlayData.GetCurrentMusicData(true).mMusicInfo,
                            GlobalData.Instance.g_NowPlayData.LastPlayIndex());
    }

    public void MusicLoadingRandom(delegateMusicLoadingCanceled cancelHandler)
    {
        mMusicLoadingCanceledHandler = cancelHandler;
        MusicLoadingAnimation(false, null);
        m_MusicLoading.Active(OnMusicLoadingCancelHandler,
            GlobalData.Instance.g_NowPlayData.GetCurrentMusicData(true).mMusicInfo,
            GlobalData.Instance.g_NowPlayData.LastPlayIndex());
    }

    /// <summary>
    /// Advances the play data to the next track and loads it, using the last play index as the
    /// album argument.
    /// </summary>
    public void MusicLoadingNext(delegateMusicLoadingCanceled cancelHandler)
    {
        mMusicLoadingCanceledHandler = cancelHandler;
        MusicLoadingAnimation(false, null);
        m_MusicLoading.Active(OnMusicLoadingCancelHandler, 
            GlobalData.Instance.g_NowPlayData.GetNextMusic().mMusicInfo, 
            GlobalData.Instance.g_NowPlayData.LastPlayIndex());
    }

    
    public override void baseMusicLoadingRandom()
    {
        MusicLoadingRandom(OnMusicLoadingNextCancelHandler);
    }

    public override void baseMusicLoadingNext()
    {
        MusicLoadingNext(OnMusicLoadingNextCancelHandler);
    }

    /// <summary>
    /// Cancelling an automatic next or random load plays the slide-in again and then ends in
    /// OnCancelNextAnimEnd.
    /// </summary>
    void OnMusicLoadingNextCancelHandler()
    {
        MusicLoadingAnimation(true, OnCancelNextAnimEnd);
    }

    /// <summary>
    /// Marks album play as stopped, then activates GamePlay with false as the second argument.
    /// </summary>
    void OnCancelNextAnimEnd(EZAnimation anim)
    {
        GlobalData.Instance.g_NowPlayData.is_album_play_stop = true;
        Instance.ActiveGUI(GlobalEnum.GUIType.GamePlay, false);
    }

    /// <summary>
    /// Callback given to m_MusicLoading for every load; the caller's stored handler runs only after
    /// the slide-in completes.
    /// </summary>
    void OnMusicLoadingCancelHandler()
    {
        MusicLoadingAnimation(true, OnCancelAnimEnd);

        if (NetworkData.Instance.ADPopcorn)
        {
            PBN_AD_Helper.Instance.CloseAD(PBN_AD_Helper.eType.eTStore);
        }
    }

    /// <summary>
    /// isIn false slides the contents out when loading starts, and true slides them back in on
    /// cancel; the cast throws unless the active GUI is GUI_MainContents.
    /// </summary>
    void MusicLoadingAnimation(bool isIn, EZAnimation.CompletionDelegate completeDelegate)
    {
        GUI_MainContents gui = (GUI_MainContents)FindGUI(mActivedGUI);
        Vector3 vec = gui.transform.position;
        vec.x = 0;
        vec.y = 0;

        Debug.Log("pos - : " + vec.z);

        // Landscape slides along x with direction -1, other orientations along y, both over 0.5
        // seconds with Back_InOut easing and the position's x and y set to zero.
        if (GlobalData.Instance.CurrentDisplay == ScreenOrientation.LandscapeLeft)
        {
            AnimateScreenInOut.Do(gui.gameObject, -1f, 0f, isIn, vec, ContentsControl.CONTENT_SIZE,
                EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Back_InOut), 0.5f, 0.0f, null, completeDelegate);
        }
        else
        {
            AnimateScreenInOut.Do(gui.gameObject, 0, -1f, isIn, vec, ContentsControl.CONTENT_SIZE,
            EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Back_InOut), 0.5f, 0.0f, null, completeDelegate);
        }
    }

    /// <summary>
    /// Clearing the handler after the call stops a second completion from running it again.
    /// </summary>
    void OnCancelAnimEnd(EZAnimation anim)
    {
        if (mMusicLoadingCanceledHandler != null)
            mMusicLoadingCanceledHandler();
        mMusicLoadingCanceledHandler = null;
    }

    #endregion

    /// <summary>
    /// Checks in this order: duplicate login or logout goes straight to the title, login
    /// duplication asks through a popup, listed account, rule, network and login-server codes are
    /// only forwarded, and every other code shows an alert.
    /// </summary>
    void OnServerDisconnected(BRIVONOR.ServerType server, int error, string err_msg)
    {
        if( NetworkData.Instance.ADPopcorn )
        {
            PBN_AD_Helper.Instance.CloseAD( PBN_AD_Helper.eType.eTStore );
        }

        /////// DUPLICATE /////////
        if (error == (int)BRIVONOR.DisconnectErrorCode.DuplicateLogin || error == (int)BRIVONOR.DisconnectErrorCode.DuplicateLogout)
        {
            // The notice is hidden and the background turned off along with the switch to the
            // title.
            m_homeNotice.gameObject.SetActiveRecursively(false);
            ActiveGUI(GlobalEnum.GUIType.Title, true);
            m_BackgroundScript.SetBackgroundActive(false);
            return;
        }

        /////// DUPLICATION LOGIN /////////
        if (error == (int)BRIVONOR.DisconnectErrorCode.LoginDuplication)
        {
            Instance.Popup(AlertData.AlertType.LOGIN_DUPLICATION, OnLoginDuplicate);
            return;
        }

        // Forwarded codes pass server, error and message as one object array, while the default
        // case passes only the server object.
        switch ((BRIVONOR.DisconnectErrorCode)error)
        {
            case BRIVONOR.DisconnectErrorCode.AccountIncorrectCoin:
            case BRIVONOR.DisconnectErrorCode.AccountIncorrectTicket:
            case BRIVONOR.DisconnectErrorCode.AccountIncorrectPurchaseToken:
            case BRIVONOR.DisconnectErrorCode.AccountNotSufficiencyMusic:
            case BRIVONOR.DisconnectErrorCode.AccountNotSufficiencyTicket:
            case BRIVONOR.DisconnectErrorCode.AccountNotSufficiencyCoin:
            case BRIVONOR.DisconnectErrorCode.AccountOutOfRangeExp:
            case BRIVONOR.DisconnectErrorCode.AccountOutOfRangeSCashOut:
            case BRIVONOR.DisconnectErrorCode.AccountOutOfRangeNCashOut:
            case BRIVONOR.DisconnectErrorCode.AccountNicknameDuplicated:
            case BRIVONOR.DisconnectErrorCode.AccountInvalidNickname:
            case BRIVONOR.DisconnectErrorCode.AccountOutOfCapacityPlayList:

            case BRIVONOR.DisconnectErrorCode.RuleExpiredCoupon:
            case BRIVONOR.DisconnectErrorCode.RuleNotPurchasableCoupon: //403
            case BRIVONOR.DisconnectErrorCode.RuleExpiredEvent:

            case BRIVONOR.DisconnectErrorCode.NetworkDecodeFail:
            case BRIVONOR.DisconnectErrorCode.NetworkUnknownType:

            // The login server's codes: GUI_Title reads them from param[1] and shows its own alert.
            case BRIVONOR.DisconnectErrorCode.AlreadyExistsEmail:
            case BRIVONOR.DisconnectErrorCode.AlreadyExistsNickname:
            case BRIVONOR.DisconnectErrorCode.ExistYourUSN:
            case BRIVONOR.DisconnectErrorCode.DuplicateID:
            case BRIVONOR.DisconnectErrorCode.LengthError:
            case BRIVONOR.DisconnectErrorCode.CharacterError:
            case BRIVONOR.DisconnectErrorCode.NotCertifyEmailDiff:
            case BRIVONOR.DisconnectErrorCode.NoExistAccount:
            case BRIVONOR.DisconnectErrorCode.ExistCertifyPhoneNeedFormalID:
            case BRIVONOR.DisconnectErrorCode.PasswordNotCertifyID:
            case BRIVONOR.DisconnectErrorCode.PasswordNoExistEmail:
            case BRIVONOR.DisconnectErrorCode.AlreadyExistDevice:
            case BRIVONOR.DisconnectErrorCode.InvalidPassword:
            case BRIVONOR.DisconnectErrorCode.GuideFormalLogin:
            case BRIVONOR.DisconnectErrorCode.NormalPasswordConfirm:
                Debug.Log("Pass OnServerDisconnected Message");
                object[] arg = { server, error, err_msg };
                DRATERIA_Event.TriggerEvent("EVENT_NET_SERVER_DISCONNECTED", arg);
                break;

            // Text2 shows err_msg when present and otherwise the enum name of the code;
            // NetworkError replaces it with a fixed hint, and the three connection codes keep the
            // default text.
            default:
                DRATERIA_Event.TriggerEvent("EVENT_NET_SERVER_DISCONNECTED", server);
                AlertData alertError = new AlertData("SERVER", "Disconnected to Game",
                    GlobalData.GetString(StringDataEnum.UITEXT.OK));
                alertError.Text2 = (String.IsNullOrEmpty(err_msg)) ?
                    ((BRIVONOR.DisconnectErrorCode)error).ToString() : err_msg;

                switch (error)
                {
                    case (int)BRIVONOR.DisconnectErrorCode.ConnectionLost:
                    case (int)BRIVONOR.DisconnectErrorCode.ConnectTimeoutMedia:
                    case (int)BRIVONOR.DisconnectErrorCode.ConnectTimeoutLogin:
                        break;
                    case (int)BRIVONOR.DisconnectErrorCode.NetworkError:
                        alertError.Text2 = "Please check\nyour network connection.";
                        break;
                }

                Debug.Log("error - " + error.ToString());
                // For VersionCheckError, both the version popup and the general disconnect popup
                // are requested.
                if (error == (int)BRIVONOR.DisconnectErrorCode.VersionCheckError)
                {
                    Debug.Log("BRIVONOR.DisconnectErrorCode.VersionCheckError");
                    Popup(PopupControl.Kind.Alert, Vector3.zero, OnVersionCheckedOk, alertError);
                }
                else
                {
                    Debug.Log("OnServerDisconnect!!");
                }

                Popup(PopupControl.Kind.Alert, Vector3.zero, OnServerDisconnectOK, alertError);
                break;
        }
    }

    /// <summary>
    /// Clears the stored login state and credentials before dropping the game server connection and
    /// returning to the title.
    /// </summary>
    void OnLoginDuplicate(int btnIndex, PopupControl.Kind type)
    {
        GlobalData.Instance.WasLogin = false;
        GlobalData.Instance.TryFormal = false;
        GlobalData.Instance.UserName = string.Empty;
        GlobalData.Instance.Password = string.Empty;

        Network.Instance.DisconnectTo(BRIVONOR.ServerType.GameServer);

        Instance.ActiveGUI(GlobalEnum.GUIType.Title, false);
    }


    void OnServerMaintenance(int btnIndex, PopupControl.Kind popupKind)
    {
        ActiveGUI(GlobalEnum.GUIType.Title, true);
        m_BackgroundScript.SetBackgroundActive(false);
    }

    /// <summary>
    /// Clears the play and network state, then opens an external page and quits the application.
    /// </summary>
    void OnVersionCheckedOk(int btnIndex, PopupControl.Kind popupKind)
    {
        Debug.Log("Moved Itunes page");
        GlobalData.Instance.g_ActiveContents = GlobalEnum.ContentsSub.None;
        GlobalData.Instance.g_NowPlayData.PlayClear();
        NetworkData.Instance.Clear();
        Application.OpenURL("http://game.example/redirect.html");
        Application.Quit();
    }

    /// <summary>
    /// Resets content selection, play data and network data, so the title screen starts without the
    /// old session.
    /// </summary>
    public void OnServerDisconnectOK(int btnIndex, PopupControl.Kind popupKind)
    {

        GlobalData.Instance.g_ActiveContents = GlobalEnum.ContentsSub.None;
        GlobalData.Instance.g_NowPlayData.PlayClear();
        NetworkData.Instance.Clear();
        ActiveGUI(GlobalEnum.GUIType.Title, true);
        m_BackgroundScript.SetBackgroundActive(false);
    }

    /// <summary>
    /// Hides the loading and notice objects and registers the disconnect handler before the base
    /// initialization runs.
    /// </summary>
    override protected void Initialize()
    {
        if (m_MusicLoading == null)
        {
            Debug.LogError("m_MusicLoading is NULL!!!!");
        }
        m_MusicLoading.gameObject.SetActiveRecursively(false);
        m_homeNotice.gameObject.SetActiveRecursively(false);


        NetworkHandler.Instance.OnServerDisconnectedHandler = OnServerDisconnected;

        base.Initialize();
    }

    void OnCloseMission()
    {
    }

    /// <summary>
    /// BGM 재생
    /// </summary>
    public void PlayMainBGM(bool _bImmediate)
    {
        PB_Audio.AllMusicStop( false );
        PB_Audio.PlayMusic(m_mainBGM, _bImmediate, PB_Audio.AudioFade.Both);
    }

    /// <summary>
    /// All local notifications and both pending popups are cancelled first, so repeated calls
    /// replace the schedule instead of adding to it.
    /// </summary>
    public void UpdateTicketExpireTime()
    {
        PBN_System_Helper.Instance.CancelAllLocalNotifications();
        CancelInvoke("ShowPopupTicketExpire");
        CancelInvoke("ShowPopupTicketRemain");
        // The free-ticket timer is refreshed only while FreeTicketAt is after ServerTime;
        // otherwise its old value stays.
        if (NetworkData.Instance.FreeTicketAt > NetworkData.Instance.ServerTime)
        {
            m_eventTicketTime = NetworkData.Instance.FreeTicketAt - DateTime.Now + NetworkData.Instance.TimeDifference;
        }
        // An expiry before ServerTime returns here and leaves m_remainTicketTime unchanged.
        if (NetworkData.Instance.TicketExpiredAt < NetworkData.Instance.ServerTime) return;
        m_remainTicketTime = NetworkData.Instance.TicketExpiredAt - DateTime.Now + NetworkData.Instance.TimeDifference;

        if (m_remainTicketTime.TotalSeconds <= 0)
        {
            return;
        }

        if (m_remainTicketTime.TotalSeconds > 0)
        {
            // The expire popup and a local notification are both set for the moment the remaining
            // time runs out.
            Invoke("ShowPopupTicketExpire", (float)m_remainTicketTime.TotalSeconds);
            PBN_System_Helper.Instance.ScheduleLocalNotification(
                m_remainTicketTime.TotalSeconds,
                GlobalData.GetString(StringDataEnum.PUSH.TICKET_EXPIRE),
                PBN_System.ENotificationType.NotificationEndTime);
        }

        // Past two days, the remain popup is set for 2 * GlobalData.ONE_DAY_SECONDS before expiry;
        // with five days left, it fires after three.
        if (m_remainTicketTime.TotalDays > 2)
        {
            Invoke("ShowPopupTicketRemain", (float)(
                m_remainTicketTime.TotalSeconds - (2 * GlobalData.ONE_DAY_SECONDS)));
        }
    }

    /// <summary>
    /// Shows the ticket-remain alert; its second button offers the store, and
    /// OnPurchaseConfirmPopup handles the choice.
    /// </summary>
    void ShowPopupTicketRemain()
    {
        Debug.LogError("ShowPopupTicketRemain");
        AlertData alertTicketRemain = new AlertData(string.Empty, GlobalData.GetString(StringDataEnum.AlertMsg.TICKET_REMAIN),
            GlobalData.GetString(StringDataEnum.UITEXT.OK));
        alertTicketRemain.Title = "TICKET";
        alertTicketRemain.ButtonText2 = GlobalData.GetString(StringDataEnum.UITEXT.GO_STORE);
        Instance.Popup(PopupControl.Kind.Alert, Vector3.zero, OnPurchaseConfirmPopup, alertTicketRemain);
        
    }

    void ShowPopupTicketExpire()
    {
        AlertData alertTicketExpire = new AlertData(string.Empty, GlobalData.GetString(StringDataEnum.AlertMsg.TICKET_EXPIRE),
            GlobalData.GetString(StringDataEnum.UITEXT.OK));
        alertTicketExpire.Title = "TICKET";
        alertTicketExpire.ButtonText2 = GlobalData.GetString(StringDataEnum.UITEXT.GO_STORE);
        Instance.Popup(PopupControl.Kind.Alert, Vector3.zero, OnPurchaseConfirmPopup,alertTicketExpire);
        
    }

    /// <summary>
    /// Only btnIndex 1 opens the store, and only when the store is not already the active content.
    /// </summary>
    void OnPurchaseConfirmPopup(int btnIndex, PopupControl.Kind type)
    {
        if (btnIndex == 1)
        {
            if (GlobalData.Instance.g_ActiveContents != GlobalEnum.ContentsSub.Store)
            {
                ActiveStoreGUI(GlobalEnum.MainMenus.STORE_Item, GlobalEnum.SubMenus.None);
            }
        }
    }

    /// <summary>
    /// The globals are set before activation because GUI_MainContents.PreActivation reads
    /// g_ActiveContents to choose what to build.
    /// </summary>
    public void ActiveStoreGUI(GlobalEnum.MainMenus _eSelectedStoreMainmenu, GlobalEnum.SubMenus _eSelectedStoreSubMenu)
    {
        GlobalData.Instance.g_eSelectedStoreMainmenu = _eSelectedStoreMainmenu;
        GlobalData.Instance.g_eSelectedStoreSubmenu = _eSelectedStoreSubMenu;
        GlobalData.Instance.g_SelectedHome = GlobalEnum.HomeSub.Store;
        GlobalData.Instance.g_ActiveContents = GlobalEnum.ContentsSub.Store;
        Instance.ActiveGUI(GlobalEnum.GUIType.MainContents, true);
    }
}
