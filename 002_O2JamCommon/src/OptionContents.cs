/*
 * Controls the option screen, which has three main menus: Setup, Optimize and About. Only Optimize
 * has sub menus. ContentsInit registers the main menus and initialises the three child panels.
 * PreActive resets the screen to Setup, slides Setup in and the other two out, then calls the
 * base. Choosing a different main menu slides the previous panel out and the current one in, then
 * loads that menu's sub menu set. Choosing a sub menu passes it to OptimizeContents, which shows
 * the matching page. Every panel animation ends in OnAnimationEnd, which turns main menu input
 * back on.
 */
using UnityEngine;
using BRIVONOR;

public class OptionContents : MenuContentsBase {
	public SetupContents m_SetupContents;
	public OptimizeContents m_OptimizeContents;
	public AboutContents m_AboutContents;

	public string m_Button1SoundName;

	#region Override Method & Menu Setting Array

	/// <summary>
	/// The order of this array sets the order in which the main menu buttons are registered.
	/// </summary>
	private readonly GlobalEnum.MainMenus[] MAIN_MENU_OPTION = 
	{ 	GlobalEnum.MainMenus.OPTION_Setup, 
		GlobalEnum.MainMenus.OPTION_Optimize, 
		GlobalEnum.MainMenus.OPTION_About };
	/// <summary>
	/// An empty array gives Setup no sub menu buttons. The About array below works the same way.
	/// </summary>
	private readonly GlobalEnum.SubMenus[] SUB_MENU_SETUP =
	{ };
	private readonly GlobalEnum.SubMenus[] SUB_MENU_ABOUT =
	{ };
	private readonly GlobalEnum.SubMenus[] SUB_MENU_OPTIMIZE =
	{ 	GlobalEnum.SubMenus.OPTIMIZE_Preset,
		GlobalEnum.SubMenus.OPTIMIZE_Play,
		GlobalEnum.SubMenus.OPTIMIZE_UI };

	protected override void ContentsInit()
	{
		mMainMenuInstance.ActiveMainMenu( this, MAIN_MENU_OPTION );
		mSubMenuInstance.BackButtonState( false );

		m_SetupContents.Init();
		m_OptimizeContents.Init();
		m_AboutContents.Init();
	}

	protected override void PreActive()
	{
		TouchTip.Instance.Init();
		
		// Reset menu state
		mCurrentMainMenu = GlobalEnum.MainMenus.OPTION_Setup;

		m_SetupContents.PreActive();
		m_OptimizeContents.PreActive();
		m_AboutContents.PreActive();

		// Only Setup slides in, which matches mCurrentMainMenu being reset to OPTION_Setup above.
		m_SetupContents.ScreenInOut( true, true, OnAnimationEnd );
		m_OptimizeContents.ScreenInOut( false, true, OnAnimationEnd );
		m_AboutContents.ScreenInOut( false, true, OnAnimationEnd );

		base.PreActive();
	}

	protected override void PostDeactive()
	{
		base.PostDeactive();
		// The Option materials are unloaded only when the active contents has moved away from
		// Option.
		if( GlobalData.Instance.g_ActiveContents != GlobalEnum.ContentsSub.Option )
			O2Singleton<MaterialManager>.Ptr.UnLoad( GlobalEnum.SubMaterialType.Option, true );
	}

	#endregion

	#region Callback Method

	public override void OnMainMenuActivation( bool bActive, bool isFinish )
	{
		base.OnMainMenuActivation( bActive, isFinish );

		// The default selection waits until the activation animation has finished, not just
		// started.
		if ( bActive && isFinish )
		{
			// Select default 'Setup' menu 
			mMainMenuInstance.SelectMainMenuButton( true, GlobalEnum.MainMenus.OPTION_Setup );
			activeInternal();
		}
	}

	public override void OnSubMenuActivation( bool bActive, bool isFinish )
	{
		base.OnSubMenuActivation( bActive, isFinish );

		if ( bActive && isFinish )
		{
			// A finished sub menu activation is ignored while this contents is inactive.
			if ( !mIsActive )
				return;

			// Select default 'OPTIMIZE_Preset' menu
			if ( mCurrentMainMenu == GlobalEnum.MainMenus.OPTION_Optimize  && mMainMenuSelected == true )
				mSubMenuInstance.SelectSubMenuButton( true, GlobalEnum.SubMenus.OPTIMIZE_Preset );

		}
	}

