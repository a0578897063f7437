/*
 * Builds the account profile panel, which shows game version, nickname, email, class and point/gem
 * totals, and a button whose label and action depend on NetworkData.account_flag. Init picks the
 * texts and binds the buttons, UpdateData switches between the email fields and the upgrade button
 * and then calls UpdateClassInfo, and RefreshText re-reads the shown values. For flag 9 the
 * upgrade runs through chained popups: SignUp, then EmailVerify, then SignUp_Check, which sends
 * C2G_RequestAccountRegist with input blocked. The ack handler is registered only while the panel
 * is enabled. It picks an alert from the return code and releases input, and on success it logs
 * out and goes to the title screen.
 */
using BRIVONOR;
using UnityEngine;

public class MyAccountProfile : ContentsPanelBase
{
	public FT_Text m_txtGameVersion;
	public FT_Text m_NicknameText;
	public FT_Text m_EmailText;
	public FT_Text m_Gameversion;
	public SimpleSprite m_ClassIcon;
	public GameObject m_ClassNameFiled;
	public FT_Text m_ClassText;

	public FT_Text m_formalUserDescription;
	public UIButton m_Logout;
	public UIButton m_ChangeFormalUser;
	public FT_Text m_textUserStateChange;
	public CashPanel m_PointGemPanel;
	public GameObject m_objEmailField;
	public GameObject m_objEmailLabel;
	private string m_UserEmail = string.Empty;


	protected override void DoOnEnable()
	{
		base.DoOnEnable();

		// Paired with the removal in DoOnDisable, so the registration ack reaches this panel only
		// while it is enabled and the handler is added once per enable.
		Singleton<NetworkHandler>.Instance.Add_G2C_Handler<G2C_RequestAccountRegistAck>(OnRequestAccountRegistAck);
	}

	protected override void DoOnDisable()
	{
		base.DoOnDisable();

		Singleton<NetworkHandler>.Instance.Remove_G2C_Handler<G2C_RequestAccountRegistAck>(OnRequestAccountRegistAck);
	}
	
	public void Init()
	{
		// mDefPosition is inherited from ContentsPanelBase; it is set to wherever the panel sits
		// when Init runs.
		mDefPosition = transform.position;

		// 유저 상태별 text
		if( Singleton<NetworkData>.Instance.account_flag == 9 )
		{
			m_formalUserDescription.SetText( GlobalData.GetString(StringDataEnum.UITEXT.FORMAL_USER_REWARD) );
			m_textUserStateChange.SetText( GlobalData.GetString(StringDataEnum.UITEXT.CHANGE_FORMAL_USER) );
		}
		else if( Singleton<NetworkData>.Instance.account_flag == 0 )
		{
			m_formalUserDescription.SetText( GlobalData.GetString(StringDataEnum.Account.MY_INFO_TIP_EMAIL) );
			m_textUserStateChange.SetText( GlobalData.GetString(StringDataEnum.UITEXT.EMAIL_CONFIRM) );
		}
		else
		{
			// For every flag other than 9 and 0, only the button label changes and
			// m_formalUserDescription keeps whatever text it already had.
			m_textUserStateChange.SetText( GlobalData.GetString(StringDataEnum.UITEXT.VERIFY) );
		}

		// The two buttons get their handlers here, so both depend on Init having run.
		m_Logout.SetValueChangedDelegate(OnTouchedLogout);
		m_ChangeFormalUser.SetValueChangedDelegate(OnTouchedChangeFormalUser);
	}
	
