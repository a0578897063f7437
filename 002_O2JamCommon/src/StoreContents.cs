/*
 * Runs the store screen. It sets up the main and sub menu bars, slides the coin, music and item
 * panels in and out as the player switches tabs, and passes three kinds of server acknowledgement
 * on to the music panel. A main-menu switch disables menu input, animates the old panel out and
 * the new one in, and then loads that tab's sub-menu set. The tab that opens first comes from
 * GlobalData's selected-store fields, which PostActive reads and then resets to coin/point.
 * Network handlers are added in DoOnEnable and removed in DoOnDisable.
 */
using UnityEngine;

public class StoreContents : MenuContentsBase
{
	/// <summary>
	/// Sub-menu to highlight when the coin tab's sub-menu bar finishes activating.
	/// OnClickPointAndGem sets it, and OnSubMenuActivation resets it to Point after using it once.
	/// </summary>
	private GlobalEnum.SubMenus m_eStoreCoinSubMenu = GlobalEnum.SubMenus.STOREPOINTGEM_Point;

	private readonly GlobalEnum.SubMenus[] SUB_MENU_COIN = new GlobalEnum.SubMenus[2]
	{
		GlobalEnum.SubMenus.STOREPOINTGEM_Point,
		GlobalEnum.SubMenus.STOREPOINTGEM_Gem
	};

	public StoreCoin m_Coin;

	/// <summary>
	/// Main-menu buttons passed to ActiveMainMenu in ContentsInit.
	/// </summary>
	private readonly GlobalEnum.MainMenus[] MAIN_MENU_STORE = new GlobalEnum.MainMenus[2]
	{
		GlobalEnum.MainMenus.STORE_Coin,
		GlobalEnum.MainMenus.STORE_Music
	};

	public StoreMusic m_Music;

	private readonly GlobalEnum.SubMenus[] SUB_MENU_MUSIC = new GlobalEnum.SubMenus[3]
	{
		GlobalEnum.SubMenus.STOREMUSIC_Point,
		GlobalEnum.SubMenus.STOREMUSIC_Gem,
		GlobalEnum.SubMenus.STOREMUSIC_Search
	};

	public StoreItem m_Item;

	/// <summary>
	/// The item tab has no sub-menu buttons, so an empty set is activated for it.
	/// </summary>
	private readonly GlobalEnum.SubMenus[] SUB_MENU_ITEM = new GlobalEnum.SubMenus[0];

	private int mWaitAnimCount;

	protected override void DoOnEnable()
	{
		base.DoOnEnable();
		BRIVONOR.Singleton<NetworkHandler>.Instance.Add_G2C_Handler<G2C_PurchaseListAck>(OnG2C_RequestPurchaseListAck);
		BRIVONOR.Singleton<NetworkHandler>.Instance.Add_G2C_Handler<G2C_PurchaseMusicAck>(OnG2C_PurchaseMusicAck);
		BRIVONOR.Singleton<NetworkHandler>.Instance.Add_G2C_Handler<G2C_PurchaseListByKeywordAck>(OnG2C_PurchaseListByKeywordAck);
	}

	/// <summary>
	/// Must remove the same method groups that DoOnEnable added, so each registration is matched.
	/// </summary>
	protected override void DoOnDisable()
	{
		base.DoOnDisable();
		BRIVONOR.Singleton<NetworkHandler>.Instance.Remove_G2C_Handler<G2C_PurchaseListAck>(OnG2C_RequestPurchaseListAck);
		BRIVONOR.Singleton<NetworkHandler>.Instance.Remove_G2C_Handler<G2C_PurchaseMusicAck>(OnG2C_PurchaseMusicAck);
		BRIVONOR.Singleton<NetworkHandler>.Instance.Remove_G2C_Handler<G2C_PurchaseListByKeywordAck>(OnG2C_PurchaseListByKeywordAck);
	}

