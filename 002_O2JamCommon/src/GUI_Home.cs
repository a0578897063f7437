/*
 * Runs the home screen: it trims buttons at wake, asks the server for game settings, mission info
 * and promotions each time the screen activates, and handles the replies with handlers registered
 * on enable and removed on disable. Activation runs in two phases: PreActivation sends the
 * requests, disables the home buttons and may open the image notice; PostActivation shows the
 * mission refresh, level-up reward and ladder popups and re-enables the buttons. The ad pop icon
 * is shown or closed at several points, but only when NetworkData.ADPopcorn is set. Home button
 * presses route to other screens, the notice, the custom center or the update page.
 */
using UnityEngine;
using System;
using BRIVONOR;

public class GUI_Home : GUIBehaviour
{

	private Vector2 adPopcornPosition = new Vector2(100, 100);
	
    protected override void DoAwake()
    {
        base.DoAwake();
		
		// With the custom center in use, the spare "empty6_button_2" slot is dropped only in
		// LandscapeLeft; without it, the custom center button is dropped instead. Each loop
		// removes only the first object whose name matches.
		if(_O2JamU_Application.Instance.m_useCustomCenter)
		{
			if(GlobalData.Instance.CurrentDisplay == ScreenOrientation.LandscapeLeft)
	        {
				for(int i = 0; i < m_GUIObjects.Length; ++i)
				{
					if(m_GUIObjects[i].GameObj.name.Equals("empty6_button_2"))
					{
						RemoveObject(i);
						break;
					}
				}
	        }
		}
		else
		{
			for(int i = 0; i < m_GUIObjects.Length; ++i)
			{
				if(m_GUIObjects[i].GameObj.name.Equals("customCenter_button"))
				{
					RemoveObject(i);
					break;
				}
			}
		}
    }

	public string m_buttonFlipSound;
	
	public MissionPreview m_MissionPreview;
	public Popup_Alert_Mission m_RefreshMission;
	public PromotionBannerList m_PromotionBannerList;
	public PromotionBanner m_PromotionBanner;
	
	public override int GetGUIType()
	{
		return (int)GlobalEnum.GUIType.Home;
	}

    protected override void DoOnEnable()
    {
		NetworkHandler.Instance.Add_G2C_Handler<G2C_RequestPromotionAck>(OnG2C_RequestPromotionAck);
		NetworkHandler.Instance.Add_G2C_Handler<G2C_GameConfigSettings>(OnG2C_GameConfigSettings);
		NetworkHandler.Instance.Add_G2C_Handler<G2C_RequestMyMissionInfoAck>(OnG2C_MyMissionInfoAck);
		
    }

	/// <summary>
	/// This handler removes itself on its first packet, so only one mission reply is handled per
	/// registration. It clears the reset flag along with the update flag, so PostActivation will
	/// not show the same refresh popup a second time.
	/// </summary>
	void OnG2C_MyMissionInfoAck(G2C_RequestMyMissionInfoAck packet)
	{
		NetworkHandler.Instance.Remove_G2C_Handler<G2C_RequestMyMissionInfoAck>(OnG2C_MyMissionInfoAck);
		GlobalData.Mission.UpdateWithMyMissionAck(packet);
		m_MissionPreview.UpdateMission();		

		if(GlobalData.Mission.needMissionUpdateAction)
		{
			GlobalData.Mission.needMissionUpdateAction = false;
			GlobalData.Mission.needMissionResetAction = false;
			// Closing the popup refreshes the preview again and unhooks the OK callback.
			m_RefreshMission.m_okHandle = OnCloseRefreshMission;
			m_RefreshMission.Show();
			Debug.Log("m_RefreshMission.Show()");
		}
	}
	void OnCloseRefreshMission()
	{
		m_RefreshMission.m_okHandle = null;		
		m_MissionPreview.UpdateMission();
	}