	public void UpdateData()
	{
		m_PointGemPanel.Active();

		m_txtGameVersion.SetText( Network.GAME_VERSION );

		// Flags 2 and 3 show the email field and label and hide the upgrade button; every other
		// flag does the reverse.
		if( Singleton<NetworkData>.Instance.account_flag == 2 ||
			Singleton<NetworkData>.Instance.account_flag == 3 )
		{
			m_formalUserDescription.SetText( string.Empty );
			m_ChangeFormalUser.gameObject.SetActiveRecursively(false);

			m_objEmailField.SetActiveRecursively(true);
			m_objEmailLabel.SetActiveRecursively(true);
		}
		else
		{
			// Only re-enables the description object; its text comes from Init.
			m_formalUserDescription.active = true;
			m_ChangeFormalUser.gameObject.SetActiveRecursively(true);

			m_objEmailField.SetActiveRecursively(false);
			m_objEmailLabel.SetActiveRecursively(false);
		}

		// Runs last because for flag 3 it repeats the hiding and showing above and adds the class
		// icon; for any other flag it hides the class widgets.
		UpdateClassInfo();
	}
	
	public void RefreshText()
	{
		m_PointGemPanel.RefreshText();

		// Reads the current NetworkData values each call, so it reflects any change since the
		// panel was filled.
		m_EmailText.SetText( Singleton<NetworkData>.Instance.eMail );

		m_NicknameText.SetText(Singleton<NetworkData>.Instance.UserNickname);
		m_ClassText.SetText( Singleton<NetworkData>.Instance.UserLevelName );
	}
	
	protected override void OnActiveAnimEnd(EZAnimation anim)
	{
		base.OnActiveAnimEnd(anim);

		// Email and nickname are refreshed once the show animation ends.
		m_EmailText.SetText(Singleton<NetworkData>.Instance.eMail);
		
		m_NicknameText.SetText(Singleton<NetworkData>.Instance.UserNickname);
	}
	
	protected override void OnDeactiveAnimEnd(EZAnimation anim)
	{
		base.OnDeactiveAnimEnd(anim);
		
		// Hides the cash panel when the hide animation finishes; Deactive does the same without
		// waiting for an animation.
		m_PointGemPanel.DeActive();
	}

	public void Deactive()
	{
		m_PointGemPanel.DeActive();
	}

	private void OnTouchedLogout(IUIObject _Obj)
	{
		//Force logout and go to Login

		GlobalData.Instance.WasLogin = false;
		// Clears the stored credentials, marks a logout, sets the login type to None, drops the
		// game server connection and returns to the title screen.
		GlobalData.Instance.TryFormal = false;
		GlobalData.Instance.UserName = string.Empty;
		GlobalData.Instance.Password = string.Empty;

		GlobalData.Instance.bIsLogOut = true;

		GlobalData.Instance.CurrentLoginType = GlobalEnum.LoginType.None;

		Singleton<Network>.Instance.DisconnectTo(BRIVONOR.ServerType.GameServer);

		GUI_Main.Instance.ActiveGUI(GlobalEnum.GUIType.Title, false);
	}

	private void OnTouchedChangeFormalUser(IUIObject _Obj)
	{
		// Only flags 9 and 0 open a popup; for any other flag a tap does nothing.
		if( Singleton<NetworkData>.Instance.account_flag == 9 )
		{
			// 회원가입
			GUI_Main.Instance.PopupWithData( PopupControl.Kind.SignUp, OnSignUp );
		}
		else if( Singleton<NetworkData>.Instance.account_flag == 0 )
		{
			// 이메일 인증
			GUI_Main.Instance.PopupWithData( PopupControl.Kind.EmailVerify, OnEmailVerify );
		}
	}

