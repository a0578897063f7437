/*
 * Drives a submenu toggle button. Init decides whether the user may click the menu off again,
 * whether Korean sprites apply, and how the gem price label looks, then calls Initialize, which
 * registers four alpha transitions on EZAnimate and hooks the toggle's value-changed event. Clicks
 * go from OnClicked to the base Select or Unselect, and OnSelected syncs the toggle state, swaps
 * the text sprite and notifies the stored select handler. PlayActiveAnim and PlayDeactiveAnim fade
 * the whole object in or out with input blocked; the transition end callbacks restore input and
 * call the stored end handlers, and a finished deactivation also hides the object.
 */
using UnityEngine;
using System;

// SubMenu Button(KeySelect, ChipSelect, MUSICLIST, ...)
[RequireComponent(typeof(UIStateToggleBtn))]
public class SubMenuButton : ButtonControl
{
    /// <summary>
    /// Callback shapes stored by PlayActiveAnim and PlayDeactiveAnim and invoked from the
    /// transition end callbacks; the select callback also receives the menu and the new selected
    /// flag.
    /// </summary>
    public delegate void deleagteActiveAnimEnd(SubMenuButton button);
    public delegate void deleagteDeactiveEnd(SubMenuButton button);
    public delegate void delegateOnSelect(SubMenuButton button, GlobalEnum.SubMenus selectedMenu, bool bSelected);

    /// <summary>
    /// Init overwrites this and Clear resets it to None; it drives the toggle rule, the sprite name
    /// and the gem price.
    /// </summary>
    [HideInInspector] public GlobalEnum.SubMenus m_Menu; // set in prefabs.
    /// <summary>
    /// The text sprite's animation is switched by name; every use checks for null, so the button
    /// works without it.
    /// </summary>
    public PackedSprite m_SpriteText; // for finding text.
    /// <summary>
    /// This and the price text must be assigned for every menu, because SetGemPrice touches both
    /// renderers in all of its branches.
    /// </summary>
    public SimpleSprite m_GemPriceBackground;
    public FT_Text m_GemPriceText;

    /// <summary>
    /// Set on each PlayDeactiveAnim call and cleared right after it runs once in OnDeactiveAnimEnd.
    /// </summary>
    private deleagteDeactiveEnd mDeactiveEndHandler;
    /// <summary>
    /// Not cleared after use, so it runs again at the end of every later activation until it is
    /// replaced.
    /// </summary>
    private deleagteActiveAnimEnd mActiveEndHandler;
    /// <summary>
    /// Called from OnSelected only while mEnable is true and the caller asks for notification.
    /// </summary>
    private delegateOnSelect mSelectedHandler;

    private Color mOrgTextColor;		// for music title fading.
    private Color mOrgTextOutlineColor;
    private Vector3 mOrgPosition;

    /// <summary>
    /// False for menus that a click cannot unselect: once one is selected, EnableInput refuses to
    /// turn input back on until OnSelected(false) runs.
    /// </summary>
    private bool mEnableToggle = true;

    /// <summary>
    /// Appended to sprite names for the selected look, so ChipSelect becomes ChipSelect_Active.
    /// </summary>
    private readonly string SPRITE_ACTIVE_NAME = "_Active";

    /// <summary>
    /// Transition names registered in Initialize and played by name; the immediate pair is used
    /// when GlobalData.OptionAnimation is false.
    /// </summary>
    private readonly string ACTIVE_ANIM_NAME = "_submenu_active";
    private readonly string DEACTIVE_ANIM_NAME = "_submenu_deactive";
    private readonly string IMMEDIATE_ACTIVE_ANIM_NAME = "_submenu_immediate_active";
    private readonly string IMMEDIATE_DEACTIVE_ANIM_NAME = "_submenu_immediate_deactive";