	public override void OnMainMenuSelected( GlobalEnum.MainMenus selectedMenu, bool select )
	{
		base.OnMainMenuSelected( selectedMenu, select );

		// Already selected menu
		if ( mPrevMainMenu == selectedMenu || !select )
		{
			// When the same menu is chosen again, or a button is deselected, the button is pressed
			// again so it stays selected, and no panel transition runs.
			mCurrentMainMenu = selectedMenu;

			mMainMenuInstance.SelectMainMenuButton( true, selectedMenu );
			return;
		}

		TouchTip.Instance.Close();

		// Uses mPrevMainMenu and mCurrentMainMenu as they stand after the base call: the previous
		// panel slides out and the current one slides in.
		UpdateScreenInOut();

		switch ( selectedMenu )
		{
			case GlobalEnum.MainMenus.OPTION_Setup:
				mSubMenuInstance.ActiveSubMenu( this, SUB_MENU_SETUP );
				break;
			case GlobalEnum.MainMenus.OPTION_Optimize:
				mSubMenuInstance.ActiveSubMenu( this, SUB_MENU_OPTIMIZE );
				break;
			case GlobalEnum.MainMenus.OPTION_About:
				mSubMenuInstance.ActiveSubMenu( this, SUB_MENU_ABOUT );
				break;
		}
	}

	public override void OnSubMenuSelected( GlobalEnum.SubMenus selectedMenu, bool select )
	{
		base.OnSubMenuSelected( selectedMenu, select );
		TouchTip.Instance.Close();

		switch ( selectedMenu )
		{
			case GlobalEnum.SubMenus.OPTIMIZE_Preset:
				mSubMenuInstance.SelectSubMenuButton( true, GlobalEnum.SubMenus.OPTIMIZE_Preset );
				break;
			case GlobalEnum.SubMenus.OPTIMIZE_Play:
				mSubMenuInstance.SelectSubMenuButton( true, GlobalEnum.SubMenus.OPTIMIZE_Play );
				break;
			case GlobalEnum.SubMenus.OPTIMIZE_UI:
				mSubMenuInstance.SelectSubMenuButton( true, GlobalEnum.SubMenus.OPTIMIZE_UI );
				break;
		}

		// This runs for every sub menu value, including ones not listed in the switch above.
		m_OptimizeContents.ScreenInOut( true, true, selectedMenu );
	}

	private void UpdateScreenInOut()
	{
		switch ( mPrevMainMenu )
		{
			case GlobalEnum.MainMenus.OPTION_Setup:
				m_SetupContents.ScreenInOut( false, true, OnAnimationEnd );
				break;
			case GlobalEnum.MainMenus.OPTION_Optimize:
				m_OptimizeContents.ScreenInOut( false, true, OnAnimationEnd );
				break;
			case GlobalEnum.MainMenus.OPTION_About:
				m_AboutContents.ScreenInOut( false, true, OnAnimationEnd );
				break;
		}

		switch ( mCurrentMainMenu )
		{
			case GlobalEnum.MainMenus.OPTION_Setup:
				m_SetupContents.ScreenInOut( true, true, OnAnimationEnd );
				break;
			case GlobalEnum.MainMenus.OPTION_Optimize:
				// Optimize always opens on OPTIMIZE_Preset, the same default that
				// OnSubMenuActivation selects.
				m_OptimizeContents.ScreenInOut( true, true, GlobalEnum.SubMenus.OPTIMIZE_Preset );
				break;
			case GlobalEnum.MainMenus.OPTION_About:
				m_AboutContents.ScreenInOut( true, true, OnAnimationEnd );
				break;
		}
	}

	/// <summary>
	/// bActive is ignored, so main menu input is turned back on after any panel finishes sliding in
	/// or out.
	/// </summary>
	private void OnAnimationEnd(bool bActive)
	{
		mMainMenuInstance.EnableInputAll( true );
	}
	#endregion
}