	protected override void ContentsInit()
	{
		mMainMenuInstance.ActiveMainMenu(this, MAIN_MENU_STORE);
		// The sub-menu set follows the stored main-menu choice. When that choice is STORE_Music,
		// neither branch runs and no sub-menu set is activated here.
		if (GlobalData.Instance.g_eSelectedStoreMainmenu == GlobalEnum.MainMenus.STORE_Coin)
		{
			mSubMenuInstance.ActiveSubMenu(this, SUB_MENU_COIN);
		}
		else if (GlobalData.Instance.g_eSelectedStoreMainmenu == GlobalEnum.MainMenus.STORE_Item)
		{
			mSubMenuInstance.ActiveSubMenu(this, SUB_MENU_ITEM);
		}
		// The back button state follows whether the store was opened from music select.
		mSubMenuInstance.BackButtonState(GlobalData.Instance.g_SelectedStoreAtMusicSelect);
		m_Coin.Init();
		// The music panel gets OnClickPointAndGem, so its insufficient-funds alert can jump to the
		// coin tab.
		m_Music.Init(OnClickPointAndGem);
		m_Item.Init();
	}

	protected override void PostActive()
	{
		base.PostActive();
		mMainMenuInstance.SelectMainMenuButton(true, GlobalData.Instance.g_eSelectedStoreMainmenu);
		mCurrentMainMenu = GlobalData.Instance.g_eSelectedStoreMainmenu;
		// Coin info is refreshed whichever tab opens.
		m_Coin.UpdateCoinInfo();
		// For STORE_Music, only the main button is selected here, and no panel is animated in.
		if (mCurrentMainMenu == GlobalEnum.MainMenus.STORE_Coin)
		{
			mSubMenuInstance.SelectSubMenuButton(true, GlobalData.Instance.g_eSelectedStoreSubmenu);
			m_Coin.ScreenInOut(true, false, GlobalData.Instance.g_eSelectedStoreSubmenu);
		}
		else if (mCurrentMainMenu == GlobalEnum.MainMenus.STORE_Item)
		{
			mSubMenuInstance.SelectSubMenuButton(true, GlobalData.Instance.g_eSelectedStoreSubmenu);
			// OnAnimationEnd turns main-menu input back on once the item panel has slid in.
			m_Item.ScreenInOut(true, true, OnAnimationEnd);
		}
		m_Item.UpdateItemInfo();
		// Resets the stored choice after use, so a later opening defaults to coin/point unless
		// other code sets these fields again.
		GlobalData.Instance.g_eSelectedStoreMainmenu = GlobalEnum.MainMenus.STORE_Coin;
		GlobalData.Instance.g_eSelectedStoreSubmenu = GlobalEnum.SubMenus.STOREPOINTGEM_Point;
	}

	protected override void PostDeactive()
	{
		base.PostDeactive();
		m_Coin.close();
		m_Music.Close();
		m_Item.Close();
		// Panels are closed before the store's materials are unloaded.
		O2Singleton<MaterialManager>.Ptr.UnLoad(GlobalEnum.SubMaterialType.Store, true);
	}

	public override void OnMainMenuActivation(bool bActive, bool isFinish)
	{
		base.OnMainMenuActivation(bActive, isFinish);
		// activeInternal runs only once an activation, not a deactivation, has finished.
		if (bActive && isFinish)
		{
			activeInternal();
		}
	}

	public override void OnSubMenuActivation(bool bActive, bool isFinish)
	{
		base.OnSubMenuActivation(bActive, isFinish);
		// Acts only on a finished activation while this content is active.
		if (!bActive || !isFinish || !mIsActive)
		{
			return;
		}
		if (mCurrentMainMenu == GlobalEnum.MainMenus.STORE_Music && mMainMenuSelected)
		{
			mSubMenuInstance.SelectSubMenuButton(true, GlobalEnum.SubMenus.STOREMUSIC_Point);
		}
		else if (mCurrentMainMenu == GlobalEnum.MainMenus.STORE_Coin && mMainMenuSelected)
		{
			mSubMenuInstance.SelectSubMenuButton(true, m_eStoreCoinSubMenu);
			// Makes the remembered page apply once. For example, after OnClickPointAndGem(2) the
			// bar comes up with Gem highlighted, and the field then returns to Point.
			m_eStoreCoinSubMenu = GlobalEnum.SubMenus.STOREPOINTGEM_Point;
		}
	}

