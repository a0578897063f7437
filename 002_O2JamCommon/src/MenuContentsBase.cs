/*
 * Base behaviour for a menu content panel that slides in and out and tracks which main and sub
 * menu are selected inside it. ActiveContents stores the menu objects and parent position and
 * calls ContentsInit; activeInternal then sets the navigator title, enables the object, calls
 * PreActive and starts the slide-in, whose end handler calls PostActive only while the game server
 * is connected. DeactiveContent calls PreDeactive, resets selection state and remembered sub
 * menus, then after the slide-out, or at once, disables the object and calls PostDeactive.
 * Selection and back input are ignored while either menu's activation animation is running.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using BRIVONOR;

[RequireComponent(typeof(EZAnimate))]
public class MenuContentsBase : UnityBehaviour 
{
	public GlobalEnum.ContentsSub m_Contents = GlobalEnum.ContentsSub.None;

	protected bool mInit;
	protected Vector3 mParentPos;
	protected ContentsControl mContentsControl;

	[HideInInspector]
	public GUI_MainMenu mMainMenuInstance;
	[HideInInspector]
	public GUI_SubMenu	mSubMenuInstance;
	/// <summary>
	/// Current values are set in OnMainMenuSelected and OnSubMenuSelected and reset to None by
	/// DeactiveContent; previous values are kept across deactivation.
	/// </summary>
	protected GlobalEnum.MainMenus mPrevMainMenu;
	protected GlobalEnum.MainMenus mCurrentMainMenu;
	protected GlobalEnum.SubMenus mPrevSubMenu;
	protected GlobalEnum.SubMenus mCurrentSubMenu;
	protected bool mMainMenuSelected;
	protected bool mSubMenuSelected;
	protected bool mMainMenuActiveDone;
	protected bool mSubMenuActiveDone;

	/// <summary>
	/// Set from the isFinish argument of OnMainMenuActivation and OnSubMenuActivation; while either
	/// is true, MainMenuSelected, SubMenuSelected and BackButtonClicked do nothing.
	/// </summary>
	protected bool mMainMenuAnimating;
	protected bool mSubMenuAnimating;

	protected bool mIsActive;
	/// <summary>
	/// When true, activation enables the whole hierarchy; when false only this GameObject is set
	/// active.
	/// </summary>
	public bool m_ActiveChild = true;

	/// <summary>
	/// Remembers the last sub menu per main menu for UpdateCurrentSubMenu; cleared on every
	/// deactivation.
	/// </summary>
	protected Dictionary<GlobalEnum.MainMenus,GlobalEnum.SubMenus> mMenuStateDic = new Dictionary<GlobalEnum.MainMenus, GlobalEnum.SubMenus>();
	
	protected override void DoStart()
	{
		if (mInit)
			return;
		
		Initialize();
	}

	/// <summary>
	/// The mInit guard makes repeated calls harmless, so Initialize may be called before DoStart
	/// and DoStart then skips it.
	/// </summary>
	protected virtual void Initialize()
	{
		if(mInit) return;

		mInit = true;
	}

	void OnActiveAnimEnd( EZAnimation anim )
	{
		BRIVONOR.ServerType netType = BRIVONOR.ServerType.GameServer;
		// CheckConnected takes the server type by ref; when the game server is not connected the
		// disconnect popup is shown and PostActive is skipped.
		if ( !BRIVONOR.Singleton<Network>.Instance.CheckConnected(ref netType) )
		{
			GUI_Main.Instance.OnServerDisconnectOK( 0 , PopupControl.Kind.Alert );
		}
		else
		{
			PostActive();
		}
	}
	
	void OnDeactiveAnimEnd( EZAnimation anim )
	{
		Debug.Log ("OnDeactiveAnimEnd");
		// The object is disabled before PostDeactive, so overrides run on an inactive object.
		gameObject.SetActiveRecursively(false);
		PostDeactive();
	}

	public bool IsThis(GlobalEnum.ContentsSub contents)
	{
		if(contents == m_Contents) return true;
		return false;
	}

	protected virtual void ContentsInit() {}

	protected virtual void PreActive() {}
	protected virtual void PostActive() {}
	/// <summary>
	/// Only stores references and calls ContentsInit; showing the panel is done by activeInternal.
	/// </summary>
	public void ActiveContents(GUI_MainMenu mainMenu, GUI_SubMenu subMenu, Vector3 parentPos)
	{
		mMainMenuInstance = mainMenu;
		mSubMenuInstance = subMenu;

		mParentPos = parentPos;
		
		ContentsInit();

	}

	protected void activeInternal()
	{
		if(m_Contents == GlobalEnum.ContentsSub.MusicSelect)
		{
			switch(mCurrentMainMenu)
			{
			case GlobalEnum.MainMenus.MUSICLIST_MusicList:
				// When either ticket timer has time left, the larger one is shown, the event time
				// winning a tie. Example: 1 day 3 hours 20 minutes becomes 1, the DAY text, 3, the
				// HOURS text, 20, the MINUTES text; with 0 days the day part is left out.
				if(GUI_Main.Instance.RemainTicketTime.TotalSeconds > 0 || GUI_Main.Instance.EventTicketTime.TotalSeconds > 0)
				{
					if(GUI_Main.Instance.RemainTicketTime > GUI_Main.Instance.EventTicketTime)
					{
						var day = (int)GUI_Main.Instance.RemainTicketTime.TotalDays;
						var hour = GUI_Main.Instance.RemainTicketTime.Hours;
						var min = GUI_Main.Instance.RemainTicketTime.Minutes;
						string strResult;
						if( day == 0 ) strResult = hour + GlobalData.GetString(StringDataEnum.UITEXT.HOURS) + min + GlobalData.GetString(StringDataEnum.UITEXT.MINUTES);
						else strResult = day + GlobalData.GetString(StringDataEnum.UITEXT.DAY) + hour + GlobalData.GetString(StringDataEnum.UITEXT.HOURS) + min + GlobalData.GetString(StringDataEnum.UITEXT.MINUTES);
						GUI_Main.Instance.ShowNavigator(string.Format(GlobalData.GetString(StringDataEnum.UITEXT.REMAINING_TIME), strResult));
					}
					else
					{
						var day = (int)GUI_Main.Instance.EventTicketTime.TotalDays;
						var hour = GUI_Main.Instance.EventTicketTime.Hours;
						var min = GUI_Main.Instance.EventTicketTime.Minutes;
						string strResult;
						if( day == 0 ) strResult = hour + GlobalData.GetString(StringDataEnum.UITEXT.HOURS) + min + GlobalData.GetString(StringDataEnum.UITEXT.MINUTES);
						else strResult = day + GlobalData.GetString(StringDataEnum.UITEXT.DAY) + hour + GlobalData.GetString(StringDataEnum.UITEXT.HOURS) + min + GlobalData.GetString(StringDataEnum.UITEXT.MINUTES);
						GUI_Main.Instance.ShowNavigator(string.Format(GlobalData.GetString(StringDataEnum.UITEXT.REMAINING_FREE_TIME), strResult));
					}
				}
				else GUI_Main.Instance.ShowNavigator(GlobalData.GetString(m_Contents));
				break;
			default:
				GUI_Main.Instance.ShowNavigator(GetNavigationTitle(mCurrentMainMenu, mCurrentSubMenu));
				break;
			}
		}
		else GUI_Main.Instance.ShowNavigator(GlobalData.GetString(m_Contents));		mIsActive = true;
		// By here mIsActive is already true for every content type; the object is enabled before
		// PreActive so the override works on an active object.
		if(m_ActiveChild)
			gameObject.SetActiveRecursively(true);
		else
			gameObject.active = true;
		
		
		
		PreActive();

		// Portrait and landscape pass swapped integer arguments to AnimateScreenInOut; both use
		// the same easing and 0.3f value from mParentPos and end in OnActiveAnimEnd.
		if (GlobalData.Instance.CurrentDisplay == ScreenOrientation.Portrait)
		{
			AnimateScreenInOut.Do( gameObject , 1, 0, true , 
			                  mParentPos,
			                  ContentsControl.CONTENT_SIZE , 
			                  EZAnimation.GetInterpolator( EZAnimation.EASING_TYPE.Elastic_OutEnd ),
			                  0.3f, 0.0f , null , OnActiveAnimEnd );
		}
		else
		{
			AnimateScreenInOut.Do( gameObject , 0, 1, true , 
			                  mParentPos,
			                  ContentsControl.CONTENT_SIZE , 
			                  EZAnimation.GetInterpolator( EZAnimation.EASING_TYPE.Elastic_OutEnd ),
			                  0.3f, 0.0f , null , OnActiveAnimEnd );
		}
	}

	public void DeactiveContent()
	{
		DeactiveContent(false);
	}

	public void DeactiveContent(bool noAnimation)
	{
		// PreDeactive runs while the selection state is still intact, before it is reset below.
		PreDeactive();
		
		mCurrentMainMenu = GlobalEnum.MainMenus.None;
		mCurrentSubMenu = GlobalEnum.SubMenus.None;
		mMainMenuSelected = false;
		mSubMenuSelected = false;
		mMainMenuActiveDone = false;
		mSubMenuActiveDone = false;
		mIsActive = false;
		mMenuStateDic.Clear();
		// Without animation OnDeactiveAnimEnd runs synchronously, so the object is disabled and
		// PostDeactive has run before this method returns.
		if(noAnimation)
		{
			Debug.Log ("NO! SCREEN IN OUT");
			OnDeactiveAnimEnd(null);
		}
		else
		{
			Debug.Log ("YES! SCREEN IN OUT");
			Debug.Log ("Parents Pos : " + mParentPos);
			
			if (GlobalData.Instance.CurrentDisplay == ScreenOrientation.Portrait)
			{
				AnimateScreenInOut.Do( gameObject , 1, 0, false , 
				                  mParentPos,
				                  ContentsControl.CONTENT_SIZE , 
				                  EZAnimation.GetInterpolator( EZAnimation.EASING_TYPE.Elastic_OutEnd ),
				                  0.3f, 0.0f , null , OnDeactiveAnimEnd );
			}
			else
			{
				AnimateScreenInOut.Do( gameObject , 0, 1, false , 
				                  mParentPos,
				                  ContentsControl.CONTENT_SIZE , 
				                  EZAnimation.GetInterpolator( EZAnimation.EASING_TYPE.Elastic_OutEnd ),
				                  0.3f, 0.0f , null , OnDeactiveAnimEnd );
			}
		}
	}
	
	protected virtual void PreDeactive() {}
	protected virtual void PostDeactive() {}

	public virtual void ChangedKeyType(){}
	public virtual void ChangedDifficultyType(){}

	public virtual void ChangedMusicListType(GlobalEnum.SubMenus _eSubMenu){}

	public virtual void OnMainMenuActivation( bool bActive, bool isFinish )
	{
		// isFinish false marks the main menu as animating; mMainMenuActiveDone changes only on
		// activation, not on deactivation.
		mMainMenuAnimating = !isFinish;
		
		if ( bActive )
		{
			mMainMenuActiveDone = isFinish;
		}
	}

	public bool MainMenuSelected(GlobalEnum.MainMenus selectedMenu, bool bSelect)
	{
		// Returns false so the caller knows the selection was dropped while a menu was animating.
		if(mMainMenuAnimating || mSubMenuAnimating) return false;

		OnMainMenuSelected( selectedMenu, bSelect );
		
		return true;
	}

	public virtual void OnMainMenuSelected(GlobalEnum.MainMenus selectedMenu, bool bSelect)
	{
		mPrevMainMenu = mCurrentMainMenu;
		// Deselecting stores None as current, and the previous value is overwritten on every call.
		mCurrentMainMenu = bSelect ? selectedMenu : GlobalEnum.MainMenus.None;
		mMainMenuSelected = bSelect;
		
		Debug.Log("PrevMainMenu = " + mPrevMainMenu);
		Debug.Log("CurrentMainMenu = " + mCurrentMainMenu);
	}
	
	public virtual void OnSubMenuActivation(bool bActive, bool isFinish)
	{
		mSubMenuAnimating = !isFinish;

		// While the sub menu animates, the main menu waits and has all its input disabled;
		// mMainMenuInstance must already be set by ActiveContents.
		mMainMenuInstance.WaitSubmenuAnimation = mSubMenuAnimating;
		mMainMenuInstance.EnableInputAll( !mSubMenuAnimating );
		
		if (bActive )
		{
			mSubMenuActiveDone = isFinish;
		}
	}

	public void SubMenuSelected(GlobalEnum.SubMenus selectedMenu, bool bSelect)
	{
		if(mSubMenuAnimating) Debug.Log("mSubMenuAnimating");
		if(mMainMenuAnimating || mSubMenuAnimating) return;
		Debug.Log("CurrentSubMenu = " + mCurrentSubMenu);
		OnSubMenuSelected( selectedMenu, bSelect );
	}

	public virtual void OnSubMenuSelected(GlobalEnum.SubMenus selectedMenu, bool bSelect)
	{
		// None is never copied into mPrevSubMenu: after selecting A, deselecting, then selecting
		// B, the previous sub menu is still A.
		if(mCurrentSubMenu != GlobalEnum.SubMenus.None)
		{
			mPrevSubMenu = mCurrentSubMenu;
		}
		mCurrentSubMenu =  bSelect ? selectedMenu : GlobalEnum.SubMenus.None;
		mSubMenuSelected = bSelect;

		Debug.Log("PrevSubMenu = " + mPrevSubMenu);
		Debug.Log("CurrentSubMenu = " + mCurrentSubMenu);
	}

	public void BackButtonClicked()
	{
		if (mMainMenuAnimating || mSubMenuAnimating) return;

		OnBackButtonClicked();
	}

	public virtual void OnBackButtonClicked()
	{

	}


	protected string GetNavigationTitle(GlobalEnum.MainMenus mainMenu,GlobalEnum.SubMenus subMenu)
	{
		// Keys are the enum type name, value and suffix, e.g.
		// MainMenus_MUSICLIST_MusicList_NAVITEXT; the two texts are joined with " - " only when
		// both are non-empty, otherwise simply concatenated.
		string str = GlobalData.GetString(mainMenu.GetType ().Name + "_" + mainMenu + "_NAVITEXT");
		string str2 = GlobalData.GetString(subMenu.GetType ().Name + "_" + subMenu + "_NAVITEXT");
		if(!string.IsNullOrEmpty(str) && !string.IsNullOrEmpty(str2))
		{
			return str + " - " + str2;
		}
		else
		{
			return str + str2;
		}
	}

	protected void SetSubMenuState(GlobalEnum.MainMenus mainMenu,GlobalEnum.SubMenus subMenu)
	{
		if(mMenuStateDic.ContainsKey(mainMenu))
		{
			mMenuStateDic[mainMenu] = subMenu;
		}
		else
		{
			mMenuStateDic.Add(mainMenu,subMenu);
		}
	}

	protected void UpdateCurrentSubMenu(GlobalEnum.MainMenus mainMenu,GlobalEnum.SubMenus defaultSubmenu)
	{
		Debug.Log("!@##!@#@! UpdateCurrentSubMenu");
		// A main menu seen for the first time records the default, so later calls return it until
		// SetSubMenuState changes it.
		if(mMenuStateDic.ContainsKey(mainMenu))
		{
			mCurrentSubMenu = mMenuStateDic[mainMenu];
		}
		else
		{
			mCurrentSubMenu = defaultSubmenu;
			mMenuStateDic.Add(mainMenu,mCurrentSubMenu);
		}
	}
}