    /// <summary>
    /// Set in Init; it is true only when the language is Korean and the menu is one of the three
    /// OPTIMIZE menus.
    /// </summary>
    private bool bUseKorean = false;
    /// <summary>
    /// Rewritten on every GetSpriteName call as a side effect, to either _KR or empty.
    /// </summary>
    private string m_RegionCode = String.Empty;

    /// <summary>
    /// Must run before the button is used, since it sets m_Menu, which every other method reads.
    /// </summary>
    public void Init(GlobalEnum.SubMenus subMenu)
    {
        m_Menu = subMenu;
        // The listed menus get mEnableToggle false; any other menu, such as the SORT and FILTER
        // entries, can be clicked again to unselect it.
        switch( m_Menu )
        {
            case GlobalEnum.SubMenus.KeySelect: 
            case GlobalEnum.SubMenus.DifficultySelect:
            case GlobalEnum.SubMenus.SpeedSelect:
            case GlobalEnum.SubMenus.ChipSelect:
            case GlobalEnum.SubMenus.MUSICLIST_All:
            case GlobalEnum.SubMenus.MYALBUM_List:
            case GlobalEnum.SubMenus.MYALBUM_Edit:
            case GlobalEnum.SubMenus.MYALBUM_Play:
            case GlobalEnum.SubMenus.MYINFO_MyInfo:
            case GlobalEnum.SubMenus.MYINFO_STATE:
            case GlobalEnum.SubMenus.STOREMUSIC_Point:
            case GlobalEnum.SubMenus.STOREMUSIC_Gem:
            case GlobalEnum.SubMenus.STOREPOINTGEM_Point:
            case GlobalEnum.SubMenus.STOREPOINTGEM_Gem:
            case GlobalEnum.SubMenus.STOREITEM_Music:
            case GlobalEnum.SubMenus.STOREITEM_Chip:
            case GlobalEnum.SubMenus.INVENTORY_Music:
            case GlobalEnum.SubMenus.INVENTORY_Ticket:
            case GlobalEnum.SubMenus.OPTIMIZE_Preset:
            case GlobalEnum.SubMenus.OPTIMIZE_Play:
            case GlobalEnum.SubMenus.OPTIMIZE_UI:
                mEnableToggle = false;
                break;

            default:
                mEnableToggle = true;
                break;
        }

        if( m_SpriteText != null )
        {
            m_SpriteText.gameObject.active = true;
        }

        // 한국어 처리 -2013.07.15-
        // 튜토리얼을 제외한 해당 UI에서만 한국어 리소스를 사용한다
        bUseKorean = FT_Manager.Language == BRIVONOR.LocalizeType.Korean;
        // Any menu outside the OPTIMIZE group falls back to the default sprites even when the
        // language is Korean.
        if( bUseKorean )
        {
            switch( m_Menu )
            {
                case GlobalEnum.SubMenus.OPTIMIZE_Preset:
                case GlobalEnum.SubMenus.OPTIMIZE_Play:
                case GlobalEnum.SubMenus.OPTIMIZE_UI:
                    break;

                default:
                    bUseKorean = false;
                    break;
            }
        }

        // Starts in the unselected look.
        if( m_SpriteText != null )
            m_SpriteText.PlayAnim( GetSpriteName( false, bUseKorean ) );
        
        // The price and transitions are set up only after m_Menu is final; Initialize returns
        // early if mStart is already set.
        SetGemPrice();
        Initialize();
    }

    /// <summary>
    /// After the base clear, m_Menu is None, so later sprite names fall to the default form None or
    /// None_Active.
    /// </summary>
    public override void Clear()
    {
        base.Clear();
        m_Menu = GlobalEnum.SubMenus.None;
    }