	public override void OnMainMenuSelected(GlobalEnum.MainMenus selectedMenu, bool bSelect)
	{
		base.OnMainMenuSelected(selectedMenu, bSelect);
		// Picking the current tab again, or a deselect, only re-highlights the button and skips
		// the animation.
		if (mPrevMainMenu == selectedMenu || !bSelect)
		{
			mCurrentMainMenu = selectedMenu;
			mMainMenuInstance.SelectMainMenuButton(true, selectedMenu);
			return;
		}
		mWaitAnimCount = 2;
		// Input comes back through OnAnimationEnd. That callback is passed only by the coin
		// screen-out and screen-in calls and the item screen-in call in UpdateScreenInOut.
		mMainMenuInstance.EnableInputAll(false);
		// Uses mPrevMainMenu and mCurrentMainMenu as they stand after the base call.
		UpdateScreenInOut();
		switch (selectedMenu)
		{
		case GlobalEnum.MainMenus.STORE_Coin:
			mSubMenuInstance.ActiveSubMenu(this, SUB_MENU_COIN);
			break;
		case GlobalEnum.MainMenus.STORE_Music:
			mSubMenuInstance.ActiveSubMenu(this, SUB_MENU_MUSIC);
			break;
		case GlobalEnum.MainMenus.STORE_Item:
			mSubMenuInstance.ActiveSubMenu(this, SUB_MENU_ITEM);
			break;
		}
	}

	private void UpdateScreenInOut()
	{
		// The outgoing panel is animated first, then the incoming one. Both calls pass bLeft as
		// true.
		switch (mPrevMainMenu)
		{
		case GlobalEnum.MainMenus.STORE_Coin:
			m_Coin.ScreenInOut(false, true, OnAnimationEnd);
			break;
		case GlobalEnum.MainMenus.STORE_Music:
			m_Music.ScreenInOut(false, true, GlobalEnum.SubMenus.STOREMUSIC_Point);
			break;
		case GlobalEnum.MainMenus.STORE_Item:
			m_Item.ScreenInOut(false, true, null);
			break;
		}
		switch (mCurrentMainMenu)
		{
		case GlobalEnum.MainMenus.STORE_Coin:
			m_Coin.ScreenInOut(true, true, OnAnimationEnd);
			break;
		case GlobalEnum.MainMenus.STORE_Music:
			m_Music.ScreenInOut(true, true, GlobalEnum.SubMenus.STOREMUSIC_Point);
			break;
		case GlobalEnum.MainMenus.STORE_Item:
			m_Item.ScreenInOut(true, true, OnAnimationEnd);
			break;
		}
	}

	public override void OnSubMenuSelected(GlobalEnum.SubMenus selectedMenu, bool select)
	{
		Debug.LogError("Button click");
		base.OnSubMenuSelected(selectedMenu, select);
		// Music sub-menus reload the list or start a search, and point/gem sub-menus switch the
		// coin panel's page. Each case then highlights its own button.
		switch (selectedMenu)
		{
		case GlobalEnum.SubMenus.STOREMUSIC_Point:
			m_Music.RequestPurchaseType(GlobalEnum.StorePurchaseType.Point);
			mSubMenuInstance.SelectSubMenuButton(true, GlobalEnum.SubMenus.STOREMUSIC_Point);
			break;
		case GlobalEnum.SubMenus.STOREMUSIC_Gem:
			m_Music.RequestPurchaseType(GlobalEnum.StorePurchaseType.Gem);
			mSubMenuInstance.SelectSubMenuButton(true, GlobalEnum.SubMenus.STOREMUSIC_Gem);
			break;
		case GlobalEnum.SubMenus.STOREMUSIC_Search:
			// A search press with select false is highlighted before the search starts and again
			// afterwards.
			if (!select)
			{
				mSubMenuInstance.SelectSubMenuButton(true, selectedMenu);
			}
			m_Music.RequestSearch();
			mSubMenuInstance.SelectSubMenuButton(true, GlobalEnum.SubMenus.STOREMUSIC_Search);
			break;
		case GlobalEnum.SubMenus.STOREPOINTGEM_Point:
			m_Coin.ScreenInOut(true, false, GlobalEnum.SubMenus.STOREPOINTGEM_Point);
			mSubMenuInstance.SelectSubMenuButton(true, GlobalEnum.SubMenus.STOREPOINTGEM_Point);
			break;
		case GlobalEnum.SubMenus.STOREPOINTGEM_Gem:
			m_Coin.ScreenInOut(true, false, GlobalEnum.SubMenus.STOREPOINTGEM_Gem);
			mSubMenuInstance.SelectSubMenuButton(true, GlobalEnum.SubMenus.STOREPOINTGEM_Gem);
			break;
		}
	}

