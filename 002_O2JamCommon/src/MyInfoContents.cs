using UnityEngine;

/// <summary>
/// @class MyInfoContents
/// @brief MyInfo ¸Ŕ °ü·Ă ĆÇłÚ.
/// @date 2012/12/20
/// @sa ContentsPanelBase.cs
/// @sa MyAccountContents.cs
/// @sa MyInventory.cs
/// @sa WeeklyRecipe.cs
/// @sa MyMission.cs
/// @bug ľřŔ˝.
/// @warning ľřŔ˝.
/// </summary>
public class MyInfoContents : MenuContentsBase {
	#region public membervariables
	
	public MyInventory m_Inventory;/// @brief ŔŻŔúŔÇ Ŕé°í Ĺ×˝şĆ®.
	public MyAccountContents m_Account;/// @brief Á»´ő ŔÚĽĽÇŃ ŔŻŔú Á¤ş¸.
	public WeeklyRecipe m_WeeklyRecipe;/// @brief żŔ˝şżÂ ·Ł±Ţ Á¤ş¸.
	public MyMission m_Mission;/// @brief żŔ˝şżÂ ¸đµĺ.
	
	#endregion

	#region private membervariable
	
	/// @brief ŔŻŔú °ü·Ă ŔÎşĄĹä¸® Á¤ş¸.
	private L_user_item[] m_userItemData;

	/// <summary>
	/// @brief Ĺ° °ü·Ă
	/// @warning ÇŽˇ..ŔĚ°Ĺ ł»°ˇ ´Ă¸Ł´Â°Ĺ ľĆ´Ô.....................ľ÷µĄŔĚĹÍ şŻĽö ÇĘżËÇŇ µí..
	/// </summary>
	private readonly GlobalEnum.MainMenus[] MAIN_MENU_MYINFO= new GlobalEnum.MainMenus[]{
		GlobalEnum.MainMenus.MYINFO_Account,		
		GlobalEnum.MainMenus.MYINFO_Inventory,		
		GlobalEnum.MainMenus.MYINFO_Mission
	};

	/// <summary>
	/// @brief SNS °ü·Ă Ĺ° update.
	/// @warning ÇłłŞżˇ Ľ­şę¸Ţ´şľî°ˇ ´Č...
	/// </summary>
	private GlobalEnum.SubMenus[] SUB_MENU_MYINFO = new GlobalEnum.SubMenus[]{
		GlobalEnum.SubMenus.MYINFO_MyInfo,
		GlobalEnum.SubMenus.MYINFO_STATE
	};
	
	/// <summary>
	/// @brief ŔÎşĄĹä¸® Ĺ° °ü·Ă.
	/// </summary>
	private readonly GlobalEnum.SubMenus[] SUB_MENU_INVENTORY= new GlobalEnum.SubMenus[]{
		GlobalEnum.SubMenus.INVENTORY_Music,	
		GlobalEnum.SubMenus.INVENTORY_Ticket
	};
	
	/// <summary>
	/// @brief Ĺ° °ü·Ă
	/// @warning ł»°ˇ ŔŰľ÷ŔĚ ľřľîĽ­ łŞÁßżˇ ¸đµÎ ŔÓ˝Ă·Î ¸¸µë.
	/// </summary>
	private readonly GlobalEnum.SubMenus[] SUB_MENU_MISSION= new GlobalEnum.SubMenus[]{
	};

	/// <summary>
	/// @brief Ĺ° °ü·Ă
	/// @warning ł»°ˇ ŔŰľ÷ŔĚ ľřľîĽ­ łŞÁßżˇ ¸đµÎ ŔÓ˝Ă·Î ¸¸µë.
	/// </summary>
	private readonly GlobalEnum.SubMenus[] SUB_MENU_WEEKLYRECIPE= new GlobalEnum.SubMenus[]{
	};

	#endregion
	
	
	#region private function
	
	/// <summary>
	/// @brief ľđľîşÎ ÇÔĽö.
	/// </summary>
	void Awake()
	{
		// When no social network is enabled the sub menu is rebuilt here, in Awake, so
		// ContentsInit later activates this array rather than the field initializer's.
		if(_O2JamU_Application.Instance.m_useSNSFacebook!=true &&
		   _O2JamU_Application.Instance.m_useSNSTwitter!=true &&
		   _O2JamU_Application.Instance.m_useSNSWeibo!=true)
		{
			SUB_MENU_MYINFO = new GlobalEnum.SubMenus[]{ //<<<  ŔĚŔÜÇ Ĺ° ±ÇÇŃŔ¸·Î şŻ°ćµĘ !
				GlobalEnum.SubMenus.MYINFO_MyInfo,
				GlobalEnum.SubMenus.MYINFO_STATE
			};
		}
	}	
	#endregion  
	