	void OnG2C_GameConfigSettings(G2C_GameConfigSettings packet)
	{ 
		NetworkData.Instance.ownCountry = packet.ownCountry;
        NetworkData.Instance.isOnLBS = packet.isOnLBS;
        // The life gauge is on only if the server allows it and the user has reached the visible
        // level of the "LiteShield" shop item. For example, with the flag true, user level 10 and
        // visiable_level 5 it is on; at level 3 it is off.
        NetworkData.Instance.isUseLifeGauge = packet.isUseLifeGauge && (NetworkData.Instance.UserLevel >= NetworkData.Instance.ShopGameMoneyDataList.Find(i => i.product_name.Equals("LiteShield")).visiable_level);
        NetworkData.Instance.isWebPurchase = packet.isWebPurchase;
		NetworkData.Instance.alert_cycle_time = packet.review_interval;
		GlobalData.Instance.ReviewReward = packet.review_reward;
		NetworkData.Instance.ADFresca = packet.isAddFresca;
		NetworkData.Instance.ADPopcorn = packet.isAddPopcorn;
		NetworkData.Instance.ADInmobi = packet.isInMobiUse;

		Debug.Log("**************** OnG2C_GameConfigSettings");
		// The ad system is initialised only after the three ad flags above are stored, so it reads
		// this packet's values.
		AD.GetInstance().Init();
	}

	void OnEditUserName(int btnIndex, PopupControl.Kind kind, params object[] data)
	{
		GUI_Main.Instance.BlockInput(true, true, true);
	}

    protected override void DoOnDisable()
    {
		NetworkHandler.Instance.Remove_G2C_Handler<G2C_RequestPromotionAck>(OnG2C_RequestPromotionAck);
		NetworkHandler.Instance.Remove_G2C_Handler<G2C_GameConfigSettings>(OnG2C_GameConfigSettings);
		NetworkHandler.Instance.Remove_G2C_Handler<G2C_RequestMyMissionInfoAck>(OnG2C_MyMissionInfoAck);

		// Dropping the callback keeps mission changes from sending requests while the screen is
		// disabled.
		GlobalData.Mission.OnMissionDataChanged = null;

		if (NetworkData.Instance.ADPopcorn) {
			PBN_AD_Helper.Instance.CloseAD (PBN_AD_Helper.eType.POP_ICON);
		}
    }

    protected override void PreActivation()
    {
		Debug.Log("PreActivation()");

		// The replies arrive later through the handlers added in DoOnEnable.
		C2G_GameConfigSettings packet = new C2G_GameConfigSettings();
		Network.Instance.SendPacket(packet);
		
		C2G_RequestMyMissionInfo packet2 = new C2G_RequestMyMissionInfo();
		Network.Instance.SendPacket(packet2);

		Network.Instance.SendPacket(new C2G_RequestPromotion());
		
		if (NetworkData.Instance.account_flag == (int)AS.ACCOUNT_FLAG.ACCOUNT_FLAG_NEW)
		{		
			NetworkData.Instance.account_flag = (int)AS.ACCOUNT_FLAG.ACCOUNT_FLAG_ADULT;
		}

      	GUI_Main.Instance.m_BackgroundScript.UpdateState();

		// Only one of the two main-content material sets is kept: the Christmas set when the
		// Christmas flag is on, otherwise the regular one.
		if (GlobalData.Instance.m_bChristmas)
			O2Singleton<MaterialManager>.Ptr.UnLoad(GlobalEnum.SubMaterialType.MainContents, true);		
		else
			O2Singleton<MaterialManager>.Ptr.UnLoad(GlobalEnum.SubMaterialType.Christmas_MainContents, true);
		
		
		// The buttons stay disabled while the notice is open; OnCloseImageNotice enables them
		// again.
		this.ButtonsEnable(false, true);

		// NoticeDate is checked against the day of the month only. A stored 14 therefore counts as
		// today on the 14th of any month. The notice is skipped while WasLogin is true.
		if ((GlobalData.Instance.ShowHomeNotice || GlobalData.Instance.NoticeDate != DateTime.Today.Day) && !(GlobalData.Instance.WasLogin == true))
		{
			Debug.Log("GlobalData.Instance.ShowHomeNotice " + GlobalData.Instance.ShowHomeNotice );
			Debug.Log("GlobalData.Instance.NoticeDate " + GlobalData.Instance.NoticeDate );
			GUI_Main.Instance.m_homeNotice.m_onCloseBtnDown = OnCloseImageNotice;

			// With no notification data nothing opens and the buttons are enabled here.
			// PostActivation also enables them when ad icons are on.
			if(GlobalData.Instance.notifycation != null)
			{
				GUI_Main.Instance.m_homeNotice.Initialize(GlobalData.Instance.notifycation);
				GUI_Main.Instance.m_homeNotice.Active();
			}
			else
			{
				this.ButtonsEnable(true, true);
			}
		}
		else
		{
			this.ButtonsEnable(true, true);
		}	

		if (GlobalData.Instance.ShowReview == GlobalEnum.ReviewType.ProvidedPoint)
		{
			// 포인트 지급 말풍선이 없어 alert창 띄움
			
			AlertData alertdata = new AlertData( string.Empty, string.Format( GlobalData.GetString( StringDataEnum.AlertMsg.PROVIDED_POINT ), GlobalData.Instance.ReviewReward ), GlobalData.GetString( StringDataEnum.UITEXT.OK ) );
			GUI_Main.Instance.Popup( PopupControl.Kind.Alert, Vector3.zero, null, alertdata );
			// Setting the type to End makes this alert show only once.
			GlobalData.Instance.ShowReview = GlobalEnum.ReviewType.End;
		}
        base.PreActivation();
    }
	