	private void OnSignUp( int btnIndex, PopupControl.Kind type, params object[] data )
	{
		// Button index 0 closes the popup. Any other index is a submit, where data[0] is a success
		// bool, data[1] the name and data[2] the password.
		if( 0 == btnIndex )
		{
			// 닫기

		}
		else
		{
			// Both values are stored before data[0] is checked, so a rejected entry still
			// overwrites UserName and Password.
			GlobalData.Instance.UserName = data[1].ToString();
			GlobalData.Instance.Password = data[2].ToString();


			if( false == (bool)data[0] )
			{
				// On failure the sign-up popup is reopened and the mismatch alert is raised after
				// it.
				GUI_Main.Instance.PopupWithData( PopupControl.Kind.SignUp, OnSignUp );

				AlertData _data = new AlertData( string.Empty, GlobalData.GetString( StringDataEnum.POPUPTEXT.MISMATCH_LOGIN_INFO ),
												 GlobalData.GetString( StringDataEnum.UITEXT.OKTEXT ) );
				GUI_Main.Instance.Popup( PopupControl.Kind.Alert, Vector3.zero, null, _data );
			}
			else
			{
				// A valid sign-up moves on to email verification with OnEmailVerify as the
				// callback.
				GUI_Main.Instance.PopupWithData( PopupControl.Kind.EmailVerify, OnEmailVerify );
			}
		}
	}

	private void OnEmailVerify( int btnIndex, PopupControl.Kind type, params object[] data )
	{
		if( 0 == btnIndex )
		{
			// 닫기

			return;
		}

		// data[0] is the success flag and data[1] the email. After a success, only flag 9 goes on
		// to the check popup; with flag 0 nothing further happens here.
		if( (bool)data[0] )
		{
			if( Singleton<NetworkData>.Instance.account_flag == 9 )
			{
				// GlobalData.Email is the value OnClickedSignUpCheck later puts in the
				// registration packet.
				m_UserEmail = data[1].ToString();
				GlobalData.Instance.Email = data[1].ToString();

				GUI_Main.Instance.PopupWithData( PopupControl.Kind.SignUp_Check, OnClickedSignUpCheck );
			}
		}
		else
		{
			// A failed verification reopens the same popup and then shows the mail mismatch alert.
			GUI_Main.Instance.PopupWithData( PopupControl.Kind.EmailVerify, OnEmailVerify );

			AlertData _data = new AlertData( string.Empty, GlobalData.GetString( StringDataEnum.POPUPTEXT.MISMATCH_MAIL_INFO ),
											 GlobalData.GetString( StringDataEnum.UITEXT.OKTEXT ) );
			GUI_Main.Instance.Popup( PopupControl.Kind.Alert, Vector3.zero, null, _data );
		}
	}
	
	private void UpdateClassInfo()
	{
		// The class icon and name are shown only for flag 3.
		if(Singleton<NetworkData>.Instance.account_flag != 3)
		{
			m_ClassIcon.gameObject.SetActiveRecursively(false);
			m_ClassNameFiled.gameObject.SetActiveRecursively(false);
			
			return;
		}
		
		// Repeats what UpdateData does for flag 3, so the controls end up the same when this
		// method runs.
		m_ChangeFormalUser.gameObject.SetActiveRecursively(false);
		
		m_objEmailField.SetActiveRecursively(true);
		m_objEmailLabel.SetActiveRecursively(true);
		
		GUI_Base.LevelLoad(Singleton<NetworkData>.Instance.UserLevel, m_ClassIcon);
		m_ClassText.SetText( Singleton<NetworkData>.Instance.UserLevelName );
	}

	// 회원가입
	private void OnRequestAccountRegistAck( G2C_RequestAccountRegistAck _Packet )
	{
		// Maps the server return code to an alert. A code not listed shows nothing, but the input
		// block set before sending is still released after the switch.
		switch( _Packet.return_code )
		{
			case 0:
				GUI_Main.Instance.Popup( AlertData.AlertType.SIGNUP_COMPLETE, OnClickedSignUpComplete );
				break;

			case 203:
				GUI_Main.Instance.Popup( AlertData.AlertType.NICKNAME_VALID_LENGTH );
				break;

			case 204:
				GUI_Main.Instance.Popup( AlertData.AlertType.NICKNAME_VALID_CHARACTER );
				break;

			case 304:
				GUI_Main.Instance.Popup( AlertData.AlertType.AlreadyExistsEmail );
				break;

			// 정회원 전환에서
			case 50104:
				// 50104 shows the same alert as 304, and 50105 and 50109 share the
				// duplicate-nickname alert.
				GUI_Main.Instance.Popup( AlertData.AlertType.AlreadyExistsEmail );
				break;
			case 50105:
			case 50109:
				GUI_Main.Instance.Popup( AlertData.AlertType.NICKNAME_VALID_DUPLICATE );
				break;	
		}

		// block 처리 끝
		GUI_Main.Instance.BlockInput( false, false, true );
	}