	#region protected function
	
	/// <summary>
	/// @brief MyInfo Č°ľşČ­ ż©şÎ Č®ŔÎ ČÄ ł»şÎ Č°ľşČ­ÇĎ´ÂÁö ĆÇ´Ü. .
	/// </summary>
	protected override void DoOnEnable()
	{
		base.DoOnEnable();		
		// Handlers are registered on enable and removed on disable, so packets arriving while the
		// panel is hidden never reach it.
		BRIVONOR.Singleton<NetworkHandler>.Instance.Add_G2C_Handler<G2C_GetRefreshedMyInfoAck>(new NetworkHandler.delegateOnReceivedPacket<G2C_GetRefreshedMyInfoAck>(OnG2C_GetRefreshedMyInfoAck));
		BRIVONOR.Singleton<NetworkHandler>.Instance.Add_G2C_Handler<G2C_PurchaseInventoryAck>(new NetworkHandler.delegateOnReceivedPacket<G2C_PurchaseInventoryAck>(OnG2C_PurchaseInventoryAck));
	}
	protected override void DoOnDisable()
	{
		base.DoOnDisable();
		// Removal builds a new delegate over the same method; this relies on delegate equality by
		// target and method, not on reference identity.
		BRIVONOR.Singleton<NetworkHandler>.Instance.Remove_G2C_Handler<G2C_GetRefreshedMyInfoAck>(new NetworkHandler.delegateOnReceivedPacket<G2C_GetRefreshedMyInfoAck>(OnG2C_GetRefreshedMyInfoAck));
		BRIVONOR.Singleton<NetworkHandler>.Instance.Remove_G2C_Handler<G2C_PurchaseInventoryAck>(new NetworkHandler.delegateOnReceivedPacket<G2C_PurchaseInventoryAck>(OnG2C_PurchaseInventoryAck));
	}

	/// <summary>
	/// @brief MyInfo ĽÂĆĂ.
	/// </summary>
	protected override void ContentsInit()
	{		
		// Menus are activated before the child panels initialize, so the sub menu set matches the
		// main menu set from the first frame.
		mMainMenuInstance.ActiveMainMenu(this, MAIN_MENU_MYINFO);	
		mSubMenuInstance.ActiveSubMenu(this, SUB_MENU_MYINFO);

		mSubMenuInstance.BackButtonState(false);
		m_Account.Init();		
		m_Inventory.Init();
		m_WeeklyRecipe.Init();	
	}
	
	/// <summary>
	/// @brief MyInfo żÜşÎ Č°ľşČ­ ČÄ ·Î˝ş˝ĂĹ°´Â Ć÷ĹĎ Č°ľşČ­ żä±¸.
	/// </summary>
	protected override void PreActive()	{
		base.PreActive();

		// The refresh request goes out before the panel animates in; its reply fills currency,
		// level and ticket times and then redraws the account and ticket views.
		BRIVONOR.Singleton<Network>.Instance.SendPacket(new C2G_GetRefreshedMyInfo());

	}

	/// <summary>
	/// @brief ľ÷µĄŔĚĹÍ.
	/// </summary>
	public override void OnMainMenuActivation(bool bActive, bool isFinish)
	{
		base.OnMainMenuActivation(bActive, isFinish);			
		if(bActive == true && isFinish == true)
			activeInternal();
	}
	