	/// <summary>
	/// Runs when the image notice closes. It unhooks itself, shows the pop icon if ads allow it,
	/// shows any pending notice alert and enables all home buttons.
	/// </summary>
	void OnCloseImageNotice()
	{

		Debug.Log("********************** OnClosedBanner");
		GUI_Main.Instance.m_homeNotice.m_onCloseBtnDown = null;

		if (NetworkData.Instance.ADPopcorn) {
			PBN_AD_Helper.Instance.ShowPopiconAtHome();
		}

		ShowNoticePopup();
		this.ButtonsEnable(true, true);
	}
	
	/// <summary>
	/// GetNotice fills id and returns false when nothing is pending. Otherwise the id is shown as
	/// Text1 of an alert built with the AlreadyExistsEmail type.
	/// </summary>
	void ShowNoticePopup() 
	{
		string id = string.Empty;

		if( !NoticeData.Instance.GetNotice( ref id ))
			return;

		AlertData data = new AlertData(AlertData.AlertType.AlreadyExistsEmail);
		data.Text1 = id;
		GUI_Main.Instance.Popup( PopupControl.Kind.Alert, Vector3.zero, null, data);		
	}

	/// <summary>
	/// Drops the login server connection and returns to the title screen.
	/// </summary>
	void OnSessionExpired()
	{
		Network.Instance.DisconnectTo(BRIVONOR.ServerType.LoginServer);
		GUI_Main.Instance.ActiveGUI(GlobalEnum.GUIType.Title, false);
	}

	protected override void PostActivation()
	{
		Debug.Log("PostActivation()");
        base.PostActivation();

		if (NetworkData.Instance.ADPopcorn) {
			Debug.Log("********************** ShowPopiconWithScreenPosition");
			PBN_AD_Helper.Instance.ShowPopiconAtHome();
		}

		m_MissionPreview.UpdateMission();
		// The reset popup is shown here only if OnG2C_MyMissionInfoAck has not already cleared the
		// flag.
		if(GlobalData.Mission.needMissionResetAction)
		{
			GlobalData.Mission.needMissionResetAction = false;			
			m_RefreshMission.m_okHandle = OnCloseRefreshMission;
			m_RefreshMission.Show();
			Debug.Log("m_RefreshMission.Show();");			
		}
		
		GlobalData.Mission.OnMissionDataChanged = OnMissionDataChanged;
		// This repeats the notice test from PreActivation without the WasLogin part. While a
		// notice is pending, reward popups wait, and the buttons are enabled and the pop icon
		// closed only when ads are on.
		if (GlobalData.Instance.ShowHomeNotice || GlobalData.Instance.NoticeDate != DateTime.Today.Day)
		{			
			if (NetworkData.Instance.ADPopcorn) {
				this.ButtonsEnable(true, true);
				PBN_AD_Helper.Instance.CloseAD (PBN_AD_Helper.eType.POP_ICON);
			}
		}
		else
		{
			if(!CheckReward() ){
				CheckLader();
			}
			this.ButtonsEnable(true, true);
		}	
	}

