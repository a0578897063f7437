/*
 * Manages a row of main-menu buttons. DoInit creates one separate red button and a pool of
 * ordinary buttons. InitMenus takes buttons from the pool for a menu list, and ActiveMainMenu
 * swaps which of them are shown. A swap plays deactivate animations on the shown buttons one after
 * another and counts their callbacks in OnMenuActiveHandler. When the last callback arrives, it
 * lays out and animates in the new set, and the contents object is told when each phase starts and
 * ends. InitMenus must run before ActiveMainMenu, because GetButton only searches the list that
 * InitMenus fills.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUI_MainMenu : UnityBehaviour
{
	public GameObject	BackgroundPanel;
	public GUI_SubMenu	SubMenu;
	public string		m_MainMenuPrefabName;
	public string		m_MainMenuPrefabRedName;

	private Transform						mOriginalParent = null;
	private List<MainMenuButton>			mMainMenuList = new List<MainMenuButton>();
	private List<MainMenuButton>			mActiveMainMenuList = new List<MainMenuButton>();
	/// <summary>
	/// The array last passed to ActiveMainMenu. It is used to skip showing the same sequence again
	/// and as the source list for activeMainMenuInternal; Close resets it to null.
	/// </summary>
	private GlobalEnum.MainMenus[]			mPreActiveMenus = null;
	private MenuContentsBase				mContents = null;

	/// <summary>
	/// The only button used for SELECTMUSIC_DelFavorite. It is never pooled, so OnCloseMainMenu
	/// skips it and DoOnDestroy destroys it separately.
	/// </summary>
	private MainMenuButton					m_redButton = null;

	private	DRATERIA_GameObjectPool				mButtonPool;

	/// <summary>
	/// Set whenever the pool creates a new button, so EZCamera.Sort runs once after a whole batch
	/// instead of once per button.
	/// </summary>
	private	bool							mNeedSort = false;
	readonly private int					DEFAULT_BUTTON_COUNT = 4;
	readonly private int					DEFAULT_BUTTON_POOL = 8;

	/// <summary>
	/// These counters hold the animation callbacks still outstanding. Each phase starts a counter
	/// at the button count and finishes when it reaches zero.
	/// </summary>
	private int								mDeactiveCount = 0;
	private int								mActiveCount = 0;
	private int								mCloseCount = 0;
	private bool							mWaitSubmenuAnimation = false;
	/// <summary>
	/// While true, finished animations do not turn button input back on.
	/// </summary>
	public bool	WaitSubmenuAnimation { set { mWaitSubmenuAnimation = value; } }
	public bool EnableMenuClick {
		set {
			foreach( MainMenuButton obj in mActiveMainMenuList ) {
				obj.EnableInput(value);
			}
		}
	}
	public void DoInit()
	{
		GameObject btnRed = GUI_Base.InstantiateScale(gameObject, GUI_Base.PrefabLoad(m_MainMenuPrefabRedName));
		this.m_redButton = btnRed.GetComponent<MainMenuButton>();
		btnRed.SetActiveRecursively(false);

		mOriginalParent = transform.parent;

		GameObject btnPrefab = GUI_Base.PrefabLoad(m_MainMenuPrefabName);

		mButtonPool = new DRATERIA_GameObjectPool( btnPrefab, OnNeedInstantiate );
		for( int i=0; i<DEFAULT_BUTTON_POOL; i++ ) {
			// Pre-fills the pool with DEFAULT_BUTTON_POOL buttons. Each one sets mNeedSort, so the
			// sort that follows clears it.
			mButtonPool.Release(OnNeedInstantiate(btnPrefab));
		}

		EZCamera.Sort();
		mNeedSort = false;
	}

	protected override void DoOnDestroy()
	{
		base.DoOnDestroy();
		Debug.Log("--- Destroy GUI_MainMenu");

		mButtonPool.Destroy();

		if( m_redButton != null ) {
			GameObject.DestroyImmediate(m_redButton.gameObject);
		}
	}

	private GameObject OnNeedInstantiate( GameObject prefab )
	{
		// A new instance makes the camera's sort order out of date, so this flags a re-sort.
		mNeedSort = true;
		return GUI_Base.InstantiateScale(gameObject, prefab);
	}

	public void InitMenus( List<GlobalEnum.MainMenus> menuList )
	{
		mMainMenuList.Clear();

		// An empty list leaves mMainMenuList empty, and GetButton then returns null for every
		// menu.
		if( menuList.Count <= 0 ) {
			return;
		}

		foreach( GlobalEnum.MainMenus menu in menuList ) {
			// The red button is reused rather than popped from the pool, so listing DelFavorite
			// twice initializes the same object twice.
			if( menu == GlobalEnum.MainMenus.SELECTMUSIC_DelFavorite ) {
				GameObject button = m_redButton.gameObject;
				button.name = menu.ToString();

				MainMenuButton mainMenuButton = button.GetComponent<MainMenuButton>();
				mainMenuButton.Init(menu);
				mMainMenuList.Add(mainMenuButton);		

				button.SetActiveRecursively(false);
			}
			else {
				GameObject button = mButtonPool.POP();
				
				button.GetComponent<MainMenuButton>().InitEnable();

				button.name = menu.ToString();

				MainMenuButton mainMenuButton = button.GetComponent<MainMenuButton>();
				mainMenuButton.Init(menu);
				mMainMenuList.Add(mainMenuButton);		
				
				button.SetActiveRecursively(false);
			}
		}

		if( mNeedSort ) {
			EZCamera.Sort();
			mNeedSort = false;
		}
	}

	public void Close()
	{
		// The count is taken before the list is cleared, so OnCloseMainMenu knows how many
		// callbacks to wait for. The buttons keep their callbacks after leaving the list.
		mCloseCount = mActiveMainMenuList.Count;
		for( int i=0; i<mActiveMainMenuList.Count; i++ ) {
			mActiveMainMenuList[i].PlayDeactiveAnim(OnCloseMainMenu);
		}
		mActiveMainMenuList.Clear();
		mPreActiveMenus = null;
		mContents = null;

		gameObject.active = false;
		// Moves the menu back under the parent that DoInit recorded.
		transform.parent = mOriginalParent;
	}

	void OnCloseMainMenu( bool bActive, MainMenuButton button )
	{
		// Only the last close callback acts. It returns every listed button except the red one to
		// the pool, skipping null or destroyed entries.
		mCloseCount--;
		if( mCloseCount <= 0 ) {
			for( int i=0; i<mMainMenuList.Count; i++) {
				if( mMainMenuList[i]!= null && mMainMenuList[i].gameObject != null && 
					mMainMenuList[i].m_Menu != GlobalEnum.MainMenus.SELECTMUSIC_DelFavorite) {
					mMainMenuList[i].Clear();
					mButtonPool.Release(mMainMenuList[i].gameObject);
				}
			}
			mMainMenuList.Clear();
		}
	}

	public bool ActiveMainMenu( MenuContentsBase contents, GlobalEnum.MainMenus[] menuList )
	{
		mContents = contents;

		Debug.Log("aaaaaaaaaaaaaaaaaaaa  ActiveMainMenu(MenuContentsBase contents, GlobalEnum.MainMenus[] menuList) ");

		// A sequence of the same length and equal element by element returns false and starts no
		// animation, though mContents is still replaced. For example, a previous {A,B} with a new
		// {A,B} gives match 2 == 2, so it returns false; a new {A,C} gives match 1, so it
		// continues.
		if( mPreActiveMenus != null && menuList != null && 
			mPreActiveMenus.Length == menuList.Length ) {
			int match = 0;
			for( int i=0; i<menuList.Length; i++ ) {
				if( mPreActiveMenus[i] == menuList[i] ) {
					match ++;
				}
			}

			if( match == menuList.Length ) {
				Debug.Log("match == menuList.Length");
				return false;
			}
		}

		Debug.Log("bbbbbbbbbbbbbbbbbbbbbbb  ActiveMainMenu(MenuContentsBase contents, GlobalEnum.MainMenus[] menuList) ");

		gameObject.active = true;

		// Stores the caller's array reference, so later changes the caller makes to that array
		// affect the next comparison.
		mPreActiveMenus = menuList;

		// Either shows the new set at once or animates the current set out first.
		DeactiveMainMenu();

		return true;
	}

	private void activeMainMenuInternal()
	{
		mActiveMainMenuList.Clear();

		foreach( GlobalEnum.MainMenus menu in mPreActiveMenus ) {
			// The DelFavorite button is shown only when the previous menu was the album.
			if( menu == GlobalEnum.MainMenus.SELECTMUSIC_DelFavorite && 
				!GlobalData.Instance.g_PrevMenuIsMyAlbum ) {
				continue;
            }

			mActiveMainMenuList.Add(GetButton(menu));
		}

		RepositioningButtons();

		StartCoroutine(DelayedActive(true));

	}

	private void DeactiveMainMenu()
	{
		 
		// When nothing is shown there is nothing to animate out, so the new set is shown directly.
		if( mActiveMainMenuList.Count <= 0 ) {
			Debug.Log("if( mActiveMainMenuList.Count <= 0 )");
			activeMainMenuInternal();
			return;
		}
		Debug.Log("flase == if( mActiveMainMenuList.Count <= 0 )");
		StartCoroutine(DelayedActive(false));
	}

	/// <summary>
	/// Each button's animation calls this method. When the deactivate count reaches zero it starts
	/// the activate phase, which links the two phases together.
	/// </summary>
	private void OnMenuActiveHandler( bool bActive, MainMenuButton button )
	{
		if( bActive ) {
			mActiveCount--;

			if( mActiveCount <= 0 ) {
				mContents.OnMainMenuActivation(true, true);
				if( !mWaitSubmenuAnimation ) 
					EnableInputAll(true);
			}
		}
		else {
			mDeactiveCount--;

			Debug.Log("*** DeActiveCount - : "+mDeactiveCount);

			if( mDeactiveCount <= 0 ) {
				mContents.OnMainMenuActivation(false, true);
				if( !mWaitSubmenuAnimation )
					EnableInputAll(true);

				activeMainMenuInternal();
			}
		}
	}

	private IEnumerator DelayedActive( bool active )
	{
		// Both counters get the same value, and only the one for the current phase is counted
		// down.
		mActiveCount = mDeactiveCount = mActiveMainMenuList.Count;

		// Staggers the buttons by 0.1 s when the animation option is on.
		float fWaitForSeconds = GlobalData.Instance.OptionAnimation ? 0.1f : 0.0f;

		// Reports the start of the phase with false as the second argument; OnMenuActiveHandler
		// reports the end with true.
		mContents.OnMainMenuActivation(active, false);

		Debug.Log(" mActiveMainMenuList.Count - " + mActiveMainMenuList.Count);
		Debug.Log(" active - " + active);
		int nCount = mActiveMainMenuList.Count;
		for( int i=0; i<nCount; i++ ) {

			// Input stays off during the animation and is turned back on by OnMenuActiveHandler.
			mActiveMainMenuList[i].EnableInput(false);

			if( active ) {
				mActiveMainMenuList[i].PlayActiveAnim(OnMainMenuSelected, OnMenuActiveHandler);
			}
			else {
				mActiveMainMenuList[i].PlayDeactiveAnim(OnMenuActiveHandler);
			}
			
			yield return new WaitForSeconds(fWaitForSeconds);
		}
	}

	private string GetNaviContentTitle( GlobalEnum.ContentsSub content )
	{
		return GlobalData.GetString(content);
	}

	public float GetPanelHeight()
	{
		SpriteRoot background = BackgroundPanel.GetComponent<SpriteRoot>();
		if( background != null ) {
			// Converts the background height by the perspective scale and adds the submenu height.
			// Without a SpriteRoot, only the submenu height is returned.
			return background.height / EZCamera.GetPerspectiveScale(background.transform.position.z) + SubMenu.GetPanelHeight();
		}
		return 0.0f + SubMenu.GetPanelHeight();
	}

	private void RepositioningButtons()
	{
		if( mActiveMainMenuList.Count <= 0 ) {
			Debug.LogWarning("Main Menu Buttons is empty!");
			return;
		}

		float width = Mathf.Min(Screen.height, Screen.width);

        // The row is DEFAULT_BUTTON_COUNT slots spread across the shorter camera base size. It is
        // centred when the shorter screen side is larger. For example, width 800 and size 640 give
        // itemWidth 160 and a start of -400 + 80 = -320, so the button centres are -240, -80, 80
        // and 240; a fifth button would go further right.
        float size = Mathf.Min(EZCamera.StaticBaseSize.y, EZCamera.StaticBaseSize.x) * EZCamera.CameraScale;
		float itemWidth = size / DEFAULT_BUTTON_COUNT;

		float now_position = width * -0.5f;


		if( width > size ) {
			now_position += (width - size)*0.5f;
		}

		int pageIndex = 0;
		for( int i=0; i<mActiveMainMenuList.Count; i++ ) {
			MainMenuButton button = mActiveMainMenuList[i];
			Vector3 position = button.transform.localPosition;

			position.x = (now_position + (itemWidth*0.5f)) * EZCamera.GetPerspectiveScale(button.transform.position.z);

			position.y = 0.0f;	// fix height
			button.transform.localPosition = position;

			Vector3 rotation = button.transform.localEulerAngles;
			// Turns each button to match the current orientation angle.
			rotation.z = GlobalData.Instance.GetOrientationAngle();
			button.transform.localEulerAngles = rotation;

			pageIndex ++;
			now_position += itemWidth;
		}
	}

	/// <summary>
	/// Searches every initialized button, not only the shown ones, and returns the first match or
	/// null.
	/// </summary>
	public MainMenuButton GetButton( GlobalEnum.MainMenus menu )
	{
		foreach( MainMenuButton button in mMainMenuList ) {
			if( button.m_Menu == menu ) {
				return button;
			}
		}

		return null;
	}

	private void OnMainMenuSelected( GlobalEnum.MainMenus selectedMenu, bool bSelected )
	{
		// The other shown buttons are unselected only when the contents object accepts the
		// selection.
		if( mContents.MainMenuSelected(selectedMenu, bSelected) ) {
			for( int i=0; i<mActiveMainMenuList.Count; i++ ) {
				if( mActiveMainMenuList[i].m_Menu != selectedMenu ) {
					mActiveMainMenuList[i].Unselect(false);
				}
			}
		}
	}

	public void SelectMainMenuButton( bool bSelelct, GlobalEnum.MainMenus mainMenu )
	{
		// Acts only on the first matching button that is currently shown.
		foreach( MainMenuButton button in mActiveMainMenuList ) {
			if( button.m_Menu == mainMenu ) {
				if( bSelelct ) { 
					button.Select(false);
				} else {
					button.Unselect(false);
				}
				break;
			}
		}
	}

	public void BlockButton( bool block, GlobalEnum.MainMenus mainMenu)
	{
		foreach( MainMenuButton button in mActiveMainMenuList ) {
			if( button.m_Menu == mainMenu ) {
				button.BlockButton(block, true);
				break;
			}
		}
	}												  

	public void EnableInputAll( bool bEnable )
	{
		foreach( MainMenuButton button in mActiveMainMenuList ) {
			button.EnableInput(bEnable);
		}
	}

}