    /// <summary>
    /// Builds the animation name from the menu, an optional option value, an optional _Active and
    /// then the region suffix. For example, DifficultySelect, active and Korean gives
    /// DifficultySelect_{OptionDifficulty}_Active_KR, and the SORT menus insert DESC or ASC from
    /// their GlobalData flag.
    /// </summary>
    private string GetSpriteName( bool bActive, bool bKorean = false /*한국어 처리 -2013.07.15-*/)
    {
        if (bKorean)
        {
            m_RegionCode = "_KR";
        }
        else
        {
            m_RegionCode = String.Empty;
        }

        // Menus not listed here use the plain menu-name form in the final return.
        switch(m_Menu)
        {
            case GlobalEnum.SubMenus.KeySelect:
                // The region suffix is concatenated into the format string itself; it holds no
                // braces, so it passes through literally.
                return string.Format("{0}_{1}{2}" + m_RegionCode, m_Menu.ToString(), GlobalData.Instance.OptionKey.ToString(), (bActive) ? SPRITE_ACTIVE_NAME : string.Empty);

            case GlobalEnum.SubMenus.DifficultySelect:
                return string.Format("{0}_{1}{2}" + m_RegionCode, m_Menu.ToString(), GlobalData.Instance.OptionDifficulty.ToString(), (bActive) ? SPRITE_ACTIVE_NAME : string.Empty);

            case GlobalEnum.SubMenus.SpeedSelect:
                // Speed adds an extra X segment, giving SpeedSelect_X_{OptionSpeed}.
                return string.Format("{0}_X_{1}{2}" + m_RegionCode, m_Menu.ToString(), GlobalData.Instance.OptionSpeed.ToString(), (bActive) ? SPRITE_ACTIVE_NAME : string.Empty);

            case GlobalEnum.SubMenus.ChipSelect:
                return string.Format("{0}{1}" + m_RegionCode, m_Menu.ToString(), (bActive) ? SPRITE_ACTIVE_NAME : string.Empty);

            case GlobalEnum.SubMenus.SORT_Artist:
                return string.Format("{0}_{1}{2}" + m_RegionCode, m_Menu.ToString(), GlobalData.Instance.g_SortDesc_Artist ? "DESC" : "ASC", (bActive) ? SPRITE_ACTIVE_NAME : string.Empty);

            case GlobalEnum.SubMenus.SORT_Difficuty:
                return string.Format("{0}_{1}{2}" + m_RegionCode, m_Menu.ToString(), GlobalData.Instance.g_SortDesc_Difficulty ? "DESC" : "ASC", (bActive) ? SPRITE_ACTIVE_NAME : string.Empty);

            case GlobalEnum.SubMenus.SORT_Inventory:
                return string.Format("{0}_{1}{2}" + m_RegionCode, m_Menu.ToString(), GlobalData.Instance.g_SortDesc_Inventory ? "DESC" : "ASC", (bActive) ? SPRITE_ACTIVE_NAME : string.Empty);

            case GlobalEnum.SubMenus.SORT_Title:
                return string.Format("{0}_{1}{2}" + m_RegionCode, m_Menu.ToString(), GlobalData.Instance.g_SortDesc_Title ? "DESC" : "ASC", (bActive) ? SPRITE_ACTIVE_NAME : string.Empty);

            case GlobalEnum.SubMenus.FILTER0:
                return string.Format("{0}_{1}{2}" + m_RegionCode, m_Menu.ToString(), GlobalData.Instance.Filter0, (bActive) ? SPRITE_ACTIVE_NAME : string.Empty);

            case GlobalEnum.SubMenus.FILTER1:
                return string.Format("{0}_{1}{2}" + m_RegionCode, m_Menu.ToString(), GlobalData.Instance.Filter1, (bActive) ? SPRITE_ACTIVE_NAME : string.Empty);

            case GlobalEnum.SubMenus.FILTER2:
                return string.Format("{0}_{1}{2}" + m_RegionCode, m_Menu.ToString(), GlobalData.Instance.Filter2, (bActive) ? SPRITE_ACTIVE_NAME : string.Empty);
        }
   
        return string.Format("{0}{1}" + m_RegionCode, m_Menu.ToString(), (bActive) ? SPRITE_ACTIVE_NAME : string.Empty);
    }