	/// <summary>
	/// @brief çÔĽö ČŁĂâ ŔÎ˝şĹĎ˝ş ĽÂĆĂ.
	/// </summary>
	protected override void PostActive() {
		base.PostActive();

		// The last selected main menu is stored globally so reopening the screen returns to the
		// same tab.
		mCurrentMainMenu = GlobalData.Instance.g_SelectedMyInfo;	
		mMainMenuInstance.SelectMainMenuButton(true, mCurrentMainMenu);
		
		if(mCurrentMainMenu == GlobalEnum.MainMenus.MYINFO_Account)
		{
				mSubMenuInstance.SelectSubMenuButton(true, GlobalEnum.SubMenus.MYINFO_MyInfo);
				m_Account.ScreenInOut(true, false, GlobalEnum.SubMenus.MYINFO_MyInfo);
		}
		
		
		else if(mCurrentMainMenu == GlobalEnum.MainMenus.MYINFO_Inventory)
		{
			mSubMenuInstance.SelectSubMenuButton(true, GlobalEnum.SubMenus.INVENTORY_Music);
			m_Inventory.ScreenInOut(true, false, GlobalEnum.SubMenus.INVENTORY_Music);
		}
		
		
		else if(mCurrentMainMenu == GlobalEnum.MainMenus.MYINFO_Mission)
		{
			// Mission and recipe have empty sub menu arrays, so activating them clears the sub
			// menu bar.
			mSubMenuInstance.ActiveSubMenu(this, SUB_MENU_MISSION);
			UpdateScreenInOut();

		}
		else if(mCurrentMainMenu == GlobalEnum.MainMenus.MYINFO_Recipe)
		{
			UpdateScreenInOut();

			// While the recipe tab is shown, the account and inventory buttons stay blocked.
			mMainMenuInstance.BlockButton(true, GlobalEnum.MainMenus.MYINFO_Inventory);	
			mMainMenuInstance.BlockButton(true, GlobalEnum.MainMenus.MYINFO_Account);					
			mSubMenuInstance.ActiveSubMenu(this, SUB_MENU_WEEKLYRECIPE);
		}
	}

	/// <summary>
	/// @brief ¸ŢŔÎ ¸Ţ´ş ĽĽşÎ ¸Ţ´ş¸¦ ĽÂĆĂ.
	/// </summary>
	/// <param name="selectedMenu">ĽąĹĂµČ ¸Ţ´ş.</param>
	/// <param name="select">Č°ľşČ­ż©şÎ.</param>
	public override void OnMainMenuSelected(GlobalEnum.MainMenus selectedMenu, bool select)
	{
		base.OnMainMenuSelected(selectedMenu, select);
		// Reselecting the current tab, or a deselect event, only restores the button highlight and
		// skips the screen transition.
		if(mPrevMainMenu == selectedMenu || select == false)
		{
			mCurrentMainMenu = selectedMenu;	
			
			Debug.Log("if ( mPrevMainMenu == selectedMenu || select == false)");
			mMainMenuInstance.SelectMainMenuButton(true,selectedMenu);
		}
		else
		{
			// Input stays off until the new sub menu has finished its animation
			// (OnSubMenuActivation); the account panel's slide-out callback also turns it back on.
			mMainMenuInstance.EnableInputAll(false);	
			UpdateScreenInOut();
	
			switch(selectedMenu){
			case GlobalEnum.MainMenus.MYINFO_Account:
				mSubMenuInstance.ActiveSubMenu(this, SUB_MENU_MYINFO);
				//RefreshÇĎŔÚ
				m_Account.GUIClientLoginSystemEnabled(_O2JamU_Application.Instance.m_useClientLoginSystem);
				break;
				
			case GlobalEnum.MainMenus.MYINFO_Inventory:
				mSubMenuInstance.ActiveSubMenu(this, SUB_MENU_INVENTORY);					
				break;

			case GlobalEnum.MainMenus.MYINFO_Mission:
				mSubMenuInstance.ActiveSubMenu(this, SUB_MENU_MISSION);
				break;

			case GlobalEnum.MainMenus.MYINFO_Recipe:
				if(select == true)
				{
					mMainMenuInstance.BlockButton(true, GlobalEnum.MainMenus.MYINFO_Inventory);	
					mMainMenuInstance.BlockButton(true, GlobalEnum.MainMenus.MYINFO_Account);					
				}
				mSubMenuInstance.ActiveSubMenu(this, SUB_MENU_WEEKLYRECIPE);
				break;
			}
			
			// Stored only on a real tab change, so PostActive restores the last tab actually
			// switched to.
			GlobalData.Instance.g_SelectedMyInfo = selectedMenu;
		}

	}
	
	/// <summary>
	/// @brief Č­¸é ŔüČŻ.
	/// </summary>
	private void UpdateScreenInOut()
	{
		// The previous tab slides out before the new one slides in; the account panel alone gets a
		// completion callback.
		switch(mPrevMainMenu){
		case GlobalEnum.MainMenus.MYINFO_Account:
			m_Account.ScreenInOut(false, false, OnAnimationEnd);
			break;
		case GlobalEnum.MainMenus.MYINFO_Inventory:
			m_Inventory.ScreenInOut(false,false);
			break;	
		case GlobalEnum.MainMenus.MYINFO_Mission:
			m_Mission.ScreenInOut(false,false);
			break;
		case GlobalEnum.MainMenus.MYINFO_Recipe:
			m_WeeklyRecipe.ScreenInOut(false,false);
			break;
		}
		
		switch(mCurrentMainMenu){
		case GlobalEnum.MainMenus.MYINFO_Account:
			m_Account.ScreenInOut(true, false, GlobalEnum.SubMenus.MYINFO_MyInfo);
			break;
		case GlobalEnum.MainMenus.MYINFO_Inventory:
			m_Inventory.ScreenInOut(true, false);
			break;
		case GlobalEnum.MainMenus.MYINFO_Mission:
			m_Mission.ScreenInOut(true,false);
			break;		
		case GlobalEnum.MainMenus.MYINFO_Recipe:
			m_WeeklyRecipe.ScreenInOut(true,false);
			break;
		}
	}

