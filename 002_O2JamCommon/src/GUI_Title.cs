/*
 * Runs the title screen's sign-in sequence. After activation it waits one second, may show a
 * notice, then leads the player through a chain of popups: login method, login, sign-up, email
 * check, ID or password recovery and device conflict. It ends once the login server accepts them
 * and the home screen opens. Each step is a pair of methods: one opens a popup, and its callback
 * reads the pressed button index (and, for data popups, an array whose element 0 is a validity
 * flag followed by the entered values) and calls the next step. Progress lives in shared state
 * rather than return values: GlobalData.Instance login type, credentials and flags,
 * Network.Instance.findAccount/findPassword, and this class's last disconnect code and
 * market-login guard. Server replies return either as a login acknowledgement or as a disconnect
 * event whose error code picks the next popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BRIVONOR;
using static GlobalEnum;
using System;

public class GUI_Title : GUIBehaviour
{
    /// <summary>
    /// Panel turned 90 degrees about Z whenever the current display orientation is LandscapeLeft.
    /// </summary>
    public GameObject m_Pannel;

    // Notice
    public GameObject Notice;
    /// <summary>
    /// PreActivation binds this button to OnClickedNotice.
    /// </summary>
    public UIButton m_NoticeOKButton;
    /// <summary>
    /// Its state name, "Checked" or "Unchecked", decides whether the notice stays enabled for later
    /// runs; processNotice resets it to "Unchecked" each time the notice opens.
    /// </summary>
    public UIStateToggleBtn m_NoticeCheckToggle;
    public GameObject NoticeContent1;
    public GameObject NoticeContent2;
    /// <summary>
    /// Spinner shown during the first second after activation and while a connection is pending;
    /// OffLoadingIndicator and every disconnect event hide it.
    /// </summary>
    public PackedSprite LoadingIndicator;

    // Tutorial
    public string m_strTutorialPrefab;
    /// <summary>
    /// Created by processTutorial and null until then, so both tutorial click handlers rely on
    /// processTutorial having run first.
    /// </summary>
    private GUI_Tutorial_Title m_GUITutorialTitle;

    /// <summary>
    /// Error code of the most recent disconnect event; the already-used-device popup receives it
    /// through UpdateParam. It stays 0 until a disconnect carrying a code arrives.
    /// </summary>
    private int m_nCurrentErrorCode;

    /// <summary>
    /// Guard checked by processConnectToLoginServer; TutorialCheckRoutine clears it on each
    /// activation, so the first connect attempt detours through MarketLogin, which sets it again.
    /// </summary>
    private bool m_isMarketLogin;

    public override int GetGUIType()
    {
        return 1;
    }

    /// <summary>
    /// Only the notice button is bound here; packet and event handlers are added later in
    /// PostActivation.
    /// </summary>
    protected override void PreActivation()
    {
        base.PreActivation();

        // Notice
        m_NoticeOKButton.SetValueChangedDelegate(OnClickedNotice);
    }

    /// <summary>
    /// Removes exactly the three packet handlers and the disconnect event added in PostActivation,
    /// so a deactivated title screen stops reacting to login traffic; keep both lists in step when
    /// adding a handler.
    /// </summary>
    protected override void PreDeactivation()
    {
        base.PreDeactivation();

        Singleton<NetworkHandler>.Instance.Remove_L2C_Handler<L2C_LoginAck>(OnL2C_LoginAck);
		Singleton<NetworkHandler>.Instance.Remove_L2C_Handler<L2C_FindAccountAck>(OnL2C_FindAccountAck);
		Singleton<NetworkHandler>.Instance.Remove_L2C_Handler<L2C_FindPasswordAck>(OnL2C_FindPasswordAck);

		DRATERIA_Event.RemoveEventWithParams("EVENT_NET_SERVER_DISCONNECTED", OnEVENT_NET_SERVER_DISCONNECTED);
    }

    protected override void PostDeactivation()
    {
        base.PostDeactivation();
    }

    /// <summary>
    /// Handlers are registered before the routine starts, so any reply or disconnect produced by
    /// the flow already has a receiver.
    /// </summary>
    protected override void PostActivation()
    {
        base.PostActivation();

        Singleton<NetworkHandler>.Instance.Add_L2C_Handler<L2C_LoginAck>(OnL2C_LoginAck);
        Singleton<NetworkHandler>.Instance.Add_L2C_Handler<L2C_FindAccountAck>(OnL2C_FindAccountAck);
        Singleton<NetworkHandler>.Instance.Add_L2C_Handler<L2C_FindPasswordAck>(OnL2C_FindPasswordAck);

        DRATERIA_Event.AddEventWithParams("EVENT_NET_SERVER_DISCONNECTED", OnEVENT_NET_SERVER_DISCONNECTED); 

        // The notice starts hidden; judgeNotice decides later whether to show it.
        Notice.SetActiveRecursively(false);

        // The spinner covers the one-second delay in TutorialCheckRoutine.
        LoadingIndicator.gameObject.active = true;
        LoadingIndicator.PlayAnim("Active");

        if (GlobalData.Instance.CurrentDisplay == ScreenOrientation.LandscapeLeft)
        {
            m_Pannel.transform.eulerAngles = new Vector3(0, 0, 90);
        }

        // The sign-in chain starts from this coroutine after a delay instead of inside
        // PostActivation.
        StartCoroutine(TutorialCheckRoutine());
    }

    /// <summary>
    /// Opens a real login-server connection, showing the spinner. A few callbacks call it directly;
    /// the rest reach it through processConnectToLoginServer. Which request is sent once connected
    /// is decided in OnServerConnected.
    /// </summary>
    protected void ConnectToLoginServer()
    {
        
        Debug.Log("ConnectToLoginServer()");

		// The cache is refreshed only when the UI camera scale is above 1.0.
		if( EZCamera.CameraScale > 1.0f )
		{
			Debug.Log("FT_Manager.RefreshCache()");
			FT_Manager.RefreshCache();
		}

        OnLoadingIndicator();


		// The callback is assigned before ConnectToServer so it is in place even if the connection
		// completes during that call.
		Singleton<NetworkHandler>.Instance.OnServerConnectedHandler = OnServerConnected;
		Singleton<NetworkHandler>.Instance.ConnectToServer(ServerType.LoginServer);
    }

    /// <summary>
    /// After one second it hides the spinner and clears m_isMarketLogin so this activation takes
    /// the MarketLogin path again, then starts the chain.
    /// </summary>
    IEnumerator TutorialCheckRoutine()
    {
        yield return new WaitForSeconds(1f);
        LoadingIndicator.StopAnim();
        LoadingIndicator.gameObject.active = false;

        m_isMarketLogin = false;
        terminalStart();
    }

    /// <summary>
    /// Unlike OnClickedNotice, this handler turns the notice off when the toggle is "Unchecked". It
    /// then asks for display mode if none was chosen yet, the login method if WasLogin is false, or
    /// else connects.
    /// </summary>
    protected void OnNoticeOK_Clicked()
    {
        if (m_NoticeCheckToggle.StateName == "Unchecked")
            GlobalData.Instance.ShowNotice = false;

        Notice.SetActiveRecursively(false);
         
        if (!GlobalData.Instance.ChangeDisplay)
            GUI_Main.Instance.Popup(PopupControl.Kind.ChangeDisplayMode, Vector3.zero, OnChoiceDisplayFinish);
        else if (!GlobalData.Instance.WasLogin)
            GUI_Main.Instance.Popup(PopupControl.Kind.SelectLoginMethod, OnSelectLoginMethod);
        else
            processConnectToLoginServer();
    }

    /// <summary>
    /// Login-method callback: 0 is guest, 1 opens the account login popup, and any other index
    /// opens the policy page and reopens this popup.
    /// </summary>
    void OnSelectLoginMethod(int btnIndex, PopupControl.Kind kind)
    {
        Debug.Log("OnSelectLoginMethod");

        if(btnIndex == 0)
        {
            GlobalData.Instance.CurrentLoginType = LoginType.GuestLogin;
            GlobalData.Instance.TryFormal = false;

            // The guest path calls ConnectToLoginServer directly and skips the MAC-address,
            // market-login and logout checks in processConnectToLoginServer.
            ConnectToLoginServer();
        }
        else if (btnIndex == 1)
        {
            GUI_Main.Instance.PopupWithData(PopupControl.Kind.Login, OnLogin);
        }
        else
        {
            // A Korean system language picks the kr page; every other language gets en.
            if (Application.systemLanguage == SystemLanguage.Korean)
                Application.OpenURL("http://portal.example/policies/?lang=kr");
            else
                Application.OpenURL("http://portal.example/policies/?lang=en");

            GUI_Main.Instance.Popup(PopupControl.Kind.SelectLoginMethod, OnSelectLoginMethod);
        }
    }

    /// <summary>
    /// data[0] is the validity flag, data[1] the user name and data[2] the password. Login type and
    /// TryFormal are set before the validity check, so they stay FormalLogin even when the popup
    /// reopens for bad input.
    /// </summary>
    void OnLogin(int btnIndex, PopupControl.Kind kind, params object[] data)
    {
        if (btnIndex == 0)
        {
            GlobalData.Instance.TryFormal = true;
            GlobalData.Instance.CurrentLoginType = LoginType.FormalLogin;
            GlobalData.Instance.UserName = data[1].ToString();
            GlobalData.Instance.Password = data[2].ToString();

            // Invalid input reopens the login popup and stacks the mismatch alert on top of it.
            if ((bool)data[0] == false)
            {
                GUI_Main.Instance.PopupWithData(PopupControl.Kind.Login, OnLogin);
                var alert = new AlertData(string.Empty, GlobalData.GetString(StringDataEnum.POPUPTEXT.MISMATCH_LOGIN_INFO), GlobalData.GetString(StringDataEnum.UITEXT.OKTEXT));
                GUI_Main.Instance.Popup(PopupControl.Kind.Alert, Vector3.zero, null, alert);
            }
            else
            {
                processConnectToLoginServer();
            }
        }
        else if (btnIndex == 1)
        {
            GUI_Main.Instance.PopupWithData(PopupControl.Kind.FindPassword, OnFindPassword);
        }
        else
        {
            GUI_Main.Instance.Popup(PopupControl.Kind.SelectLoginMethod, OnSelectLoginMethod);
        }
    }

    /// <summary>
    /// Data overload for the find-password popup: button 0 returns to login, and any other button
    /// checks data[0] and, when it is valid, starts the password lookup.
    /// </summary>
    void OnFindPassword(int btnIndex, PopupControl.Kind kind, params object[] data)
    {
        if (btnIndex == 0)
        {
            GUI_Main.Instance.PopupWithData(PopupControl.Kind.Login, OnLogin);
        }
        else if ((bool)data[0] == false)
        {
            GUI_Main.Instance.PopupWithData(PopupControl.Kind.FindPassword, OnFindPassword);
            AlertData alert = new AlertData(string.Empty, GlobalData.GetString(StringDataEnum.POPUPTEXT.MISMATCH_LOGIN_INFO), GlobalData.GetString(StringDataEnum.UITEXT.OKTEXT));
            GUI_Main.Instance.Popup(PopupControl.Kind.Alert, Vector3.zero, null, alert);
            return;
        }
        else
        {
            // OnServerConnected reads this flag and sends PasswordFind instead of Login.
            Network.Instance.findPassword = true;
            processConnectToLoginServer();

            GlobalData.Instance.data = data;

            // ConnectToLoginServer already shows the spinner, so this matters only when
            // processConnectToLoginServer stops before reaching it, e.g. at the logout or device
            // checks.
            LoadingIndicator.gameObject.active = true;
            LoadingIndicator.PlayAnim("Active");
        }
    }


    /// <summary>
    /// Display-mode result: rotates the panel for LandscapeLeft and sets ChangeDisplay true so
    /// OnNoticeOK_Clicked won't ask again. It then applies Rotation and goes on to the login-method
    /// popup or the connection.
    /// </summary>
    protected virtual void OnChoiceDisplayFinish(int btnIndex, PopupControl.Kind kind)
    {
        if (GlobalData.Instance.CurrentDisplay == ScreenOrientation.LandscapeLeft)        
        {
            m_Pannel.transform.eulerAngles = new Vector3(0, 0, 90);
        }

        GlobalData.Instance.ChangeDisplay = true;

        Rotation(GlobalData.Instance.CurrentDisplay);

        if(!GlobalData.Instance.WasLogin)
            GUI_Main.Instance.Popup(PopupControl.Kind.SelectLoginMethod, OnSelectLoginMethod);
        else
            processConnectToLoginServer();
    }

    /// <summary>
    /// Tutorial button handler: sets ShowTutorial true, closes the overlay and opens the home
    /// screen directly, without going through terminalEnd.
    /// </summary>
    void OnTutorial_Clicked(IUIObject obj)
    {
        GlobalData.Instance.ShowTutorial = true;
        m_GUITutorialTitle.DeActive();
        GUI_Main.Instance.ActiveGUI(GlobalEnum.GUIType.Home, true);
    }


    /// <summary>
    /// Connected callback set in ConnectToLoginServer. For the login server, password lookup wins
    /// over account lookup, which wins over a normal login; e.g. findPassword false and findAccount
    /// true sends FindAccount. A game-server connection does nothing here.
    /// </summary>
    void OnServerConnected(ServerType server)
    {
        Debug.Log("OnServerConnected(BRIVONOR.ServerType server)");

		if (server == BRIVONOR.ServerType.LoginServer)
		{
            if (Network.Instance.findPassword == true)
            {
                Debug.Log("Network.Instance.PasswordFind()");
                Network.Instance.PasswordFind();
            }
            else if (Network.Instance.findAccount == true)
            {
                Debug.Log("Network.Instance.FindAccount()");
                Network.Instance.FindAccount();
            }
            else
            {
                Debug.Log("Network.Instance.Login()");
                Network.Instance.Login();
            }
		}
		else if (server == BRIVONOR.ServerType.GameServer)
		{
		}
    }

    /// <summary>
    /// Empty body; mission info is not handled on this screen.
    /// </summary>
    void OnG2C_MyMissionInfoAck(G2C_RequestMyMissionInfoAck packet)
    {

    }

	/// <summary>
	/// Handles EVENT_NET_SERVER_DISCONNECTED and is also called directly with (null, code,
	/// string.Empty) to simulate a device conflict; param[1] must hold the error code. The spinner
	/// stops first, so it disappears even when the payload is missing.
	/// </summary>
	private void OnEVENT_NET_SERVER_DISCONNECTED(params object[] param)
	{
        LoadingIndicator.StopAnim();
        LoadingIndicator.gameObject.active = false;

        if (param == null)
			return;

		// With fewer than two entries there is no code to read, and nothing beyond hiding the
		// spinner happens.
		if (param.Length < 2)
			return;

		int nErrorCode = (int)param[1];

		Debug.LogError("Error Code - : " + (DisconnectErrorCode)nErrorCode);

        // Stored before dispatch so judgeAlreadyUseDevice, reached from several branches below,
        // can hand it to its popup.
        m_nCurrentErrorCode = nErrorCode;

		// Each listed code opens an alert whose callback routes back into the popup chain; codes
		// not listed leave only the spinner hidden.
		switch((DisconnectErrorCode)nErrorCode)
		{
		case DisconnectErrorCode.ExistCertifyPhoneNeedFormalID:
            OnExistCertifyPhoneNeedFormalID();
			break;

        case DisconnectErrorCode.NotCertifyEmailDiff:
            GUI_Main.Instance.Popup(AlertData.AlertType.NotCertifyEmailDiff, OnExistFormalID);
			break;

        // ExistYourUSN shows the NotCertifyEmailDiff alert and shares OnExistFormalID, which
        // clears all credentials and returns to the login-method popup.
        case DisconnectErrorCode.ExistYourUSN:
            GUI_Main.Instance.Popup(AlertData.AlertType.NotCertifyEmailDiff, OnExistFormalID);
            break;
            
        case DisconnectErrorCode.AlreadyExistsNickname:
            GUI_Main.Instance.Popup(AlertData.AlertType.NICKNAME_VALID_DUPLICATE, OnAlreadyExistAccount);
            break;

        case DisconnectErrorCode.AlreadyExistsEmail:
            GUI_Main.Instance.Popup(AlertData.AlertType.AlreadyExistsEmail, OnAlreadyExistsEmail);
            break;

        case DisconnectErrorCode.NoExistAccount:
            GUI_Main.Instance.Popup(AlertData.AlertType.NoExistAccount, OnNoExistAccount);
            break;

        case DisconnectErrorCode.PasswordNotCertifyID:
            GUI_Main.Instance.Popup(AlertData.AlertType.FIND_PASSWORD_EMAIL_CONFIRM, OnFindPasswordEmailConfirm);
            break;

        case DisconnectErrorCode.AlreadyExistDevice:
            OnAlreadyUseDevice();
            break;
            
        case DisconnectErrorCode.InvalidPassword:
            GUI_Main.Instance.Popup(AlertData.AlertType.MismatchInfo, OnInvalidPassword);
            break;

         case DisconnectErrorCode.GuideFormalLogin:
            GUI_Main.Instance.Popup(AlertData.AlertType.LOGIN_PLZ, OnDeviceUsed);
            break;

        case DisconnectErrorCode.NormalPasswordConfirm:
            LoadingIndicator.gameObject.active = false;
            // Goes to the OnFindPassword handler: button 0 reopens find-password, 1 opens login,
            // and both hide the spinner.
            GUI_Main.Instance.Popup(AlertData.AlertType.FIND_PASSWORD_SUCCESS, OnFindPassword);
            break;

        // The account-lookup success alert reuses the same callback as the password case.
        case DisconnectErrorCode.NormalFindAccountConfirm:
            {
                GUI_Main.Instance.Popup(AlertData.AlertType.FIND_ID, OnFindPassword);
                break;
            }

        case DisconnectErrorCode.NoUsingEmailAddress:
            GUI_Main.Instance.Popup(AlertData.AlertType.EMAIL_NOT_FOUND, OnEmailNotFound);
            break;

        case DisconnectErrorCode.PasswordNoExistEmail:
            GUI_Main.Instance.Popup(AlertData.AlertType.EMAIL_NOT_FOUND, OnFindPassword);
            break;

        case DisconnectErrorCode.CharacterError:
            GUI_Main.Instance.Popup(AlertData.AlertType.NICKNAME_VALID_CHARACTER, OnNicknameValid);
            break;
        case DisconnectErrorCode.LengthError:
            GUI_Main.Instance.Popup(AlertData.AlertType.NICKNAME_VALID_LENGTH, OnNicknameValid);
            break;
        case DisconnectErrorCode.DuplicateID:
            GUI_Main.Instance.Popup(AlertData.AlertType.NICKNAME_VALID_DUPLICATE, OnNicknameValid);
            break;

        case DisconnectErrorCode.NotYetConfirmedAccount:
            GUI_Main.Instance.Popup(AlertData.AlertType.NotYetConfirmedAccount, OnNotYetConfirmedAccount);
            break;
		}
	}

    /// <summary>
    /// Both branches open the already-used-device popup, so the account_flag and MAC checks give
    /// the same result.
    /// </summary>
    void OnExistCertifyPhoneNeedFormalID()
    {
        if (Singleton<NetworkData>.Instance.account_flag == 3 && 
            PBN_System_Helper.Instance.GetMacAddress() != null &&
            PBN_System_Helper.Instance.GetMacAddress() != string.Empty)
        {
            judgeAlreadyUseDevice();
        }
        else
            judgeAlreadyUseDevice();
    }

    /// <summary>
    /// Without a MAC address the device popup opens at once. With one, the ALREADY_USE_DEVICE alert
    /// appears first, and its callback (the overload below) opens the popup.
    /// </summary>
    void OnAlreadyUseDevice()
    {
        if (PBN_System_Helper.Instance.GetMacAddress() == null ||
            PBN_System_Helper.Instance.GetMacAddress() == string.Empty)
            judgeAlreadyUseDevice();
        else
            GUI_Main.Instance.Popup(AlertData.AlertType.ALREADY_USE_DEVICE, OnAlreadyUseDevice);
    }

	/// <summary>
	/// Alert callback that opens the device popup whatever button was pressed.
	/// </summary>
	void OnAlreadyUseDevice(int btnIndex, PopupControl.Kind type)
    {
        judgeAlreadyUseDevice();
    }

    void OnDeviceUsed(int btnIndex, PopupControl.Kind type)
    {
        judgeSelectLogin();
    }

    /// <summary>
    /// After a nickname error it returns to device login when the login type is AlreadyUseDevice,
    /// otherwise to the normal login popup.
    /// </summary>
    void OnNicknameValid(int btnIndex, PopupControl.Kind type)
    {
        if(GlobalData.Instance.CurrentLoginType == LoginType.AlreadyUseDevice)
            judgeLoginForAlreadyUseDevice();
        else
            judgeLogin();
    }

    /// <summary>
    /// Sends the player to the ID/password recovery popup.
    /// </summary>
    void OnNoExistAccount(int btnIndex, PopupControl.Kind type)
    {
        judgeFindUserImpormation();
    }

    /// <summary>
    /// Falls back to a guest login: clears TryFormal and reconnects through
    /// processConnectToLoginServer.
    /// </summary>
    void OnNotCertifyEmail(int btnIndex, PopupControl.Kind type)
    {
        GlobalData.Instance.CurrentLoginType = LoginType.GuestLogin;
        GlobalData.Instance.TryFormal = false;

        processConnectToLoginServer();
    }

    /// <summary>
    /// Only the email is cleared; the entered user name and password stay in GlobalData for the
    /// sign-up that follows.
    /// </summary>
    void OnAlreadyExistsEmail(int btnIndex, PopupControl.Kind type)
    {
        GlobalData.Instance.Email = string.Empty;
        judgeEmailVerify();
    }

    /// <summary>
    /// Clears the user name; judgeSignUp then clears user name, password and email again when it
    /// opens.
    /// </summary>
    void OnAlreadyExistAccount(int btnIndex, PopupControl.Kind type)
    {
        GlobalData.Instance.UserName = string.Empty;
        judgeSignUp();
    }

    /// <summary>
    /// Clears the password but keeps the user name, then reopens the login popup.
    /// </summary>
    void OnInvalidPassword(int btnIndex, PopupControl.Kind type)
    {
        GlobalData.Instance.Password = string.Empty;
        judgeLogin();
    }

    /// <summary>
    /// Clears all three credentials and returns to the login-method popup. OnNotCertifyEmailDiff
    /// does the same, and OnExistYourUSN also marks the login type AlreadyUseDevice.
    /// </summary>
    void OnExistFormalID(int btnIndex, PopupControl.Kind type)
    {
        GlobalData.Instance.UserName = string.Empty;
        GlobalData.Instance.Password = string.Empty;
        GlobalData.Instance.Email = string.Empty;
        judgeSelectLogin();
    }


    void OnNotCertifyEmailDiff(int btnIndex, PopupControl.Kind type)
    {
        GlobalData.Instance.UserName = string.Empty;
        GlobalData.Instance.Password = string.Empty;
        GlobalData.Instance.Email = string.Empty;
        judgeSelectLogin();
    }

    void OnExistYourUSN(int btnIndex, PopupControl.Kind type)
    {
        GlobalData.Instance.UserName = string.Empty;
        GlobalData.Instance.Password = string.Empty;
        GlobalData.Instance.Email = string.Empty;
        GlobalData.Instance.CurrentLoginType = LoginType.AlreadyUseDevice;
        judgeSelectLogin();
    }

    /// <summary>
    /// Overload without data, used by the success and not-found alerts: 0 opens find-password, 1
    /// opens login, and other indices only hide the spinner.
    /// </summary>
    void OnFindPassword(int btnIndex, PopupControl.Kind type)
    {
        OffLoadingIndicator();

        if (btnIndex == 0)
            judgeFindPassword();
        else if(btnIndex == 1)
            judgeLogin();
    }

    /// <summary>
    /// Returns to device login only when the type is AlreadyUseDevice and account_flag is not 3;
    /// e.g. AlreadyUseDevice with flag 3 goes to the normal login popup.
    /// </summary>
    void OnFindAccount(int btnIndex, PopupControl.Kind kind)
    {
        Debug.Log("OnFindAccount()");

        OffLoadingIndicator();

        if (GlobalData.Instance.CurrentLoginType == LoginType.AlreadyUseDevice && Singleton<NetworkData>.Instance.account_flag != 3)
            judgeLoginForAlreadyUseDevice();
        else
            judgeLogin();
    }

    /// <summary>
    /// Button 0 opens the join page and reopens this same alert, so the player stays on it; button
    /// 1 goes to find-ID.
    /// </summary>
    void OnEmailNotFound(int btnIndex, PopupControl.Kind type)
    {
        OffLoadingIndicator();

        if (btnIndex == 0)
        {
            UnityEngine.Application.OpenURL(_O2JamU_Application.Instance.m_JOIN_URL);
            GUI_Main.Instance.Popup(AlertData.AlertType.EMAIL_NOT_FOUND, OnEmailNotFound);
        }
        else if (btnIndex == 1)
        {
            judgeFindID();
        }
    }

    /// <summary>
    /// Sends the player to the recovery popup after the unconfirmed-account alert.
    /// </summary>
    void OnNotYetConfirmedAccount(int btnIndex, PopupControl.Kind type)
    {
        judgeFindUserImpormation();
    }

    void OnFindPasswordEmailConfirm(int btnIndex, PopupControl.Kind type)
    {
        judgeFindUserImpormation();
    }

    /// <summary>
    /// The ack's contents are not read; the client disconnects from the login server, passing 404
    /// and an empty string.
    /// </summary>
    void OnL2C_FindAccountAck(L2C_FindAccountAck packet)
    {
        Network.Instance.get_LoginServer.Disconnect(404, string.Empty);
    }

    void OnL2C_FindPasswordAck(L2C_FindPasswordAck packet)
    {
    }

    /// <summary>
    /// Handles an accepted login. It records server time and notices and resets the music-list
    /// request types. It then picks the next step from NetworkData's account_flag;
    /// packet.account_flag is only logged.
    /// </summary>
    void OnL2C_LoginAck(L2C_LoginAck packet)
    {
		Debug.Log("packet.account_flag : " + packet.account_flag);
		Debug.Log("packet.bCreateNew : " + packet.bCreateNew);
		Debug.Log("packet.server_time : " + packet.server_time);
		Debug.Log("packet.port : " + packet.port);
		Debug.Log("packet.coin : " + packet.coin);
		Debug.Log("packet.connectionKey : " + packet.connectionKey);
		Debug.Log("packet.nickname : " + packet.nickname);

		GlobalData.Instance.WasChangeUserName = packet.bCreateNew;
        GlobalData.Instance.m_bChristmas = packet.isNotRecieve;

        // Local clock minus server clock: if the local clock reads 12:00:05 when the server
        // stamped 12:00:00, the difference is +5 seconds.
        Singleton<NetworkData>.Instance.TimeDifference = DateTime.Now - packet.server_time;

        // Notices are written to file right after being added.
        NoticeData.Instance.Add(packet.notifycation);
        NoticeData.Instance.SaveFile();
        GlobalData.Instance.notifycation = packet.notifycation;
        GlobalData.Instance.RefreshFilter();

        GlobalData.Instance.g_eRequestMusiclistType = GlobalEnum.REQUEST_MUSICLIST_TYPE.BASIC;
        GlobalData.Instance.g_eRequestMusiclistBasicType = MUSIC_LIST_TYPE.ALL;

        TimeData.Instance.Init(packet.server_time);

		// WasLogin is taken from bCreateNew, so it is true only when this reply reports a new
		// account.
		GlobalData.Instance.WasLogin = packet.bCreateNew;

		// A new account clears the stored user name, password and email.
		if (packet.bCreateNew)
		{
            GlobalData.Instance.UserName = string.Empty;
            GlobalData.Instance.Password = string.Empty;
            GlobalData.Instance.Email = string.Empty;
		}

        OffLoadingIndicator();

		// Accepted when the account is new or account_flag is 9 (guest) or 3 or 2 (formal). Flag 0
		// is accepted as guest only with a non-empty user_email. E.g. an existing account with
		// flag 0 and an empty email, or any other flag, goes to the device-conflict path.
		if (packet.bCreateNew || Singleton<NetworkData>.Instance.account_flag == 9 || Singleton<NetworkData>.Instance.account_flag == 3 || Singleton<NetworkData>.Instance.account_flag == 2)
		{
            if (Singleton<NetworkData>.Instance.account_flag == 9)
                GlobalData.Instance.CurrentLoginType = LoginType.GuestLogin;

            if (Singleton<NetworkData>.Instance.account_flag == 3 || Singleton<NetworkData>.Instance.account_flag == 2)
                GlobalData.Instance.CurrentLoginType = LoginType.FormalLogin;

            judgeTutorial();
        }
		else if ((Singleton<NetworkData>.Instance.account_flag == 0) && (!string.IsNullOrEmpty(packet.user_email)))
		{
			GlobalData.Instance.CurrentLoginType = LoginType.GuestLogin;
			judgeTutorial();
		}
        else
        {
            // Simulated disconnect with AlreadyExistDevice, the same path
            // processConnectToLoginServer uses.
            OnEVENT_NET_SERVER_DISCONNECTED(null, DisconnectErrorCode.AlreadyExistDevice, string.Empty);
        }


        // Runs on every branch, after the next screen or popup has already been opened.
        GlobalData.Instance.CheckedChipAsFromLadderLevel();
    }

    /// <summary>
    /// Starts a coroutine that only waits one second.
    /// </summary>
    void OnSuccessMainPopupOk(int btnIndex, PopupControl.Kind type)
    {
            StartCoroutine(ActiveHomeProcess());
    }

    IEnumerator ActiveHomeProcess()
    {
        yield return new WaitForSeconds(1f);
    }

    #region Terminal

    /// <summary>
    /// Entry of the chain, called from TutorialCheckRoutine.
    /// </summary>
    private void terminalStart()
    {
        Debug.Log("terminalStart()");
        judgeNotice();
    }

    private void judgeNotice()
    {
        Debug.Log("judgeNotice()");
       
        // When ShowNotice is true the notice is shown and its button continues the chain;
        // otherwise it goes straight to display mode.
        if (GlobalData.Instance.ShowNotice)
		{
			processNotice();
		}
        else
        {
            judgeDisplayMode();
        }
    }

    /// <summary>
    /// Opens the agreement popup, shows and animates the notice, and resets the toggle to
    /// "Unchecked" so OnClickedNotice keeps the notice enabled unless the player checks it.
    /// </summary>
    private void processNotice()
    {
        Debug.Log("processNotice()");

        SOLVETRA_LBSHelper.Instance.ShowAgreementPopup();

        Notice.gameObject.SetActiveRecursively(true);
        EZAnimate pEAni = Notice.GetComponent<EZAnimate>();
        pEAni.PlayAnim(0);
        m_NoticeCheckToggle.SetToggleState("Unchecked");
    }

    /// <summary>
    /// Bound to the notice OK button. "Checked" turns the notice off for later runs; either way the
    /// notice closes and the chain continues.
    /// </summary>
    protected void OnClickedNotice(IUIObject _Obj)
    {
        Debug.Log("OnClickedNotice()");
        
        if (m_NoticeCheckToggle.StateName == "Checked")
            GlobalData.Instance.ShowNotice = false;

        Notice.SetActiveRecursively(false);

        judgeDisplayMode();
    }

    /// <summary>
    /// Goes straight to connecting; no display-mode popup is opened from here.
    /// </summary>
    private void judgeDisplayMode()
    {
        Debug.Log("judgeDisplayMode()");

            processConnectToLoginServer();
    }

    /// <summary>
    /// Opens the display-mode popup, answered by OnClickedDisplayMode.
    /// </summary>
    private void processDisplayMode()
    {
        Debug.Log("processDisplayMode()");

        GUI_Main.Instance.Popup(PopupControl.Kind.ChangeDisplayMode, OnClickedDisplayMode);
    }

    /// <summary>
    /// Same rotation steps as OnChoiceDisplayFinish, but sets ChangeDisplay false and always
    /// continues to processConnectToLoginServer.
    /// </summary>
    private void OnClickedDisplayMode(int btnIndex, PopupControl.Kind kind)
    {
        Debug.Log("OnClickedDisplayMode()");

        if (GlobalData.Instance.CurrentDisplay == ScreenOrientation.LandscapeLeft)
        {
            m_Pannel.transform.eulerAngles = new Vector3(0, 0, 90);
        }

        GlobalData.Instance.ChangeDisplay = false;
        Rotation(GlobalData.Instance.CurrentDisplay);
        processConnectToLoginServer();
    }

    /// <summary>
    /// The flag is set before calling processConnectToLoginServer so the nested call passes its
    /// guard instead of coming back here.
    /// </summary>
    private void MarketLogin()
    {
        m_isMarketLogin = true;
        processConnectToLoginServer();

        if (m_isMarketLogin)
            return;

        PBN_System.delegateMarketLogon = new PBN_System.MarketLogon(MarketLogon);
        PBN_System_Helper.Instance.MarketLogin();
    }

    /// <summary>
    /// Market logon callback: stores the received string in ThreeSixZero_Code, marks market login
    /// done and connects.
    /// </summary>
    private void MarketLogon(string _data)
    {
        m_isMarketLogin = true;

        GlobalData.Instance.ThreeSixZero_Code = _data;


        processConnectToLoginServer();
    }

    /// <summary>
    /// Gate before every connection. The first call per activation detours through MarketLogin.
    /// Without a MAC address, any login type other than AlreadyUseDevice or FormalLogin becomes
    /// AlreadyUseDevice and goes to the device popup through a simulated disconnect. E.g. a guest
    /// with an empty MAC lands on that popup, and a later call with the new type passes. After a
    /// logout a popup is shown instead; otherwise the connection starts.
    /// </summary>
    private void processConnectToLoginServer()
    {
        if (!m_isMarketLogin)
        {
            MarketLogin();
            return;
        }

        Debug.Log("processConnectToLoginServer()");

        if (PBN_System_Helper.Instance.GetMacAddress() == null || PBN_System_Helper.Instance.GetMacAddress() == string.Empty)
        {
            if (GlobalData.Instance.CurrentLoginType != LoginType.AlreadyUseDevice && GlobalData.Instance.CurrentLoginType != LoginType.FormalLogin)
            {
                GlobalData.Instance.CurrentLoginType = LoginType.AlreadyUseDevice;
                Debug.LogError("*** GlobalData.Instance.CurrentLoginType : " + GlobalData.Instance.CurrentLoginType);

                Debug.Log("Pass OnServerDisconnected Message");
                OnEVENT_NET_SERVER_DISCONNECTED(null, DisconnectErrorCode.AlreadyExistDevice, string.Empty);
                return;
            }
        }

        if (GlobalData.Instance.bIsLogOut)
        {
            // Cleared before branching so the next attempt connects normally.
            GlobalData.Instance.bIsLogOut = false;

            if(GlobalData.Instance.CurrentLoginType == LoginType.FormalLogin)
                judgeLogin();
            else
                judgeSelectLogin();
        }
        else
            ConnectToLoginServer();
    }

    /// <summary>
    /// Unlike OnSelectLoginMethod, this popup's guest branch clears the credentials and goes
    /// through processConnectToLoginServer.
    /// </summary>
    private void judgeSelectLogin()
    {
        Debug.Log("judgeSelectLogin()");
        GUI_Main.Instance.Popup(PopupControl.Kind.SelectLoginMethod, OnClickedSelectLogin);
    }

    private void OnClickedSelectLogin(int btnIndex, PopupControl.Kind kind)
    {
        Debug.Log("OnSelectLoginMethod()");
        
        if (btnIndex == 0)
        {
            GlobalData.Instance.CurrentLoginType = LoginType.GuestLogin;
            GlobalData.Instance.TryFormal = false;
            GlobalData.Instance.UserName = string.Empty;
            GlobalData.Instance.Password = string.Empty;
            processConnectToLoginServer();
        }
        else if (btnIndex == 1)
        {
            judgeLogin();
        }
        else
        {
            processPolicy();
        }
    }

    /// <summary>
    /// Opens the policy page by system language, then reopens the login-method popup.
    /// </summary>
    private void processPolicy()
    {
        Debug.Log("processPolicy()");

        if (Application.systemLanguage == SystemLanguage.Korean)
            Application.OpenURL("http://portal.example/policies/?lang=kr");
        else
            Application.OpenURL("http://portal.example/policies/?lang=en");

        judgeSelectLogin();
    }

    private void judgeLogin()
    {
        Debug.Log("judgeLogin()");
        GUI_Main.Instance.PopupWithData(PopupControl.Kind.Login, OnClickedLogin);
    }

    /// <summary>
    /// Button 0 submits, 1 opens recovery, 2 opens sign-up, and any other returns to the login
    /// method. Name and password are stored even when invalid, but FormalLogin and TryFormal are
    /// set only after the check passes.
    /// </summary>
    private void OnClickedLogin(int btnIndex, PopupControl.Kind kind, params object[] data)
    {
        Debug.Log("OnClickedLogin()");
        
        if (btnIndex == 0)
        {
            GlobalData.Instance.UserName = data[1].ToString();
            GlobalData.Instance.Password = data[2].ToString();

            if ((bool)data[0] == false)
            {
                GUI_Main.Instance.PopupWithData(PopupControl.Kind.Login, OnClickedLogin);
                var alert = new AlertData(string.Empty, GlobalData.GetString(StringDataEnum.POPUPTEXT.MISMATCH_LOGIN_INFO), GlobalData.GetString(StringDataEnum.UITEXT.OKTEXT));
                GUI_Main.Instance.Popup(PopupControl.Kind.Alert, Vector3.zero, null, alert);
            }
            else
            {
                GlobalData.Instance.TryFormal = true;
                GlobalData.Instance.CurrentLoginType = LoginType.FormalLogin;
                processConnectToLoginServer();
            }
        }
        else if (btnIndex == 1)
        {
            judgeFindUserImpormation();
        }
        else if(btnIndex == 2)
        {
            judgeSignUp();
        }
        else
        {
            judgeSelectLogin();
        }
    }

    /// <summary>
    /// Clears the credentials every time the sign-up popup opens, including when returning from
    /// email verification.
    /// </summary>
    private void judgeSignUp()
    {
        Debug.Log("judgeSignUp()");

        GlobalData.Instance.UserName = string.Empty;
        GlobalData.Instance.Password = string.Empty;
        GlobalData.Instance.Email = string.Empty;
        GUI_Main.Instance.PopupWithData(PopupControl.Kind.SignUp, OnClickedSignUp);
    }

    /// <summary>
    /// Button 0 goes back to login; any other button stores data[1] and data[2], even when invalid,
    /// and continues to email verification once data[0] is true.
    /// </summary>
    private void OnClickedSignUp(int btnIndex, PopupControl.Kind kind, params object[] data)
    {
        Debug.Log("OnClickedSignUp()");
        
        if (btnIndex == 0)
        {
            judgeLogin();
        }
        else
        {
            GlobalData.Instance.UserName = data[1].ToString();
            GlobalData.Instance.Password = data[2].ToString();

            if ((bool)data[0] == false)
            {
                GUI_Main.Instance.PopupWithData(PopupControl.Kind.SignUp, OnClickedSignUp);
                var alert = new AlertData(string.Empty, GlobalData.GetString(StringDataEnum.POPUPTEXT.MISMATCH_LOGIN_INFO), GlobalData.GetString(StringDataEnum.UITEXT.OKTEXT));
                GUI_Main.Instance.Popup(PopupControl.Kind.Alert, Vector3.zero, null, alert);
            }
            else
            {
                judgeEmailVerify();
            }
        }
    }

    private void judgeEmailVerify()
    {
        Debug.Log("judgeEmailVerify()");

        GUI_Main.Instance.PopupWithData(PopupControl.Kind.EmailVerify, OnClickedEmailVerify);
    }

    /// <summary>
    /// Last sign-up step: a valid email switches the login type to SignUp with TryFormal false and
    /// connects, with the sign-up name and password still held in GlobalData.
    /// </summary>
    private void OnClickedEmailVerify(int btnIndex, PopupControl.Kind kind, params object[] data)
    {
        Debug.Log("OnClickedEmailVerify()");
        
        if (btnIndex == 0)
        {
            judgeSignUp();
        }
        else
        {
            GlobalData.Instance.Email = data[1].ToString();

            if ((bool)data[0] == false)
            {
                GUI_Main.Instance.PopupWithData(PopupControl.Kind.EmailVerify, OnClickedEmailVerify);
                var alert = new AlertData(string.Empty, GlobalData.GetString(StringDataEnum.POPUPTEXT.MISMATCH_LOGIN_INFO), GlobalData.GetString(StringDataEnum.UITEXT.OKTEXT));
                GUI_Main.Instance.Popup(PopupControl.Kind.Alert, Vector3.zero, null, alert);
            }
            else
            {
                GlobalData.Instance.CurrentLoginType = LoginType.SignUp;
                GlobalData.Instance.TryFormal = false;
                processConnectToLoginServer();
            }
        }
    }

    private void judgeFindUserImpormation()
    {
        Debug.Log("judgeFindUserImpormation()");

        GUI_Main.Instance.Popup(PopupControl.Kind.FindUserImpormation, OnClickedFindUserImpormation);
    }

    /// <summary>
    /// 0 opens find-ID and 1 opens find-password; any other index goes back.
    /// </summary>
    private void OnClickedFindUserImpormation(int _btnIndex, PopupControl.Kind _Kind)
    {
        Debug.Log("OnClickedFindUserImpormation()");
        
        if (_btnIndex == 0)
        {
            judgeFindID();
        }
        else if (_btnIndex == 1)
        {
            judgeFindPassword();
        }
        else
        {
            // Back leads to device login when the type is AlreadyUseDevice or no MAC address is
            // available, otherwise to the normal login popup.
            if (GlobalData.Instance.CurrentLoginType == LoginType.AlreadyUseDevice || 
                PBN_System_Helper.Instance.GetMacAddress() == null ||
                PBN_System_Helper.Instance.GetMacAddress() == string.Empty)
            {
                judgeLoginForAlreadyUseDevice();
            }
            else
            {
                judgeLogin();
            }
            
        }
    }

    private void judgeFindID()
    {
        Debug.Log("judgeFindID()");
        
        GUI_Main.Instance.PopupWithData(PopupControl.Kind.FindID, OnClickedFindID);
    }

    /// <summary>
    /// Only button 0 submits, and its alert uses the mail-mismatch text; data[1] is cast to string
    /// rather than converted with ToString.
    /// </summary>
    private void OnClickedFindID(int btnIndex, PopupControl.Kind kind, params object[] data)
    {
        Debug.Log("OnClickedFindID()");
        
        if (btnIndex == 0)
        {
            if ((bool)data[0] == false)
            {
                GUI_Main.Instance.PopupWithData(PopupControl.Kind.FindID, OnClickedFindID);
                var alert = new AlertData(string.Empty, GlobalData.GetString(StringDataEnum.POPUPTEXT.MISMATCH_MAIL_INFO), GlobalData.GetString(StringDataEnum.UITEXT.OKTEXT));
                GUI_Main.Instance.Popup(PopupControl.Kind.Alert, Vector3.zero, null, alert);
            }
            else
            {
                GlobalData.Instance.Email = (string)data[1];
                // OnServerConnected reads findAccount; nothing in this class clears it.
                Network.Instance.findAccount = true;
                processConnectToLoginServer();
            }
        }
        else
        {
            judgeFindUserImpormation();
        }
    }

    private void judgeFindPassword()
    {
        Debug.Log("judgeFindPassword()");

        GUI_Main.Instance.PopupWithData(PopupControl.Kind.FindPassword, OnClickedFindPassword);
    }

    /// <summary>
    /// Button 0 goes back; otherwise valid input sets findPassword and stores the whole data array
    /// in GlobalData before the connection starts.
    /// </summary>
    private void OnClickedFindPassword(int btnIndex, PopupControl.Kind kind, params object[] data)
    {
        Debug.Log("OnClickedFindPassword()");
        
        if (btnIndex == 0)
        {
            judgeFindUserImpormation();
        }
        else
        {
            if ((bool)data[0] == false)
            {
                GUI_Main.Instance.PopupWithData(PopupControl.Kind.FindPassword, OnClickedFindPassword);
                var alert = new AlertData(string.Empty, GlobalData.GetString(StringDataEnum.POPUPTEXT.MISMATCH_LOGIN_INFO), GlobalData.GetString(StringDataEnum.UITEXT.OKTEXT));
                GUI_Main.Instance.Popup(PopupControl.Kind.Alert, Vector3.zero, null, alert);
                return;
            }
            else
            {
                Network.Instance.findPassword = true;
                GlobalData.Instance.data = data;
                processConnectToLoginServer();
            }
        }
    }

    /// <summary>
    /// The type is set before the popup so later checks (the MAC gate, OnNicknameValid,
    /// OnFindAccount, the recovery back button) follow the device path.
    /// </summary>
    private void judgeAlreadyUseDevice()
    {
        Debug.Log("judgeAlreadyUseDevice()");

        GlobalData.Instance.CurrentLoginType = LoginType.AlreadyUseDevice;
        var pPopup = GUI_Main.Instance.Popup(PopupControl.Kind.AlreadyUseDevice, OnClickedAlreadyUseDevice);
        pPopup.UpdateParam(m_nCurrentErrorCode);
    }

	/// <summary>
	/// Button 0 opens the join page and reopens this popup with the same code. Any other button
	/// goes to the login method when account_flag is 0, otherwise to device login.
	/// </summary>
	private void OnClickedAlreadyUseDevice(int btnIndex, PopupControl.Kind kind)
    {
		Debug.Log("OnClickedAlreadyUseDevice()");

        if (btnIndex == 0)
        {
            UnityEngine.Application.OpenURL(_O2JamU_Application.Instance.m_JOIN_URL);

            var pPopup = GUI_Main.Instance.Popup(PopupControl.Kind.AlreadyUseDevice, OnClickedAlreadyUseDevice);
            pPopup.UpdateParam(m_nCurrentErrorCode);
        }
        else 
        {
            if (Singleton<NetworkData>.Instance.account_flag == 0)
            {
                judgeSelectLogin();
            }
            else
            {
                judgeLoginForAlreadyUseDevice();
            }
        }
    }

    private void judgeLoginForAlreadyUseDevice()
    {
        Debug.Log("judgeLoginForAlreadyUseDevice()");
        
        GUI_Main.Instance.PopupWithData(PopupControl.Kind.LoginForAlreadyUseDevice, OnClickedLoginForAlreadyUseDevice);
    }

    /// <summary>
    /// 0 opens recovery, 1 submits and any other returns to the device popup. A valid submit calls
    /// ConnectToLoginServer directly, skipping the checks in processConnectToLoginServer.
    /// </summary>
    private void OnClickedLoginForAlreadyUseDevice(int btnIndex, PopupControl.Kind kind, params object[] data)
    {
        Debug.Log("OnClickedLoginForAlreadyUseDevice()");

        if (btnIndex == 0)
        {
            judgeFindUserImpormation();
        }
        else if (btnIndex == 1)
        {
            GlobalData.Instance.UserName = data[1].ToString();
            GlobalData.Instance.Password = data[2].ToString();

            if ((bool)data[0] == false)
            {
                GUI_Main.Instance.PopupWithData(PopupControl.Kind.LoginForAlreadyUseDevice, OnClickedLoginForAlreadyUseDevice);
                var alert = new AlertData(string.Empty, GlobalData.GetString(StringDataEnum.POPUPTEXT.MISMATCH_LOGIN_INFO), GlobalData.GetString(StringDataEnum.UITEXT.OKTEXT));
                GUI_Main.Instance.Popup(PopupControl.Kind.Alert, Vector3.zero, null, alert);
            }
            else
            {
                GlobalData.Instance.TryFormal = true;
                GlobalData.Instance.CurrentLoginType = LoginType.FormalLogin;
                ConnectToLoginServer();
            }
        }
        else
        {
            judgeAlreadyUseDevice();
        }

    }

    /// <summary>
    /// ShowTutorial decides between the tutorial overlay and going straight home.
    /// </summary>
    private void judgeTutorial()
    {
        Debug.Log("judgeTutorial()");

        if (GlobalData.Instance.ShowTutorial)
            processTutorial();
        else
            terminalEnd();
    }

    /// <summary>
    /// Loads the prefab named by m_strTutorialPrefab as a child of this screen at its local origin,
    /// rescales it and re-sorts the cameras, then activates it with OnTutorialClicked.
    /// </summary>
    private void processTutorial()
    {
        Debug.Log("processTutorial()");

        var pObj = GUI_Base.PrefabLoad(m_strTutorialPrefab);
        var pGO = (GameObject)Instantiate(pObj);

        pGO.transform.parent = gameObject.transform;
        pGO.transform.localPosition = Vector3.zero;
        EZCamera.Rescale(pGO);

        EZCamera.Sort();

        m_GUITutorialTitle = pGO.GetComponent<GUI_Tutorial_Title>();
        m_GUITutorialTitle.Active(OnTutorialClicked);
    }

    /// <summary>
    /// Clears ShowTutorial so the tutorial is skipped on later logins, closes the overlay and opens
    /// home.
    /// </summary>
    private void OnTutorialClicked(IUIObject obj)
    {
        Debug.Log("OnTutorialClicked()");

        GlobalData.Instance.ShowTutorial = false;
        m_GUITutorialTitle.DeActive();
        terminalEnd();
    }

    /// <summary>
    /// Final step of the chain: activates the home GUI.
    /// </summary>
    private void terminalEnd()
    {
        Debug.Log("terminalEnd()");
        GUI_Main.Instance.ActiveGUI(GlobalEnum.GUIType.Home, true);
    }


    /// <summary>
    /// Spinner helpers used by the connection start and by the alert callbacks that end a wait.
    /// </summary>
    void OnLoadingIndicator()
    {
        LoadingIndicator.gameObject.active = true;
        LoadingIndicator.PlayAnim("Active");
    }

    void OffLoadingIndicator()
    {
        LoadingIndicator.StopAnim();
        LoadingIndicator.gameObject.active = false;
    }

    #endregion
}