	private void OnAnimationEnd(bool bActive)
	{
		// Ignores its flag and re-enables all main-menu input.
		mMainMenuInstance.EnableInputAll(true);
	}

	public override void OnBackButtonClicked()
	{
		base.OnBackButtonClicked();
		// Clears the opened-from-music-select flag and points home and contents at music select
		// before turning off the main contents GUI.
		GlobalData.Instance.g_SelectedStoreAtMusicSelect = false;
		GlobalData.Instance.g_SelectedHome = GlobalEnum.HomeSub.Start;
		GlobalData.Instance.g_ActiveContents = GlobalEnum.ContentsSub.MusicSelect;
		GUI_Main.Instance.ActiveGUI(GlobalEnum.GUIType.MainContents, false);
	}

	private void OnClickPointAndGem(byte _byPurchaseType)
	{
		// Byte 1 maps to the point page. Any other value maps to the gem page.
		if (_byPurchaseType == 1)
		{
			m_eStoreCoinSubMenu = GlobalEnum.SubMenus.STOREPOINTGEM_Point;
		}
		else
		{
			m_eStoreCoinSubMenu = GlobalEnum.SubMenus.STOREPOINTGEM_Gem;
		}
		// Switches to the coin tab without going through OnMainMenuSelected: it sets prev/current
		// itself, swaps the main button highlights, loads the coin sub-menus, then slides the
		// music panel out and the coin panel in on the chosen page.
		mPrevMainMenu = mCurrentMainMenu;
		mCurrentMainMenu = GlobalEnum.MainMenus.STORE_Coin;
		mMainMenuInstance.SelectMainMenuButton(false, GlobalEnum.MainMenus.STORE_Music);
		mMainMenuInstance.SelectMainMenuButton(true, GlobalEnum.MainMenus.STORE_Coin);
		mSubMenuInstance.ActiveSubMenu(this, SUB_MENU_COIN);
		m_Music.ScreenInOut(false, true, GlobalEnum.SubMenus.STOREMUSIC_Point);
		m_Coin.ScreenInOut(true, true, m_eStoreCoinSubMenu);
	}

	private void OnAnimationEndForPurchase(bool _bAcitve)
	{
		mMainMenuInstance.EnableInputAll(true);
		mSubMenuInstance.SelectSubMenuButton(true, GlobalEnum.SubMenus.STOREMUSIC_Gem);
	}

	/// <summary>
	/// Each of the three ack handlers passes its packet straight to m_Music, which holds the list
	/// state.
	/// </summary>
	private void OnG2C_RequestPurchaseListAck(G2C_PurchaseListAck packet)
	{
		m_Music.RequestPurchaseListAck(packet);
	}

	private void OnG2C_PurchaseMusicAck(G2C_PurchaseMusicAck packet)
	{
		m_Music.PurchaseMusicAck(packet);
	}

	private void OnG2C_PurchaseListByKeywordAck(G2C_PurchaseListByKeywordAck packet)
	{
		m_Music.PurchaseListByKeywordAck(packet);
	}
}