	/// <summary>
	/// Runs from the alert for return code 0; it takes no data array, unlike the popup callbacks.
	/// </summary>
	private void OnClickedSignUpComplete( int btnIndex, PopupControl.Kind type )
	{
		Debug.Log( "OnClickedSignUpComplete" );
		// 가회원 로그아웃
		GlobalData.Instance.WasLogin = false;
		// Unlike OnTouchedLogout, UserName is kept and the login type becomes FormalLogin instead
		// of None.
		GlobalData.Instance.TryFormal = false;
		GlobalData.Instance.Password = string.Empty;

		GlobalData.Instance.bIsLogOut = true;

		GlobalData.Instance.CurrentLoginType = GlobalEnum.LoginType.FormalLogin;

		Singleton<Network>.Instance.DisconnectTo(BRIVONOR.ServerType.GameServer);

		// 타이틀 화면으로
		GUI_Main.Instance.ActiveGUI(GlobalEnum.GUIType.Title, false);
	}

	private void OnClickedSignUpCheck( int btnIndex, PopupControl.Kind type, params object[] data )
	{
		// Index 0 goes back to the sign-up popup to edit the password, and index 1 confirms. Any
		// other index does nothing.
		if( 0 == btnIndex )
		{
			// 비밀번호 수정
			GUI_Main.Instance.PopupWithData( PopupControl.Kind.SignUp, OnSignUp );
		}
		else if( 1 == btnIndex )
		{
			// Confirming requires data[0] to equal "Checked"; otherwise an alert is shown and no
			// packet is sent.
			if( (string)data[0] != "Checked" )
			{
				Debug.Log( "GUI_Main.Instance.Popup( AlertData.AlertType.SIGNUP_CHECK, OnClickedSignUpCheck );");
				GUI_Main.Instance.Popup( AlertData.AlertType.SIGNUP_CHECK, OnClickedSignUpCheckAlert );

				return;
			}

			// block 처리 시작
			GUI_Main.Instance.BlockInput( true, true, true );

			// 회원가입
			C2G_RequestAccountRegist _Packet = new C2G_RequestAccountRegist();
			// Input is blocked just before this packet is built and stays blocked until
			// OnRequestAccountRegistAck releases it. Email, name and password come from GlobalData
			// as set by OnEmailVerify and OnSignUp.
			_Packet.user_email = GlobalData.Instance.Email;
			_Packet.user_id = GlobalData.Instance.UserName;
			_Packet.user_pw = GlobalData.Instance.Password;

			Singleton<Network>.Instance.SendPacket( _Packet );
		}
	}

	private void OnClickedSignUpCheckAlert( int btnIndex, PopupControl.Kind type )
	{
		// Reopens the check popup after the alert, whichever alert button was pressed.
		GUI_Main.Instance.PopupWithData( PopupControl.Kind.SignUp_Check, OnClickedSignUpCheck );
	}


	/// <summary>
	/// Calls the base ScreenInOut first, then shows the version label and sets its text, whether
	/// the panel moves in or out.
	/// </summary>
	public void ScreenInOut(bool screenIn,bool bLeft, delegateAnimationEnd animEndHandler)
	{
		base.ScreenInOut(screenIn, bLeft, animEndHandler);
		
		m_Gameversion.gameObject.SetActiveRecursively(true);
		m_Gameversion.SetText(Network.GAME_VERSION.ToString());
	}
}