	/// <summary>
	/// Shows a popup for the first entry of levelUpRewardInfo and returns true, or returns false
	/// when the list is empty. The NoItem kind is used when both reward types are NONE, and
	/// now_level is cast to the class type. The entry is not removed here.
	/// </summary>
	bool CheckReward(){
		if( NetworkData.Instance.levelUpRewardInfo.Count < 1 )
			return false;

		ClassUpInfo info = new ClassUpInfo();
		LevelUpReward reward = NetworkData.Instance.levelUpRewardInfo[0];
		info.classType = (GlobalEnum.CLASS_TYPE)reward.now_level;
		info.reward = reward;

		info.msg = string.Format(GlobalData.GetString(StringDataEnum.UITEXT.LELVEL_UP_LADER), info.classType.ToString());
		PopupBackground p;
		if(reward.reward1_Type == eLevelRewardType.NONE && reward.reward2_Type == eLevelRewardType.NONE)
		{
			p = GUI_Main.Instance.Popup( PopupControl.Kind.ClassUp_Reward_NoItem, Vector3.zero, OnClickRewardPopup );
		}
		else
		{
			p = GUI_Main.Instance.Popup( PopupControl.Kind.ClassUp_Reward, Vector3.zero, OnClickRewardPopup );
		}
		p.EnableBackgroundTranslate();
		p.UpdateParam(info);

		return true;
	}

	/// <summary>
	/// Each reward popup's button calls CheckReward again, so reward popups follow one another. The
	/// ladder popup appears only once CheckReward shows nothing.
	/// </summary>
	void OnClickRewardPopup(int btnIndex, PopupControl.Kind popupKind){
		if(!CheckReward() ){
			CheckLader();
		}
	}

	/// <summary>
	/// Clearing UserLadderLevelUp after showing the popup makes the ladder message appear once per
	/// level-up.
	/// </summary>
	bool CheckLader(){
		if( NetworkData.Instance.UserLadderLevelUp == true )
		{
			ClassUpInfo info = new ClassUpInfo();
			info.classType = (GlobalEnum.CLASS_TYPE)NetworkData.Instance.UserLevel;
			info.msg = string.Format(GlobalData.GetString(StringDataEnum.UITEXT.LELVEL_UP_LADER), info.classType.ToString());
			
			PopupBackground p = GUI_Main.Instance.Popup( PopupControl.Kind.ClassUp_Alert_Lader, Vector3.zero );			
			p.EnableBackgroundTranslate();
			p.UpdateParam(info);
			NetworkData.Instance.UserLadderLevelUp = false;
			return true;
		}

		return false;
	}

	protected override void PreDeactivation()
	{
		if (NetworkData.Instance.ADPopcorn) {
			PBN_AD_Helper.Instance.CloseAD (PBN_AD_Helper.eType.POP_ICON);
		}

		GlobalData.Mission.OnMissionDataChanged = null;
		if (m_PromotionBannerList != null) m_PromotionBannerList.Close();
    	PB_Audio.PlaySound(m_buttonFlipSound);
        base.PreDeactivation();
    }

    /// <summary>
    /// Child buttons are found even when inactive. With all false, the button for the currently
    /// selected home menu is left unchanged. Every other button gets the new state and has its
    /// select handler bound again.
    /// </summary>
    protected void ButtonsEnable(bool bEnable, bool all)
    {
        var buttons = this.gameObject.GetComponentsInChildren<HomeButton>(true);

        foreach (var button in buttons)
        {
            if (!all && button.m_Menu == GlobalData.Instance.g_SelectedHome)
                continue;

            button.SetEnable(bEnable);
            button.OnHomeSelect = this.OnHomeButtonSelect;
        }
    }