    /// <summary>
    /// Skips all setup when mStart is set; otherwise the four transitions below would be added to
    /// EZAnimate again. Each pair fades alpha between 0 and 1: the normal ones over 0.3 s, the
    /// immediate ones with duration 0 and Instant easing. Both kinds share the same end callbacks,
    /// so the handlers fire either way.
    /// </summary>
    protected override void Initialize()
    {
        if( mStart ) return;

        // 애니메이션 구성	
        EZAnimate anim = base.gameObject.GetComponent<EZAnimate>();

        // Active 애니메이션
        EZTransition gotoActive_trans = new EZTransition(ACTIVE_ANIM_NAME);
        AnimParams gotoActive_param_pos = gotoActive_trans.AddElement(EZAnimation.ANIM_TYPE.Alpha);
        gotoActive_param_pos.duration = 0.3f;
        gotoActive_param_pos.easing = EZAnimation.EASING_TYPE.None;
        gotoActive_param_pos.mode = EZAnimation.ANIM_MODE.To;
        gotoActive_param_pos.floatVal = 0.0f;
        gotoActive_param_pos.floatVal2 = 1.0f;
        gotoActive_trans.AddTransitionEndDelegate(OnActiveAnimEnd);
        anim.AddTransition(gotoActive_trans);

        // Deactive 애니메이션
        EZTransition gotoDeactive_trans = new EZTransition(DEACTIVE_ANIM_NAME);
        AnimParams gotoDeactive_param_pos = gotoDeactive_trans.AddElement(EZAnimation.ANIM_TYPE.Alpha);
        gotoDeactive_param_pos.duration = 0.3f;
        gotoDeactive_param_pos.easing = EZAnimation.EASING_TYPE.None;
        gotoDeactive_param_pos.mode = EZAnimation.ANIM_MODE.To;
        gotoDeactive_param_pos.floatVal = 1.0f;
        gotoDeactive_param_pos.floatVal2 = 0.0f;
        gotoDeactive_trans.AddTransitionEndDelegate(OnDeactiveAnimEnd);
        anim.AddTransition(gotoDeactive_trans);

        EZTransition gotoImmediateActive_trans = new EZTransition(IMMEDIATE_ACTIVE_ANIM_NAME);
        AnimParams gotoImmediateActive_param_pos = gotoImmediateActive_trans.AddElement(EZAnimation.ANIM_TYPE.Alpha);
        gotoImmediateActive_param_pos.duration = 0.0f;
        gotoImmediateActive_param_pos.easing = EZAnimation.EASING_TYPE.Instant;
        gotoImmediateActive_param_pos.mode = EZAnimation.ANIM_MODE.To;
        gotoImmediateActive_param_pos.floatVal = 0.0f;
        gotoImmediateActive_param_pos.floatVal2 = 1.0f;
        gotoImmediateActive_trans.AddTransitionEndDelegate(OnActiveAnimEnd);
        anim.AddTransition(gotoImmediateActive_trans);

        EZTransition gotoImmediateDeactive_trans = new EZTransition(IMMEDIATE_DEACTIVE_ANIM_NAME);
        AnimParams gotoImmediateDeactive_param_pos = gotoImmediateDeactive_trans.AddElement(EZAnimation.ANIM_TYPE.Alpha);
        gotoImmediateDeactive_param_pos.duration = 0.0f;
        gotoImmediateDeactive_param_pos.easing = EZAnimation.EASING_TYPE.Instant;
        gotoImmediateDeactive_param_pos.mode = EZAnimation.ANIM_MODE.To;
        gotoImmediateDeactive_param_pos.floatVal = 1.0f;
        gotoImmediateDeactive_param_pos.floatVal2 = 0.0f;
        gotoImmediateDeactive_trans.AddTransitionEndDelegate(OnDeactiveAnimEnd);
        anim.AddTransition(gotoImmediateDeactive_trans);

        // The toggle becomes mUIObject for the base class; clicks are wired only when
        // ButtonDisabled is false, so a disabled button never reaches OnClicked.
        UIStateToggleBtn button = base.gameObject.GetComponent<UIStateToggleBtn>();
        mUIObject = button;

        if( ButtonDisabled == false )
        {
            button.SetValueChangedDelegate( OnClicked );
        }

        base.Initialize();
    }

