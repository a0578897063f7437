/*
 * Runs the sub-menu bar, made of pooled menu buttons, one dedicated chip button, separator lines
 * and a back button, for whichever MenuContentsBase activated it. DoInit must run first: it builds
 * the chip button, pre-fills a pool of 20 buttons and creates 4 separators. InitMenus turns a menu
 * list into buttons. ActiveSubMenu records the wanted order and, unless that order matches the
 * previous one, animates the shown buttons out and then the new ones in. Countdown counters tell
 * the contents once a whole batch of animations has finished. Button clicks can open popups, and
 * popup results refresh buttons or change the contents' music list type. Close animates the
 * buttons away and returns the pooled ones.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUI_SubMenu : UnityBehaviour
{
    /// <summary>
    /// Serves both as the number of separators created up front and as the divisor for button
    /// width. The layout therefore always gives each button a quarter of (h - margin), however many
    /// buttons are active.
    /// </summary>
    const int DEFAULT_BUTTON_COUNT = 4;
    const int DEFAULT_BUTTON_POOL = 20;

    public GameObject BackgroundPanel;
    public string SubMenuButtonPrefabName;

    public string SubMenuChipButtonPrefabName;

    public string SubMenuSeparateLinePrefabName;

    public BackButtonControl m_BackButton;

    /// <summary>
    /// Holds every button built by InitMenus, including the chip button when it is listed. Buttons
    /// are only returned to the pool from here once a Close completes.
    /// </summary>
    List<SubMenuButton> mSubMenuList = new List<SubMenuButton>();
    /// <summary>
    /// The subset currently shown, in mPreSubMenus order. Layout, animation, selection and blocking
    /// all iterate this list.
    /// </summary>
    List<SubMenuButton> mActiveSubMenuList = new List<SubMenuButton>();

    DRATERIA_GameObjectPool mButtonPool;
    List<GameObject> mSeparateLineList = new List<GameObject>();
    /// <summary>
    /// Set whenever the pool has to instantiate a new button, so that EZCamera.Sort runs once after
    /// InitMenus rather than per object.
    /// </summary>
    bool mNeedSort = false;

    /// <summary>
    /// The last menu set requested through ActiveSubMenu. It is used to skip identical requests and
    /// is reset to null by Close.
    /// </summary>
    GlobalEnum.SubMenus[] mPreSubMenus = null;

    private MenuContentsBase mContents = null;

    public string m_clickAudioName;
    public string m_backAudioName; 

    private SubMenuButton m_ChipButton;

    private Transform mOriginalParent = null;

    public void DoInit()
    {
        m_BackButton.Initialize();
        // The chip button is instantiated once and never pooled. InitMenus reuses this same object
        // whenever ChipSelect is listed.
        GameObject button = GUI_Base.InstantiateScale(this.gameObject, GUI_Base.PrefabLoad(SubMenuChipButtonPrefabName)) as GameObject;
        m_ChipButton = button.GetComponent<SubMenuButton>();
        button.SetActiveRecursively(false);

        // Close reparents the bar back to this transform.
        mOriginalParent = transform.parent;

        mOriginalParent = transform.parent;

        GameObject resource = GUI_Base.PrefabLoad(SubMenuButtonPrefabName);
        mButtonPool = new DRATERIA_GameObjectPool(resource, OnNeedInstantiate);
        // Each pre-made button passes through OnNeedInstantiate and so sets mNeedSort. The flag is
        // reset just after, because DoInit sorts once at its end.
        for (int i = 0; i < DEFAULT_BUTTON_POOL; i++)
        {
            mButtonPool.Release(OnNeedInstantiate(resource));
        }
        mNeedSort = false;

        // pre-instantiate the separate lines.
        GameObject sepPrefab = GUI_Base.PrefabLoad(SubMenuSeparateLinePrefabName);
        for (int i = 0; i < DEFAULT_BUTTON_COUNT; i++)
        {
            mSeparateLineList.Add(CreateSeparateLine(sepPrefab));
        }

        EZCamera.Sort();
    }

    protected override void DoOnDestroy()
    {
        base.DoOnDestroy();

        Debug.Log("--- Destroy GUI_SubMenu");
        // Pooled buttons go with the pool, and separators are destroyed here. The chip button is
        // destroyed immediately because it is not pooled.
        mButtonPool.Destroy();

        for(int i=0; i<mSeparateLineList.Count; i++)
        {
            if(mSeparateLineList[i] != null)
            {
                Destroy(mSeparateLineList[i]);
            }
        }

        mSeparateLineList.Clear();


        if(m_ChipButton != null)
        {
            DestroyImmediate(m_ChipButton.gameObject);
        }

    }
		
    /// <summary>
    /// Callback the pool uses when it has nothing left to hand out. New buttons are parented under
    /// this object.
    /// </summary>
    private GameObject OnNeedInstantiate(GameObject prefab)
    {        
        mNeedSort = true;
        return GUI_Base.InstantiateScale(this.gameObject, prefab) as GameObject;
    }

    public void InitMenus(List<GlobalEnum.SubMenus> menuList)
    {
        // Clearing only drops the references. Pooled buttons go back to the pool only through
        // OnCloseSubMenu after Close.
        mSubMenuList.Clear();
        foreach (GlobalEnum.SubMenus menu in menuList)
        {
            // ChipSelect gets the dedicated chip button. Every other menu takes a button from the
            // pool.
            if (menu == GlobalEnum.SubMenus.ChipSelect)
            {
                // 체프 게임은 특수하게 메뉴를 만든다.
                GameObject go_Chip = m_ChipButton.gameObject;
                go_Chip.name = menu.ToString();
                SubMenuButton button = go_Chip.GetComponent<SubMenuButton>();
                button.Init(menu);
                go_Chip.SetActiveRecursively(false);

                mSubMenuList.Add(button);
            }
            else
            {
                GameObject go = mButtonPool.POP();
                go.name = menu.ToString();
                SubMenuButton button = go.GetComponent<SubMenuButton>();
                button.Init(menu);
                // Buttons stay inactive after InitMenus. They become visible only when
                // DelayedActive plays their activation animation.
                go.SetActiveRecursively(false);

                mSubMenuList.Add(button);
            }
            
        }

        // EZCamera.Sort runs only if the pool had to create buttons during this call.
        if (mNeedSort == true)
        {
            EZCamera.Sort();
            mNeedSort = false;
        }
    }

    GameObject CreateSeparateLine(GameObject sepLinePrefab)
    {
        GameObject go = GUI_Base.InstantiateScale(this.gameObject, sepLinePrefab) as GameObject;
        go.name = "SubMenuSeparate";
        go.SetActiveRecursively(false);
        return go;
    }

    /// <summary>
    /// Asking for an index past the end creates and appends one new line. RepositioningButtons asks
    /// for indices in order 0, 1, 2 and so on, so each miss adds exactly the next line. For
    /// example, with 4 lines, index 4 creates the fifth.
    /// </summary>
    GameObject GetSeparateLine(int index)
    {
        if (index >= mSeparateLineList.Count)
        {
            GameObject resource = GUI_Base.PrefabLoad(SubMenuSeparateLinePrefabName);
            GameObject go = CreateSeparateLine(resource);
            mSeparateLineList.Add(go);
            return go;
        }
        return mSeparateLineList[index];
    }


    public void Close()
    {
        if(m_BackButton != null)
        {
            m_BackButton.Close();
        }
        

        // mCloseCount counts the deactivation animations still running. Each one finishing calls
        // OnCloseSubMenu. With no active buttons, the direct call below still releases the pool.
        mCloseCount = mActiveSubMenuList.Count;
        for(int i=0; i< mActiveSubMenuList.Count; i++ )
        {
            mActiveSubMenuList[i].PlayDeactiveAnim(OnCloseSubMenu);
        }

        m_BackButton.DeactiveButton();

        
        if(mCloseCount == 0) OnCloseSubMenu(null);

        mPreSubMenus = null;
        mContents = null;

        // The active list is cleared while animations may still be running. The release in
        // OnCloseSubMenu walks mSubMenuList instead, so it does not depend on this list.
        mActiveSubMenuList.Clear();

		gameObject.active = false;
        transform.parent = mOriginalParent;
    }

    private int mCloseCount = 0;
    /// <summary>
    /// Returns the buttons once the last animation reports. The &lt;= test also covers the direct
    /// null call from Close, where the count drops from 0 to -1.
    /// </summary>
    void OnCloseSubMenu(SubMenuButton button)
    {
        mCloseCount--;

        // Releases every button to the pool except the chip button, which is only cleared.
        if(mCloseCount <= 0)
        {
            for (int i = 0; i < mSubMenuList.Count; i++ )
            {
                if (mSubMenuList[i] != null && mSubMenuList[i].gameObject != null)
                {
                    // 리스트에 있는 버튼을 모두 릴리즈 한다.
                    mSubMenuList[i].Clear();
                    // The chip button is only cleared, never released, because it does not belong
                    // to the pool.
                    if (mSubMenuList[i] != m_ChipButton)
                        mButtonPool.Release(mSubMenuList[i].gameObject);
                }
            }
            mSubMenuList.Clear();
        }
    }

    /// <summary>
    /// Returns false and changes nothing but mContents when the new array has the same length and
    /// the same entries in the same order. For example, [KeySelect, SpeedSelect] after
    /// [SpeedSelect, KeySelect] matches 0 of 2 and reactivates. A null array or a first call always
    /// proceeds.
    /// </summary>
    public bool ActiveSubMenu(MenuContentsBase contents, GlobalEnum.SubMenus[] submenuList)
    {
        mContents = contents;

        if (mPreSubMenus != null && submenuList!= null && mPreSubMenus.Length == submenuList.Length)
        {
            // 현 메뉴와 이전 메뉴가 같다면 패스해버린다.
            int count = 0;
            for (int i = 0; i < submenuList.Length; i++)
            {
                if (mPreSubMenus[i] == submenuList[i])
                {
                    count++;
                }
            }

            if (count == submenuList.Length)
            {
                return false;
            }
        }


        gameObject.active = true;
        mPreSubMenus = submenuList;
        // Starts the swap chain. The current buttons animate out, then OnMenuDeactiveHandler calls
        // activeSubMenuInternal to bring in the new set.
        DeactiveSubMenu();
        return true;
    }

    void activeSubMenuInternal()
    {
        mActiveSubMenuList.Clear();

        // With nothing to show, the contents are told at once that activation is finished.
        if (mPreSubMenus == null || mPreSubMenus.Length <= 0)
        {
            mContents.OnSubMenuActivation(true, true);
            return;
        }

        foreach (GlobalEnum.SubMenus subMenu in mPreSubMenus)
        {
            // Every entry must have been built by InitMenus. Otherwise GetButton logs an error and
            // returns null.
            mActiveSubMenuList.Add(GetButton(subMenu));
        }

        RepositioningButtons();

        if (mActiveSubMenuList.Count > 0)
        {
            StartCoroutine(DelayedActive(true));
        }
        else
        {
            mContents.OnSubMenuActivation(true, true);
        }
        
    }

    public void SelectSubMenuButton(bool bSelect, GlobalEnum.SubMenus subMenu)
    {
        // Only the matching button follows bSelect. All the others are unselected.
        foreach (SubMenuButton button in mActiveSubMenuList)
        {
            if(button.m_Menu == subMenu)
            {
                if (bSelect) button.Select(false);
                else button.Unselect(false);
            }
            else
                button.Unselect(false);
        }
    }

    private SubMenuButton GetButton(GlobalEnum.SubMenus subMenu)
    {
        // Linear search that returns the first button built for that menu.
        foreach (SubMenuButton button in mSubMenuList)
        {
            if (button.m_Menu == subMenu)
            {
                return button;
            }
        }
        Debug.LogError("NULL");
        return null;
    }

    public void DeactiveSubMenu()
    {
        if (mActiveSubMenuList.Count <= 0)
        {
            activeSubMenuInternal();
            return;
        }

        StartCoroutine(DelayedActive(false));
    }

    void OnMenuActiveHandler(SubMenuButton button)
    {
        // Counts down the activation animations. Only the last one to finish notifies the contents
        // and re-enables input on every shown button.
        mActiveCount--;
        if (mActiveCount <= 0)
        {
            mContents.OnSubMenuActivation(true, true);
            for (int i = 0; i < mActiveSubMenuList.Count; i++)
            {
                mActiveSubMenuList[i].EnableInput(true);
            }
        }
        
    }

    int mActiveCount = 0;
    int mDeactiveCount = 0;
    void OnMenuDeactiveHandler(SubMenuButton button)
    {
        // When the last button is out, the contents hear that deactivation is done before the new
        // set is built, and activation follows immediately.
        mDeactiveCount--;
        if (mDeactiveCount <= 0)
        {
            mContents.OnSubMenuActivation(false, true);

            for (int i = 0; i < mActiveSubMenuList.Count; i++)
            {
                mActiveSubMenuList[i].EnableInput(true);
            }
            activeSubMenuInternal();
        }
    }

    IEnumerator DelayedActive(bool active)
    {
        // Both counters start at the batch size. A given run uses only one of them, depending on
        // direction.
        mActiveCount = mDeactiveCount = mActiveSubMenuList.Count;

        // Animations are staggered 0.1 s apart when the option is on. For example, three buttons
        // start at 0, 0.1 and 0.2 s, and with the option off they all start together.
        float fWaitForSeconds = GlobalData.Instance.OptionAnimation == true ? 0.1f : 0f;

        mContents.OnSubMenuActivation(active, false);

        // Separator 0 is the left-margin line placed by RepositioningButtons, so line i+1 is the
        // one to the right of button i. Those lines must already exist, which RepositioningButtons
        // ensures.
        int sepIndex = 1;

        int nCount = mActiveSubMenuList.Count;
        for (int i = 0; i < nCount; i++)
        {
            // Input stays off during the animation. The completion handlers turn it back on once
            // the whole batch finishes.
            mActiveSubMenuList[i].EnableInput(false);
            if (active)
            {
                mSeparateLineList[sepIndex].SetActiveRecursively(true);
                mActiveSubMenuList[i].PlayActiveAnim(OnMenuActiveHandler, OnSubMenuSelected);
            }
            else
            {
                mSeparateLineList[sepIndex].SetActiveRecursively(false);
                mActiveSubMenuList[i].PlayDeactiveAnim(OnMenuDeactiveHandler);
            }
            sepIndex++;

            yield return new WaitForSeconds(fWaitForSeconds);
        }
    }

    public float GetPanelHeight()
    {
        SpriteRoot sprite = BackgroundPanel.GetComponent<SpriteRoot>();
        if (sprite != null)
        {
            // Converts the sprite height into screen units by dividing by the perspective scale at
            // the panel's depth.
            return sprite.height/ EZCamera.GetPerspectiveScale(sprite.transform.position.z);
        }
        return 0;
    }

    void RepositioningButtons()
    {
        if (mActiveSubMenuList.Count <= 0)
        {
            return;
        }

        // w is the smaller screen dimension and h is the smaller base size times the camera scale.
        // Layout starts from the left edge, -w/2.
        float w = Mathf.Min(Screen.height, Screen.width);
        float h = Mathf.Min(EZCamera.StaticBaseSize.y, EZCamera.StaticBaseSize.x)*EZCamera.CameraScale; 

        float startX = w * -0.5f;
        // When the screen is wider than h, the row is centred. For example, w = 720 and h = 640
        // gives startX = -360 + 40 = -320.
        if (w > h)
        {
            startX += (w - h) * 0.5f;
        }
        float margin = BackButtonControl.BACK_BUTTON_MARGIN * EZCamera.CameraScale;
        
        // submenu margin        
        int sepIndex = 0;
        GameObject go = GetSeparateLine(sepIndex);
        Vector3 pos = go.transform.localPosition;
        pos.x = (startX+margin)* EZCamera.GetPerspectiveScale(go.transform.position.z);
        go.transform.localPosition = pos;
        go.SetActiveRecursively(true);

        sepIndex = 1;

        startX += margin;
        // For example, with h = 640 and a margin of 40, each slot is 150 wide. The first button is
        // centred at startX + 75, and its right-hand separator sits at startX + 150.
        float width = (h - margin) / DEFAULT_BUTTON_COUNT;
        for (int i = 0; i < mActiveSubMenuList.Count; i++)
        {
            SubMenuButton button = mActiveSubMenuList[i];
            Vector3 posButton = button.transform.localPosition;
            posButton.x = (startX + width*0.5f) * EZCamera.GetPerspectiveScale(button.transform.position.z);
            posButton.y = 0;
            button.transform.localPosition = posButton;

            Vector3 angle = button.transform.localEulerAngles;
            // Each button is turned to the current orientation angle so that it stays upright when
            // the popup layout rotates.
            angle.z = GlobalData.Instance.GetOrientationAngle();
            button.transform.localEulerAngles = angle;

            startX += width;
            // 다음 separateline을 셋팅.
            go = GetSeparateLine(sepIndex);
            pos = go.transform.localPosition;
            pos.x = (startX) * EZCamera.GetPerspectiveScale(go.transform.position.z);
            go.transform.localPosition = pos;
            sepIndex ++;
        }

    }

    void OnSubMenuSelected(SubMenuButton button, GlobalEnum.SubMenus selectedMenu, bool bSelected)
    {
        // Acts like a radio group: every other shown button is unselected before the contents are
        // told.
        for (int i = 0; i < mActiveSubMenuList.Count; i++)
        {
            if (mActiveSubMenuList[i].m_Menu != selectedMenu)
            {
                mActiveSubMenuList[i].Unselect(false);
            }

        }

        mContents.SubMenuSelected(selectedMenu, bSelected);

        PopupControl.Kind open_Kind;
        SubMenuToPopupKind(button.m_Menu, out open_Kind );
        switch(open_Kind)
        {
            case PopupControl.Kind.Filter_0:
            case PopupControl.Kind.Filter_1:
            case PopupControl.Kind.Filter_2:
                // Filter menus always count as selected, so clicking a filter button opens its
                // popup even when the click toggled it off.
                bSelected = true;
                break;
        }

        DoSubMenuAction(button, bSelected);             // 서브메뉴버튼을 누르면 이후 동작, 팝업창 오픈까지 여기
    }

    private void DoSubMenuAction(SubMenuButton button, bool bSelected)
    {
        if(button == null)
        {
            Debug.LogWarning("DoSubMenuAction: button is null! Why?");
            return;
        }
        PopupControl.Kind popupKind;
        bool isPopup = SubMenuToPopupKind(button.m_Menu, out popupKind);
        // Menus with a popup play no click sound here, and their popup opens only when the button
        // is selected.
        if (isPopup == false)
        {
            // Menus with no popup get the click sound here.
            PB_Audio.PlaySound(m_clickAudioName);
        }

        if (isPopup == true && bSelected == true)
        {
            PopupBackground popup = GUI_Main.Instance.Popup(popupKind, ContentsControl.CONTENTS_POSITION, OnPopupNotify);
            // The popup is opened with no parameters. Its result comes back through OnPopupNotify.
            popup.UpdateParam(null);
        }    
    }

    private bool SubMenuToPopupKind(GlobalEnum.SubMenus _eSubMenu, out PopupControl.Kind _eOut)         // subMenu를 popup 뛰우는 식으로 바꾸기
    {
        switch (_eSubMenu)
        {
        case GlobalEnum.SubMenus.KeySelect:
            _eOut = PopupControl.Kind.KeySelect;
            return true;

        case GlobalEnum.SubMenus.DifficultySelect:
            _eOut = PopupControl.Kind.DifficultySelect;
            return true;

        case GlobalEnum.SubMenus.SpeedSelect:
            _eOut = PopupControl.Kind.SpeedSetting;
            return true;

        case GlobalEnum.SubMenus.ChipSelect:
            _eOut = PopupControl.Kind.Chip;
            return true;

        case GlobalEnum.SubMenus.FILTER0:
            _eOut = PopupControl.Kind.Filter_0;
            return true;
        case GlobalEnum.SubMenus.FILTER1:
            _eOut = PopupControl.Kind.Filter_1;
            return true;
        case GlobalEnum.SubMenus.FILTER2:
            _eOut = PopupControl.Kind.Filter_2;
            return true;

        default:
            _eOut = PopupControl.Kind.None;
            // Menus with no popup get the click sound in DoSubMenuAction.
            return false;
        }
    }

    // 팝업 클릭 버튼에 의한 버튼으로 이렇게 만들어 주기만 한다.
    void OnPopupNotify(int btnIndex, PopupControl.Kind popupKind)
    {
        GlobalEnum.SubMenus subMenu;
        // Unmapped kinds yield None, for which GetButton logs an error and returns null.
        // ButtonRefresh tolerates that null.
        bool isSubMenu = PopupKindToSubMenu(popupKind, out subMenu);

        // A btnIndex of -1 on a non-filter popup only refreshes its button. On a filter popup, a
        // filter button is selected from the current global request type: BASIC+ALL gives
        // MUSICLIST_All, FILTER gives FILTER1, BOUGHT or HIDDEN or BASIC+FREE gives FILTER2, and
        // any other BASIC gives FILTER0.
        if (btnIndex == -1)
        {
            switch (popupKind)
            {
            case PopupControl.Kind.Filter_0:
            case PopupControl.Kind.Filter_1:
            case PopupControl.Kind.Filter_2:
                break;

            default:
                ButtonRefresh(subMenu, IsButtonClose(popupKind));
                return;
            }

            if (GlobalData.Instance.g_eRequestMusiclistType == GlobalEnum.REQUEST_MUSICLIST_TYPE.BASIC 
                && GlobalData.Instance.g_eRequestMusiclistBasicType == MUSIC_LIST_TYPE.ALL)                            // 전체 --> ALL
            {
                // Both lookups must succeed here. Unlike ButtonRefresh, this path uses the result
                // without a null check.
                SubMenuButton btn = GetButton(GlobalData.Instance.MenuSubSelected);
                btn.Unselect(false);
                btn = GetButton(GlobalEnum.SubMenus.MUSICLIST_All);
                btn.Select(false);
            }
            else if (GlobalData.Instance.g_eRequestMusiclistType == GlobalEnum.REQUEST_MUSICLIST_TYPE.FILTER)         //Filter --> Filter
            {
                SubMenuButton btn = GetButton(GlobalData.Instance.MenuSubSelected);
                btn.Unselect(false);
                btn = GetButton(GlobalEnum.SubMenus.FILTER1);
                btn.Select(false);
            }
            else if (GlobalData.Instance.g_eRequestMusiclistType == GlobalEnum.REQUEST_MUSICLIST_TYPE.BOUGHT ||            
                     GlobalData.Instance.g_eRequestMusiclistType == GlobalEnum.REQUEST_MUSICLIST_TYPE.HIDDEN)            // Bought --> Bought
            {
                SubMenuButton btn = GetButton(GlobalData.Instance.MenuSubSelected);
                btn.Unselect(false);
                btn = GetButton(GlobalEnum.SubMenus.FILTER2);
                btn.Select(false);
            }
            else if (GlobalData.Instance.g_eRequestMusiclistType == GlobalEnum.REQUEST_MUSICLIST_TYPE.BASIC
                && GlobalData.Instance.g_eRequestMusiclistBasicType == MUSIC_LIST_TYPE.FREE)                             // Free --> Bought
            {
                SubMenuButton btn = GetButton(GlobalData.Instance.MenuSubSelected);
                btn.Unselect(false);
                btn = GetButton(GlobalEnum.SubMenus.FILTER2);
                btn.Select(false);
            }                                                                                                            //ELse --> Filter0
            else if (GlobalData.Instance.g_eRequestMusiclistType == GlobalEnum.REQUEST_MUSICLIST_TYPE.BASIC)
            {
                SubMenuButton btn = GetButton(GlobalData.Instance.MenuSubSelected);
                btn.Unselect(false);
                btn = GetButton(GlobalEnum.SubMenus.FILTER0);
                btn.Select(false);
            }
        }
        else
        {
            // Any other index refreshes the button. Only kinds whose mapping returns true (key,
            // difficulty and the filters) report a new list type to the contents.
            ButtonRefresh(subMenu, IsButtonClose(popupKind));
            if (isSubMenu == true)
            {
                mContents.ChangedMusicListType(subMenu);
            }
        }     
    }

    private bool PopupKindToSubMenu(PopupControl.Kind _ePopupKind, out GlobalEnum.SubMenus _eOut)
    {
        switch (_ePopupKind)
        {
        case PopupControl.Kind.KeySelect:
            _eOut = GlobalEnum.SubMenus.KeySelect;
            return true;

        case PopupControl.Kind.DifficultySelect:
            _eOut = GlobalEnum.SubMenus.DifficultySelect;
            return true;

        // Speed and chip popups still map to a menu, so their button gets refreshed, but the false
        // return keeps them from changing the list type.
        case PopupControl.Kind.SpeedSetting:
            _eOut = GlobalEnum.SubMenus.SpeedSelect;
            return false;

        case PopupControl.Kind.Chip:
            _eOut = GlobalEnum.SubMenus.ChipSelect;
            return false;

        case PopupControl.Kind.Filter_0:
            _eOut = GlobalEnum.SubMenus.FILTER0;
            return true;

        case PopupControl.Kind.Filter_1:
            _eOut = GlobalEnum.SubMenus.FILTER1;
            return true;

        case PopupControl.Kind.Filter_2:
            _eOut = GlobalEnum.SubMenus.FILTER2;
            return true;

        default:
            _eOut = GlobalEnum.SubMenus.None;
            return false;
        }
    }

    private bool IsButtonClose(PopupControl.Kind _ePopupKind)               // 하나의 팝업으로 결국 그냥 필터이므로 버튼창 그대로 유지하도록 변경
    {
        // Every kind closes its button except the three filters, whose buttons keep their position
        // and selection.
        var isClose = true;

        switch (_ePopupKind)
        {
        case PopupControl.Kind.Filter_0:
        case PopupControl.Kind.Filter_1:
        case PopupControl.Kind.Filter_2:
            isClose = false;
            break;
        }

        return isClose;
    }
				
    private void BlockPopupButtons(bool bBlock)
    {
        // Blocks or unblocks the four popup menus. Each one is affected only if it is among the
        // shown buttons.
        BlockButton(bBlock, GlobalEnum.SubMenus.KeySelect);
        BlockButton(bBlock, GlobalEnum.SubMenus.DifficultySelect);
        BlockButton(bBlock, GlobalEnum.SubMenus.SpeedSelect);
        BlockButton(bBlock, GlobalEnum.SubMenus.ChipSelect);
    }
			
    private void ButtonRefresh(GlobalEnum.SubMenus subMenu, bool close)
    {
        SubMenuButton button = this.GetButton(subMenu);
        if (button != null)
        {
            button.RefreshButton();
            // A closing popup resets the button's position and unselects it. Filter buttons are
            // only refreshed.
            if (close == true)
            {
                button.ResetPosition();
                button.Unselect();
            }
        }
    }

    public void BackButtonState(bool useBack)
    {
        Debug.Log("BackButtonState");
        m_BackButton.ActiveButton(useBack, OnBackButtonClicked);
    }

    public void BackButtonState(BackButtonControl.eBackBtnState state)
    {
        Debug.Log("BackButtonState");
        m_BackButton.ActiveButton(state, OnBackButtonClicked);
    }

    void OnBackButtonClicked(bool isHome)
    {
        PB_Audio.PlaySound(m_backAudioName);

        // Home resets the active contents and switches to the Home GUI. Otherwise the current
        // contents handle the back action.
        if (isHome == true)
        {
            GlobalData.Instance.g_ActiveContents = GlobalEnum.ContentsSub.None;      //메뉴 가장 처음으로 갈때 다른 풀다운창 전부 초기화 해주기
            GUI_Main.Instance.ActiveGUI(GlobalEnum.GUIType.Home, true);
        }
        else
        {
            mContents.BackButtonClicked();
        }
    }

    public void BlockButton(bool block, GlobalEnum.SubMenus subMenu)
    {
        // Only the first shown button with that menu is changed. Buttons that are not active are
        // never touched.
        foreach (SubMenuButton button in mActiveSubMenuList)
        {
            if (button.m_Menu == subMenu)
            {
                button.BlockButton(block, false);
                break;
            }
        }
    }

    public void EnableInputAll(bool bEnable)
    {
        foreach (SubMenuButton button in mActiveSubMenuList)
        {
            button.EnableInput(bEnable);
        }
    }

}