	/// <summary>
	/// @brief Sub menu ĽąĹĂ.
	/// </summary>
	/// <param name="selectedMenu">Sub menu.</param>
	/// <param name="select">On/Off</param>
	public override void OnSubMenuSelected(GlobalEnum.SubMenus selectedMenu, bool select)
	{
		base.OnSubMenuSelected(selectedMenu, select);
		switch(selectedMenu){
		case GlobalEnum.SubMenus.MYINFO_MyInfo:
			if(select == true)
			{
				m_Account.ScreenInOut(true, false, GlobalEnum.SubMenus.MYINFO_MyInfo);	
				mSubMenuInstance.SelectSubMenuButton(true, GlobalEnum.SubMenus.MYINFO_MyInfo);
			}				
			break;
			
		case GlobalEnum.SubMenus.MYINFO_STATE:
			if(select == true)
			{
				m_Account.ScreenInOut(true, false, GlobalEnum.SubMenus.MYINFO_STATE);
				mSubMenuInstance.SelectSubMenuButton(true, GlobalEnum.SubMenus.MYINFO_STATE);	
			}			
			break;
			
		case GlobalEnum.SubMenus.INVENTORY_Music:
				mSubMenuInstance.SelectSubMenuButton(true, GlobalEnum.SubMenus.INVENTORY_Music);	
				m_Inventory.ScreenInOut(true, false, GlobalEnum.SubMenus.INVENTORY_Music);
			break;
		
		case GlobalEnum.SubMenus.INVENTORY_Ticket:
				mSubMenuInstance.SelectSubMenuButton(true, GlobalEnum.SubMenus.INVENTORY_Ticket);	
				m_Inventory.ScreenInOut(true, false, GlobalEnum.SubMenus.INVENTORY_Ticket);
			break;
		}
	}
	
	/// <summary>
	/// @brief Č°ľşČ­.
	/// </summary>
	public override void OnSubMenuActivation(bool bActive, bool isFinish)
	{
		base.OnSubMenuActivation(bActive, isFinish);
		if(bActive == true && isFinish == true)
		{
			// Activation callbacks can arrive after the panel has closed, so they are ignored when
			// inactive.
			if(mIsActive == false) return;
			
			if(mCurrentMainMenu == GlobalEnum.MainMenus.MYINFO_Account && mMainMenuSelected)
			{
				mSubMenuInstance.SelectSubMenuButton(true, GlobalEnum.SubMenus.MYINFO_MyInfo);
			}
			else if(mCurrentMainMenu == GlobalEnum.MainMenus.MYINFO_Inventory && mMainMenuSelected)
			{
				mSubMenuInstance.SelectSubMenuButton(true, GlobalEnum.SubMenus.INVENTORY_Music);
			}
		}
	}

	/// <summary>
	/// @brief Č°ľşČ­ »óĹÂŔÎÁö Č®ŔÎ ČÄ Č°ľşČ­ ÇŃ´Ů. (ş°·Î Âü°í.. żř˝Ă ¸ÇµéżÍ Ć÷ĹĐŔç»ç¸¸ Č°ľşČ­żˇ °ü˝ÉŔÖŔ˝)
	/// </summary>
	void OnAnimationEnd(bool bActive)
	{
		// Re-enables main menu input after the account panel finishes sliding out.
		mMainMenuInstance.EnableInputAll(true);
	}

	/// <summary>
	/// @brief MyInfo ˛ô±â.
	/// </summary>
	protected override void PostDeactive()
	{
		base.PostDeactive();
		// The child panels close before the shared material is unloaded so nothing still draws
		// with it.
		m_Account.Close();
		m_Inventory.Close();		
		
		// Meterial Unload
		O2Singleton<MaterialManager>.Ptr.UnLoad(GlobalEnum.SubMaterialType.MyInfo, true);
	}

	/// <summary>
	/// @brief ´Ý±â ąöĆ° »ç¿î.
	/// </summary>
	public override void OnBackButtonClicked()
	{
		base.OnBackButtonClicked();
		// Do Nothing
	}
	