    /// <summary>
    /// Runs after the toggle has already flipped, so its new state name tells the direction: ACTIVE
    /// means select and NORMAL means unselect. Clicks are ignored while mEnable is false.
    /// </summary>
    private void OnClicked(IUIObject obj)
    {
        if( mEnable )
        {
            UIStateToggleBtn stateButton = (UIStateToggleBtn)obj;
            if( stateButton.StateName == BTN_STATE_ACTIVE )
            {
                Select();
            }
            else if(stateButton.StateName == BTN_STATE_NORMAL)
            {
                Unselect();
            }
        }
    }

    public override void EnableInput(bool enable)
    {
        // 토글 기능이 불가능하고, 선택된 상태에서 호출되면 input을 활성화 시키지 않는다.
        if (enable && !mEnableToggle && mSelected)
            return;

        // Disabling always goes through; only re-enabling is blocked above.
        UIStateToggleBtn button = base.gameObject.GetComponent<UIStateToggleBtn>();
        if(button == null) return;
        button.EnableInput = enable;
    }

    /// <summary>
    /// Shows the object and fades it in with input blocked; OnActiveAnimEnd restores input and
    /// calls activeEndHandler. selectedHandler is kept for later OnSelected calls.
    /// </summary>
    public void PlayActiveAnim(deleagteActiveAnimEnd activeEndHandler, delegateOnSelect selectedHandler)
    {
        // 버튼 비활성화
        EnableInput(false);
        SetEnable(true);

        // 활성화 End 핸들러 저장
        mActiveEndHandler = activeEndHandler;
        mSelectedHandler = selectedHandler;

        // 활성화
        base.gameObject.SetActiveRecursively(true);

        // Anim 재생
        EZAnimate anim = base.gameObject.GetComponent("EZAnimate") as EZAnimate;
        // Stops any running transition, such as an unfinished deactivation fade, before starting
        // the new one.
        anim.StopAnim();	// 재생중인 애니메이션 종료

        if (GlobalData.Instance.OptionAnimation == true)
        {
            anim.PlayAnim(ACTIVE_ANIM_NAME);
        }
        else
        {
            anim.PlayAnim(IMMEDIATE_ACTIVE_ANIM_NAME);
        }
    }

    /// <summary>
    /// Blocks input and fades out; the object stays active until OnDeactiveAnimEnd hides it, and
    /// the handler is called once.
    /// </summary>
    public void PlayDeactiveAnim(SubMenuButton.deleagteDeactiveEnd handler)
    {
        // 버튼 비활성화
        EnableInput(false);

        // 비활성화 End 핸들러 저장
        mDeactiveEndHandler = handler;

        // 재생중인 애니메이션 종료
        EZAnimate anim = base.gameObject.GetComponent("EZAnimate") as EZAnimate;
        anim.StopAnim();

        // Anim 재생
        if (GlobalData.Instance.OptionAnimation == true)
        {
            anim.PlayAnim(DEACTIVE_ANIM_NAME);
        }
        else
        {
            anim.PlayAnim(IMMEDIATE_DEACTIVE_ANIM_NAME);
        }
    }

    private void OnActiveAnimEnd(EZTransition trans)
    {
        EnableInput(true);

        if( mActiveEndHandler != null )
        {
            mActiveEndHandler(this);
        }
    }