    /// <summary>
    /// Promotion opens MainContents on the mission tab of MyInfo. The default case stores the menu,
    /// picks the Account tab for MyInfo, switches to MainContents and disables the buttons.
    /// </summary>
    protected virtual void OnHomeButtonSelect(GlobalEnum.HomeSub menu)
    {
		Debug.Log("menu - : " + menu);

		switch( menu )
		{
			case GlobalEnum.HomeSub.Promotion:
			{
				GlobalData.Instance.g_SelectedHome = GlobalEnum.HomeSub.MyInfo;
				GlobalData.Instance.g_SelectedMyInfo = GlobalEnum.MainMenus.MYINFO_Mission;

				GUI_Main.Instance.ActiveGUI(GlobalEnum.GUIType.MainContents, false);
				break;
			}
			case GlobalEnum.HomeSub.Notice:
			{
				if(GlobalData.Instance.notifycation != null)
				{
					GUI_Main.Instance.m_homeNotice.Initialize(GlobalData.Instance.notifycation);
					GUI_Main.Instance.m_homeNotice.m_onCloseBtnDown = OnCloseImageNotice;
					GUI_Main.Instance.m_homeNotice.Active();
				}

				if (NetworkData.Instance.ADPopcorn) {
					PBN_AD_Helper.Instance.CloseAD (PBN_AD_Helper.eType.POP_ICON);
				}

				// Disabling and then enabling every button leaves them all enabled and with their
				// handlers bound again.
				this.ButtonsEnable(false, true);
				this.ButtonsEnable(true, true);
				break;
			}
			case GlobalEnum.HomeSub.CustomCenter :
				PBN_System_Helper.Instance.OnCustomCenter();
				break;

			case GlobalEnum.HomeSub.UpdateIssue :
				// The update entry does nothing unless the application enables it. Japanese and
				// "other languages" open different pages, and both Chinese variants go through the
				// China mobile helper instead.
				if(_O2JamU_Application.Instance.m_updateIssueEnable == false)
					break;
				
				if (FT_Manager.Language == LocalizeType.Japanese)
				{
					Application.OpenURL("http://game-updates.example/update/?lang=kr");					
				}
				else if (FT_Manager.Language == LocalizeType.Simplified_Chinese || FT_Manager.Language == LocalizeType.Traditional_Chinese)
				{
					SOLVETRA_ChinaMobil_Helper.Instance.moreGame();
				}
				else
				{
					Application.OpenURL("http://game-updates.example/update/?lang=en");
				}
				break;

			default :
			{
				Debug.Log("GUI_Main.Instance.ActiveGUI(GlobalEnum.GUIType.MainContents, false);");

				PBN_AD_Helper.Instance.CloseAD (PBN_AD_Helper.eType.POP_ICON);

				GlobalData.Instance.g_SelectedHome = menu;
				if(GlobalData.Instance.g_SelectedHome == GlobalEnum.HomeSub.MyInfo)
				{
					GlobalData.Instance.g_SelectedMyInfo = GlobalEnum.MainMenus.MYINFO_Account;
				}
				GUI_Main.Instance.ActiveGUI(GlobalEnum.GUIType.MainContents, false);
				this.ButtonsEnable(false, true);
			}
			break;
		}
    }

	/// <summary>
	/// Opens the user name edit popup. Its callback, OnEditUserName, blocks input through GUI_Main.
	/// </summary>
	void OnValidNicknameAlertPopup(int btnIndex, PopupControl.Kind popupKind)
	{
		GUI_Main.Instance.PopupWithData( PopupControl.Kind.EditUserName, OnEditUserName);
	}

    void OnG2C_RequestPromotionAck(G2C_RequestPromotionAck packet)
    {
		Debug.Log("********************** OnG2C_RequestPromotionAck");
		// The home's banner list shows the promotions in turn; a tap on it opens the promotion
		// banner at the one showing, from the list's place.
		if (m_PromotionBannerList == null || m_PromotionBanner == null || packet.promotion_list == null || packet.promotion_list.Count == 0)
			return;
		// The banner and the banner list both receive the same promotion list.
		m_PromotionBanner.Initialize(packet.promotion_list);
		m_PromotionBannerList.AddBanner(packet.promotion_list);
		m_PromotionBannerList.Init();
		UIButton bannerButton = m_PromotionBannerList.GetComponent<UIButton>();
		if (bannerButton != null)
			bannerButton.SetValueChangedDelegate(OnPromotionBannerClicked);
    }

	/// <summary>
	/// Opens the full promotion banner at the list's current index, placed at the list's local
	/// position.
	/// </summary>
	void OnPromotionBannerClicked(IUIObject obj)
	{
		m_PromotionBanner.Active(m_PromotionBannerList.CurrentIndex, m_PromotionBannerList.transform.localPosition);
	}

	void OnMissionDataChanged()
	{
		Debug.Log("OnMissionDataChanged");
		// The flag is set before the request goes out, so the ack handler shows the refresh popup
		// when the reply arrives.
		GlobalData.Mission.needMissionUpdateAction = true;
		Debug.LogWarning("GlobalData.Mission.needMissionUpdateAction = true;");
		
		// The ack handler removed itself after its first packet; it is added again for this reply.
		NetworkHandler.Instance.Add_G2C_Handler<G2C_RequestMyMissionInfoAck>(OnG2C_MyMissionInfoAck);
		C2G_RequestMyMissionInfo packet = new C2G_RequestMyMissionInfo();
		Network.Instance.SendPacket(packet);
	}
}