	#endregion

	#region GUIģ°é.

	#region unityGUI_event

	#endregion

	#region Packet handler

	/// <summary>
	/// @brief °Ş °»˝Ĺ  
	/// </summary>
	/// <param name="_packet"> »őŔÎżˇ ŔÖ´Â ´ĐłŞŔÓ °ŞŔ» ľ÷µĄŔĚĆ®ÇĎ±âŔ§ÇŘ ClientżˇĽ­ Request</param>
	private void OnG2C_GetRefreshedMyInfoAck(G2C_GetRefreshedMyInfoAck _packet)
	{
		// Áˇ°č
		BRIVONOR.Singleton<NetworkData>.Instance.GEM = _packet.gem;
		BRIVONOR.Singleton<NetworkData>.Instance.Coin = _packet.coin;
		// The recharge coin count is set to the current coin count at every refresh.
		BRIVONOR.Singleton<NetworkData>.Instance.CoinRechargeAtNumCoin = _packet.coin;
		// À̧¸Ţ     
		BRIVONOR.Singleton<NetworkData>.Instance.eMail = _packet.email_address;
		BRIVONOR.Singleton<NetworkData>.Instance.UserNickname = _packet.player_nickname;
		// »óĹÂŔÇ¸Ţ˝ĂÁö
		BRIVONOR.Singleton<NetworkData>.Instance.CoinRechargeAt = _packet.rechargeAt;
		BRIVONOR.Singleton<NetworkData>.Instance.TicketExpiredAt = _packet.ticket_expired_at;
		BRIVONOR.Singleton<NetworkData>.Instance.FreeTicketAt = _packet.free_ticket_at;

		BRIVONOR.Singleton<NetworkData>.Instance.ServerTime = _packet.server_time;
		// Client time minus server time; adding this to a server timestamp and subtracting
		// DateTime.Now gives time left on the server clock. Example: client 12:00:10, server
		// 12:00:00, difference +10 s.
		BRIVONOR.Singleton<NetworkData>.Instance.TimeDifference = System.DateTime.Now - _packet.server_time;
		//!<client ŔÇ ˝Ă°Ł - Server ŔÇ ˝Ă°Ł = instance CurrentserverTime.TimeDifference°ÔŔÓżˇĽ­ »ç¿ëµµÁß °č»ę.

		//ŔŻŔúŔÇ ·ąş§°ü·Ă ľ÷µĄŔĚĆ®.
		BRIVONOR.Singleton<NetworkData>.Instance.UserLevel = (_packet.player_level == 0)? 1: _packet.player_level;
		BRIVONOR.Singleton<NetworkData>.Instance.UserLevelName = _packet.level_name;
		BRIVONOR.Singleton<NetworkData>.Instance.User_exp = _packet.player_exp;
		BRIVONOR.Singleton<NetworkData>.Instance.User_next_level_exp = _packet.next_level_exp;
		//Ladder
		BRIVONOR.Singleton<NetworkData>.Instance.MaxLadderLevel = _packet.player_maxLadderLevel;
		BRIVONOR.Singleton<NetworkData>.Instance.MaxLadderLevelName = _packet.maxLadder_name;
		BRIVONOR.Singleton<NetworkData>.Instance.current_level_need_exp = _packet.current_level_need_exp;

		//GUIŔÇ Ľöżˇ°ü·Ă ľ÷µĄŔĚĆ®..ŔÓˇŘ..¸ÇµéżˇĽ­ ¸řşŮż©łőľÉ.....
		m_Account.RefreshText();//Á»´ő ŔÚĽĽÇŃ °Í...
		// Ticket text is redrawn here because the expiry and free ticket times have just changed.
		m_Inventory.UpdateTicket();//Ć¼ĹĎŔÎşĄ ¸ÇŔ§żˇ ¸ŐŔú ŔÖŔ»°Ĺ°°Ŕş...

	}

	/// <summary>
	/// @brief ŔŻŔú °łŔÎ ŔÎşĄĹä¸®żˇĽ­ °łŔÎ Ŕ§ÁľĽ­ ĽłÁ¤ Ŕ§ÇŘ ąŢŔ˝..żřŔĚ·±..
	/// </summary>
	/// <param name="packet"></param>
	private void OnG2C_PurchaseInventoryAck(G2C_PurchaseInventoryAck packet)
	{
		// Inventory pages arrive at this panel and are passed straight to the inventory.
		m_Inventory.RequestPurchaseInventoryAck(packet);
	}
	#endregion

	#endregion
	
}