    private void OnDeactiveAnimEnd(EZTransition trans)
    {
        // Input is restored before hiding, and SetEnable(false) runs before the handler, so the
        // handler sees a disabled button.
        EnableInput(true);
        SetEnable(false);
        base.gameObject.SetActiveRecursively(false);

        if(mDeactiveEndHandler != null)
        {
            mDeactiveEndHandler(this);
        }
        mDeactiveEndHandler = null;
    }

    /// <summary>
    /// A selected non-toggle menu loses input and any unselect regains it. The toggle is then
    /// forced to match bSelect, the text sprite switches to the active or plain name, and the
    /// handler is told only if both mEnable and notify are true.
    /// </summary>
    protected override void OnSelected(bool bSelect, bool notify)
    {
        // 재확인 코드. 선택된 메뉴에서 토글 기능이 불가능할 경우 비활성화.

        // 선택된 경우
        if (bSelect == true && mEnableToggle == false)
        {
            EnableInput(false);
        }

        // 기존의 이벤트 동작 후 호출 되므로 선택됐다가 다시 해제되는 경우 반드시
        // 활성화 해줘야 함(조건 체크 순서 중요)
        if (bSelect == false)
        {
            EnableInput(true);
        }

        UIStateToggleBtn button = base.gameObject.GetComponent<UIStateToggleBtn>(); //_UIButton은 풀팩이라 토글 기능이 없음.
        // Changes the toggle only when it disagrees with bSelect; for example, a select made from
        // code on a NORMAL toggle sets it to ACTIVE.
        if( bSelect == true && button.StateName == BTN_STATE_NORMAL )
            button.SetToggleState(BTN_STATE_ACTIVE);
        else if( bSelect == false && button.StateName == BTN_STATE_ACTIVE )
            button.SetToggleState(BTN_STATE_NORMAL);

        if( m_SpriteText != null ) 
        {
            m_SpriteText.PlayAnim( GetSpriteName( bSelect, bUseKorean/*한국어 처리*/ ));
        }

        if( mSelectedHandler != null && mEnable == true && notify == true)
        {
            mSelectedHandler(this, m_Menu, bSelect);
        }
    }

    /// <summary>
    /// Empty override, so the base version is not run for this button.
    /// </summary>
    protected override void OnPostSelected (bool bSelect, bool notify)
    {
    }

    /// <summary>
    /// For example, with GEM 3 and GemCountOfChip 5, all three chip selections are cleared to None
    /// before the price and sprite are refreshed.
    /// </summary>
    public void RefreshButton()
    {
        if( NetworkData.Instance.GEM < GlobalData.Instance.GemCountOfChip )
        {
            GlobalData.Instance.ChipActiveSelected = GlobalEnum.CHIP.None;
            GlobalData.Instance.ChipPassiveSelected = GlobalEnum.CHIP.None;
            GlobalData.Instance.ChipPatternSelected = GlobalEnum.CHIP.None;
        }

        SetGemPrice();
        // No Korean flag is passed, so the name never has the _KR suffix, and it always uses the
        // active form.
        if( m_SpriteText != null )
            m_SpriteText.PlayAnim( GetSpriteName( true ) );
    }

    public void ResetPosition()
    {
    }

    /// <summary>
    /// Only ChipSelect shows a price: zero hides the label, and any other count is shown as text.
    /// Every other menu hides both renderers.
    /// </summary>
    private void SetGemPrice()
    {
        if( m_Menu == GlobalEnum.SubMenus.ChipSelect )
        {
            if( GlobalData.Instance.GemCountOfChip == 0 )
            {
                m_GemPriceBackground.renderer.enabled = false;
                m_GemPriceText.renderer.enabled = false;
            }
            else
            {
                m_GemPriceBackground.renderer.enabled = true;
                m_GemPriceText.renderer.enabled = true;
                m_GemPriceText.SetText(GlobalData.Instance.GemCountOfChip.ToString());
            }
        }
        else
        {
            m_GemPriceBackground.renderer.enabled = false;
            m_GemPriceText.renderer.enabled = false;
        }
    }
}
