/*
 * Builds a chip selection popup with three independent slots (active, passive, pattern), each
 * backed by a scroll list of chips the user can pick, and keeps each slot's chip and gem cost in
 * fields that are copied to GlobalData after every change. Init first binds the landscape or
 * portrait widget set, then filters the default chip IDs into item lists, creates one list entry
 * per chip with its price drawn as digit sprites, and restores the saved selections. Every click
 * ends in UpdateClick, which refreshes the slot icon, the guide and total cost text, which entries
 * can still be afforded, and the slot name labels. Update ticks a timer that resets the guide text
 * and toggles the scroll arrows.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class PopupChip : PopupBase 
{
	#region Constants
	
	/// <summary>
	/// Folder prefix for list entry prefabs; LoadPrefab joins it with a slot lead and CHIP_TAIL,
	/// giving a path like "_CHIP/Active_Item/active_&lt;chip&gt;_item".
	/// </summary>
	const string CHIP_RESOURCE_PATH = "_CHIP";
	const string CHIP_ACTIVE_LEAD = "Active_Item/active";
	const string CHIP_PASSIVE_LEAD = "Passive_Item/passive";
	const string CHIP_PATTERN_LEAD = "Pattern_Item/pattern";
	const string CHIP_TAIL = "item";
	
	/// <summary>
	/// Index into every m_LP_ array: element 0 holds the landscape widget and element 1 the
	/// portrait one.
	/// </summary>
	const int CHIP_LANDSCAPE = 0;
	const int CHIP_PORTRAIT = 1;
	
	/// <summary>
	/// Seconds the guide text stays up before PopupChipTimer puts the default text back.
	/// </summary>
	const int m_nTime = 5;
	
	/// <summary>
	/// Played by UpdateClick on every selection change, whether it comes from a list entry or a
	/// slot button.
	/// </summary>
	public string CHIP_RESOURCE_SOUND;
	
	public GameObject m_objLandscape;
	public GameObject m_objPortrait;
	
	#endregion	
	
	#region UI
	
	public UIButton m_CloseBtn;
	
	/// <summary>
	/// These widget fields are bound by InitDisplayMode from the m_LP_ arrays, so they are null
	/// until Init has run.
	/// </summary>
	UIButton m_ChipActiveBtn;
	UIButton m_ChipPassiveBtn;
	UIButton m_ChipPatternBtn;
	
	PackedSprite m_ChipActiveIcon;
	PackedSprite m_ChipPassiveIcon;
	PackedSprite m_ChipPatternIcon;
	
	UIScrollList m_InfoActiveScr;
	UIScrollList m_InfoPassiveScr;
	UIScrollList m_InfoPatternScr;
	
	FT_Text m_txtMyMoney;
	FT_Text m_txtCost;
	FT_Text m_txtGuide;
	FT_Text m_txtActive;
	FT_Text m_txtPassive;
	FT_Text m_txtPattern;
	
	public PackedSprite m_ActiveLeftArrow;
	public PackedSprite m_ActiveRightArrow;
	public PackedSprite m_PassiveLeftArrow;
	public PackedSprite m_PassiveRightArrow;
	public PackedSprite m_PatternLeftArrow;
	public PackedSprite m_PatternRightArrow;

	/// <summary>
	/// Current chip per slot. None means the slot is empty and its cost is 0.
	/// </summary>
	GlobalEnum.CHIP m_eChipAct;
	GlobalEnum.CHIP m_eChipPsv;
	GlobalEnum.CHIP m_eChipPtn;
    /// <summary>
    /// Gem balance, read once in Init and not refreshed while the popup is open.
    /// </summary>
    int	m_nMyMoney;
    /// <summary>
    /// Scratch total that SetItemControlstate overwrites for each entry it checks.
    /// </summary>
    int m_nTotalCost;
    int m_nCostActive;
    int m_nCostPassive;
    int m_nCostPattern;
    
    private PopupChipTimer m_Timer;

    /// <summary>
    /// Chips offered per slot, in the order of the default ID arrays. LoadPrefab creates scroll
    /// entries in this same order, so index i here matches entry i in the list, and OnSelect and
    /// SetItemControlstate rely on that.
    /// </summary>
    private List<ItemData> m_lstItemDataActive = new List<ItemData>();
    private List<ItemData> m_lstItemDataPassive = new List<ItemData>();
    private List<ItemData> m_lstItemDataPattern = new List<ItemData>();
    
    public string m_strTutorialChipEnPrefab;
    public string m_strTutorialChipKrPrefab;
    GUI_Tutorial_Chip m_GUITutorialChip;

    /// <summary>
    /// Candidate chip IDs per slot. InitItemData drops any ID with a price of -1 or a visible level
    /// above the user's level.
    /// </summary>
    public GlobalEnum.CHIP[] m_aDefaultActiveID = new GlobalEnum.CHIP[0];
	public GlobalEnum.CHIP[] m_aDefaultPassiveID = new GlobalEnum.CHIP[0];
	public GlobalEnum.CHIP[] m_aDefaultPatternID = new GlobalEnum.CHIP[0];
	
	public GameObject m_objPool;
	
	/// <summary>
	/// Each m_LP_ array must hold a landscape and a portrait element; InitDisplayMode indexes it
	/// with 0 or 1.
	/// </summary>
	public UIButton[] m_LP_CloseBtn = new UIButton[0];
	
	public UIButton[] m_LP_ChipActiveBtn = new UIButton[0];
	public UIButton[] m_LP_ChipPassiveBtn = new UIButton[0];
	public UIButton[] m_LP_ChipPatternBtn = new UIButton[0];
	public PackedSprite[] m_LP_ChipActiveIcon = new PackedSprite[0];
	public PackedSprite[] m_LP_ChipPassiveIcon = new PackedSprite[0];
	public PackedSprite[] m_LP_ChipPatternIcon = new PackedSprite[0];
	public UIScrollList[] m_LP_InfoActiveScr = new UIScrollList[0];
	public UIScrollList[] m_LP_InfoPassiveScr = new UIScrollList[0];
	public UIScrollList[] m_LP_InfoPatternScr = new UIScrollList[0];

	public FT_Text[] m_LP_txtMyMoney = new FT_Text[0];
	public FT_Text[] m_LP_txtCost = new FT_Text[0];
	public FT_Text[] m_LP_txtGuide = new FT_Text[0];
	public FT_Text[] m_LP_txtActive = new FT_Text[0];
	public FT_Text[] m_LP_txtPassive = new FT_Text[0];
	public FT_Text[] m_LP_txtPattern = new FT_Text[0];

    public PackedSprite[] m_LP_ActiveLeftArrow = new PackedSprite[0];
    public PackedSprite[] m_LP_ActiveRightArrow = new PackedSprite[0];
    public PackedSprite[] m_LP_PassiveLeftArrow = new PackedSprite[0];
    public PackedSprite[] m_LP_PassiveRightArrow = new PackedSprite[0];
    public PackedSprite[] m_LP_PatternLeftArrow = new PackedSprite[0];
    public PackedSprite[] m_LP_PatternRightArrow = new PackedSprite[0];


    #endregion


    #region Inner Class

    /// <summary>
    /// One list entry's chip and gem price. The price starts at 0 and is filled in by LoadPrefab,
    /// and the object is attached to its UIListItem as Data.
    /// </summary>
    public class ItemData
    {
        public GlobalEnum.CHIP m_eID;
        public int m_nPrice;
    }

    #endregion

    #region Built-In

    /// <summary>
    /// init
    /// </summary>
    public override void Init(delegateOnClicked handler)
    {					
		mTitle = GlobalData.GetString(StringDataEnum.SubMenus.PatternSelect);
		
		// Binds the widget fields first; every later step in Init uses them.
		InitDisplayMode();
		
		// The timer is added at runtime and writes to m_txtGuide, so it has to be created after
		// InitDisplayMode has bound that text.
		m_Timer = gameObject.AddComponent<PopupChipTimer>();
		m_Timer.Init(m_nTime, m_txtGuide);
		
		m_nMyMoney = (int) BRIVONOR.Singleton<NetworkData>.Instance.GEM; 
		m_txtMyMoney.SetText(m_nMyMoney.ToString());
		
		// The lists must be filled before LoadPrefab, which builds the entries from them and sets
		// each item's price.
		InitItemData(m_aDefaultActiveID, m_lstItemDataActive);
		InitItemData(m_aDefaultPassiveID, m_lstItemDataPassive);
		InitItemData(m_aDefaultPatternID, m_lstItemDataPattern);

        LoadPrefab(m_InfoActiveScr, m_lstItemDataActive, CHIP_ACTIVE_LEAD);
        LoadPrefab(m_InfoPassiveScr, m_lstItemDataPassive, CHIP_PASSIVE_LEAD);
        LoadPrefab(m_InfoPatternScr, m_lstItemDataPattern, CHIP_PATTERN_LEAD);

        // A saved chip whose price comes back as -1, the same marker InitItemData uses to skip
        // chips, is cleared to None with cost 0 below.
        m_eChipAct = GlobalData.Instance.ChipActiveSelected;
        m_eChipPsv = GlobalData.Instance.ChipPassiveSelected;
        m_eChipPtn = GlobalData.Instance.ChipPatternSelected;

        m_nCostActive = GlobalData.Instance.GemPriceOfChip(m_eChipAct);
        m_nCostPassive = GlobalData.Instance.GemPriceOfChip(m_eChipPsv);
        m_nCostPattern = GlobalData.Instance.GemPriceOfChip(m_eChipPtn);

        if (m_nCostActive == -1)
        {
            m_eChipAct = GlobalEnum.CHIP.None;
            m_nCostActive = 0;
        }

        if (m_nCostPassive == -1)
        {
            m_eChipPsv = GlobalEnum.CHIP.None;
            m_nCostPassive = 0;
        }

        if (m_nCostPattern == -1)
        {
            m_eChipPtn = GlobalEnum.CHIP.None;
            m_nCostPattern = 0;
        }

        // Highlights the restored chip in its list and shows its icon, or hides the icon when the
        // slot is None.
        OnSelect(m_eChipAct, m_InfoActiveScr, m_lstItemDataActive, m_ChipActiveIcon);
        OnSelect(m_eChipPsv, m_InfoPassiveScr, m_lstItemDataPassive, m_ChipPassiveIcon);
        OnSelect(m_eChipPtn, m_InfoPatternScr, m_lstItemDataPattern, m_ChipPatternIcon);

        // Passing None shows the default guide string and starts the timer.
        UpdateGuideText(GlobalEnum.CHIP.None);
        UpdateItemControlState();
        UpdateChipText();

        // The tutorial is built only when ShowChipTutorial is false. DoVisible checks the same
        // flag before calling Init on it.
        if(!GlobalData.Instance.ShowChipTutorial)
        {
	        InitTutorial();
	    }

        // base.Init runs last, after all widgets and UIButtonObjects have been set.
        base.Init(handler);
    }

    /// <summary>
    /// Appends a chip only when GemPriceOfChip does not return -1 and the user level is at least
    /// the chip's visiableLevel. Duplicate IDs in the array become separate entries.
    /// </summary>
    private void InitItemData(GlobalEnum.CHIP[] _aDefaultID, List<ItemData> _lstItemData)
	{
		foreach (GlobalEnum.CHIP eID in _aDefaultID)
		{	
			if (GlobalData.Instance.GemPriceOfChip(eID) != -1)
			{
				ItemData datData = new ItemData();
				datData.m_eID = eID;
				datData.m_nPrice = 0;
				if(BRIVONOR.Singleton<NetworkData>.Instance.UserLevel < GlobalData.Instance.GetChipInfo(datData.m_eID).visiableLevel)
					continue;
					
				_lstItemData.Add(datData);
			}
		}
	}

    /// <summary>
    /// None clears the list selection (-1) and hides the icon. Otherwise the first entry with a
    /// matching ID is highlighted. If no entry matches, the selection is left unchanged, but the
    /// icon is still shown and plays the animation named after the chip.
    /// </summary>
    private void OnSelect(GlobalEnum.CHIP _eID, UIScrollList _scrInfo, List<ItemData> _lstdatItem, PackedSprite _icnChip)
    {
        if (_eID == GlobalEnum.CHIP.None)
        {
            _scrInfo.SetSelectedItem(-1);

            _icnChip.renderer.enabled = false;
            return;
        }

        int nLength = _lstdatItem.Count;
        for (int i = 0; i < nLength; i++)
        {
            if (_lstdatItem[i].m_eID == _eID)
            {
                _scrInfo.SetSelectedItem(i);
                break;
            }
        }

        _icnChip.renderer.enabled = true;

		_icnChip.PlayAnim(_eID.ToString());
    }

    /// <summary>
    /// Shared tail of every click. Callers must update the slot fields first, because
    /// UpdateGuideText, UpdateItemControlState and UpdateChipText read them.
    /// </summary>
    private void UpdateClick(GlobalEnum.CHIP _eID, UIScrollList _scrInfo, List<ItemData> _lstdatItem, PackedSprite _icnChip)
    {
        PB_Audio.PlaySound(CHIP_RESOURCE_SOUND);

        OnSelect(_eID, _scrInfo, _lstdatItem, _icnChip);
        UpdateGuideText(_eID);
        UpdateItemControlState();
		UpdateChipText();
	}

    /// <summary>
    /// Works as a toggle. Picking the chip already in the slot empties it (None, cost 0); any other
    /// chip replaces it and takes its stored price.
    /// </summary>
    private void SetItemData(ItemData _datItem, ref GlobalEnum.CHIP _eID, ref int _nCost)
    {
		if(_datItem.m_eID == _eID)
		{
			_eID = GlobalEnum.CHIP.None;
			_nCost = 0;
		}
		else
		{
			_eID = _datItem.m_eID;
			_nCost = _datItem.m_nPrice;
		}
	}

	#endregion
    
    #region Event
    /// <summary>
    /// The selected entry's Data is the ItemData attached by LoadPrefab. The new choice is written
    /// to GlobalData after the UI refresh.
    /// </summary>
    public void OnSelectActive()
    {
        UIListItem objItem = (UIListItem)m_InfoActiveScr.SelectedItem;
        ItemData datItem = (ItemData)objItem.Data;

        SetItemData(datItem, ref m_eChipAct, ref m_nCostActive);

        UpdateClick(m_eChipAct, m_InfoActiveScr, m_lstItemDataActive, m_ChipActiveIcon);

        GlobalData.Instance.ChipActiveSelected = m_eChipAct;
    }

    public void OnSelectPassive()
    {
        UIListItem objItem = (UIListItem)m_InfoPassiveScr.SelectedItem;
        ItemData datItem = (ItemData)objItem.Data;

        SetItemData(datItem, ref m_eChipPsv, ref m_nCostPassive);
        
        UpdateClick(m_eChipPsv, m_InfoPassiveScr, m_lstItemDataPassive, m_ChipPassiveIcon);

        GlobalData.Instance.ChipPassiveSelected = m_eChipPsv;
    }

    public void OnSelectPattern()
    {
        UIListItem objItem = (UIListItem)m_InfoPatternScr.SelectedItem;
        ItemData datItem = (ItemData)objItem.Data;
        
        SetItemData(datItem, ref m_eChipPtn, ref m_nCostPattern);

        UpdateClick(m_eChipPtn, m_InfoPatternScr, m_lstItemDataPattern, m_ChipPatternIcon);

        GlobalData.Instance.ChipPatternSelected = m_eChipPtn;
    }
    #endregion

    #region UI setting

    /// <summary>
    /// Creates one scroll entry per item. The price is drawn over four digit sprite layers, with
    /// layer 0 leftmost, and no leading zeros: 1250 gives "1","2","5","0", while 45 leaves layers 0
    /// and 1 at "None" and sets layer 2 to "4" and layer 3 to "5".
    /// </summary>
    private void LoadPrefab(UIScrollList _sctInfo, List<ItemData> _lstItemData, string _LEAD)
    {
        foreach (ItemData datItem in _lstItemData)
        {
            string strItemName = string.Format("{0}_{1}_{2}", _LEAD, datItem.m_eID.ToString(), CHIP_TAIL);
            GameObject objPrefab = GUI_Base.PrefabLoad(string.Format("{0}/{1}", CHIP_RESOURCE_PATH, strItemName));

			// The loaded prefab is copied under m_objPool, and that copy is the one configured
			// below and passed to CreateItem.
			objPrefab = GUI_Base.InstantiateScale(m_objPool, objPrefab);
			
            UIListItem infoItem = objPrefab.GetComponent<UIListItem>();
			
			int nTemp = GlobalData.Instance.GemPriceOfChip(datItem.m_eID);
			int nHundredThousand = nTemp / 1000;
			int nHundred 	= nTemp % 1000 / 100;
			int nTen		= nTemp % 100 / 10;
			int nUnit		= nTemp % 10;
			
			((PackedSprite)infoItem.layers[0]).PlayAnim("None");
			((PackedSprite)infoItem.layers[1]).PlayAnim("None");
			((PackedSprite)infoItem.layers[2]).PlayAnim("None");
			((PackedSprite)infoItem.layers[3]).PlayAnim("None");
			
			((PackedSprite)infoItem.layers[3]).PlayAnim(nUnit.ToString());
			
			if(nTemp >= 10)
			{
				((PackedSprite)infoItem.layers[2]).PlayAnim(nTen.ToString());
			}
			
			if(nTemp >= 100)
			{
				((PackedSprite)infoItem.layers[1]).PlayAnim(nHundred.ToString());
			}
			
			if(nTemp >= 1000)
			{
				((PackedSprite)infoItem.layers[0]).PlayAnim(nHundredThousand.ToString());
			}
			
			// This stored price is what SetItemData and SetItemControlstate read later.
			datItem.m_nPrice = nTemp;
			
            // infoItem is replaced by the item CreateItem returns, so Data is attached to the
            // list's own entry.
            infoItem = (UIListItem)_sctInfo.CreateItem(objPrefab);

            infoItem.Data = datItem;
        }
    }
    
    /// <summary>
    /// Any orientation other than LandscapeLeft selects the portrait widgets.
    /// </summary>
    private void InitDisplayMode()
	{
		int nScreenMode = 0;
		
		if (GlobalData.Instance.CurrentDisplay == UnityEngine.ScreenOrientation.LandscapeLeft)
		{
			nScreenMode = CHIP_LANDSCAPE;
		}
		else
		{
			nScreenMode = CHIP_PORTRAIT;
		}
		
		m_CloseBtn			= m_LP_CloseBtn[nScreenMode];
		m_ChipActiveBtn			= m_LP_ChipActiveBtn[nScreenMode];
		m_ChipPassiveBtn		= m_LP_ChipPassiveBtn[nScreenMode];
		m_ChipPatternBtn		= m_LP_ChipPatternBtn[nScreenMode];
		m_ChipActiveIcon		= m_LP_ChipActiveIcon[nScreenMode];
		m_ChipPassiveIcon		= m_LP_ChipPassiveIcon[nScreenMode];
		m_ChipPatternIcon		= m_LP_ChipPatternIcon[nScreenMode];
		m_InfoActiveScr			= m_LP_InfoActiveScr[nScreenMode];
		m_InfoPassiveScr		= m_LP_InfoPassiveScr[nScreenMode];
		m_InfoPatternScr		= m_LP_InfoPatternScr[nScreenMode];

		m_txtMyMoney			= m_LP_txtMyMoney[nScreenMode];
		m_txtCost			= m_LP_txtCost[nScreenMode];
		m_txtGuide			= m_LP_txtGuide[nScreenMode];
		m_txtActive			= m_LP_txtActive[nScreenMode];
		m_txtPassive			= m_LP_txtPassive[nScreenMode];
		m_txtPattern			= m_LP_txtPattern[nScreenMode];
		
		m_ActiveLeftArrow		= m_LP_ActiveLeftArrow[nScreenMode];
		m_ActiveRightArrow		= m_LP_ActiveRightArrow[nScreenMode];
		m_PassiveLeftArrow		= m_LP_PassiveLeftArrow[nScreenMode];
		m_PassiveRightArrow			= m_LP_PassiveRightArrow[nScreenMode];
		m_PatternLeftArrow		= m_LP_PatternLeftArrow[nScreenMode];
		m_PatternRightArrow		= m_LP_PatternRightArrow[nScreenMode];
		
		// All arrows start hidden; UpdateSlideArrow only shows them for lists with at least five
		// entries.
		m_ActiveLeftArrow.Hide(true);
		m_ActiveRightArrow.Hide(true);
		m_PassiveLeftArrow.Hide(true);
		m_PassiveRightArrow.Hide(true);
		m_PatternLeftArrow.Hide(true);
		m_PatternRightArrow.Hide(true);
		
		// Only the close button is registered in UIButtonObjects.
		UIButtonObjects = new UIButton[1];
		
		UIButtonObjects[0] = m_CloseBtn;
		
		// using animate icon don't show icon
		m_ChipActiveBtn.renderer.enabled = false;	
		m_ChipPassiveBtn.renderer.enabled = false;	
		m_ChipPatternBtn.renderer.enabled = false;	
		
		m_ChipActiveBtn.SetValueChangedDelegate(OnChipActiveClick);
		m_ChipPassiveBtn.SetValueChangedDelegate(OnChipPassiveClick);
		m_ChipPatternBtn.SetValueChangedDelegate(OnChipPatternClick);
	}

    /// <summary>
    /// Deactivates whichever layout root is not in use. Under the same flag as in Init, the
    /// tutorial built by InitTutorial is started here.
    /// </summary>
    public override void DoVisible()
    {
		if (GlobalData.Instance.CurrentDisplay == UnityEngine.ScreenOrientation.LandscapeLeft)
		{
			m_objPortrait.SetActiveRecursively(false);
		}
		else
		{
			m_objLandscape.SetActiveRecursively(false);
		}
		
		if(!GlobalData.Instance.ShowChipTutorial)
			m_GUITutorialChip.Init();
	}

    /// <summary>
    /// Slot button handlers empty the slot whatever it held, then do the same refresh and save to
    /// GlobalData as a list click.
    /// </summary>
    private void OnChipActiveClick(IUIObject _Obj)
    {
        m_eChipAct = GlobalEnum.CHIP.None;
        m_nCostActive = 0;

        UpdateClick(m_eChipAct, m_InfoActiveScr, m_lstItemDataActive, m_ChipActiveIcon);

        GlobalData.Instance.ChipActiveSelected = m_eChipAct;
    }

    private void OnChipPassiveClick(IUIObject _Obj)
    {
        m_eChipPsv = GlobalEnum.CHIP.None;
        m_nCostPassive = 0;

        UpdateClick(m_eChipPsv, m_InfoPassiveScr, m_lstItemDataPassive, m_ChipPassiveIcon);

        GlobalData.Instance.ChipPassiveSelected = m_eChipPsv;
    }

    private void OnChipPatternClick(IUIObject _Obj)
    {
        m_eChipPtn = GlobalEnum.CHIP.None;
        m_nCostPattern = 0;

        UpdateClick(m_eChipPtn, m_InfoPatternScr, m_lstItemDataPattern, m_ChipPatternIcon);

        GlobalData.Instance.ChipPatternSelected = m_eChipPtn;
    }

    #region 아이템 상태 갱신

    /// <summary>
    /// Each list is priced against the sum of the other two slots, so an entry counts as affordable
    /// if it would fit in place of its own slot's chip. Example: balance 100, passive 30, pattern
    /// 20; an active entry priced 60 totals 110 and is disabled, while one priced 50 totals 100 and
    /// stays enabled.
    /// </summary>
    private void UpdateItemControlState()
    {
        SetItemControlstate(m_InfoActiveScr, m_lstItemDataActive.Count, m_nCostPassive+m_nCostPattern);
        SetItemControlstate(m_InfoPassiveScr, m_lstItemDataPassive.Count, m_nCostActive+m_nCostPattern);
        SetItemControlstate(m_InfoPatternScr, m_lstItemDataPattern.Count, m_nCostActive +m_nCostPassive);
    }

    /// <summary>
    /// Entries that are not selected are first reset to NORMAL; then any entry whose total exceeds
    /// the balance is set to DISABLED, the selected one included. _nLength comes from the item list
    /// and is expected to equal the scroll list's count.
    /// </summary>
    private void SetItemControlstate(UIScrollList _sclInfo, int _nLength, int _nOtherTotalCost)
    {
        for (int i = 0; i < _nLength; i++)
        {
            UIListItem objItem = (UIListItem)_sclInfo.GetItem(i);
            m_nTotalCost = ((ItemData)objItem.Data).m_nPrice + _nOtherTotalCost;

            if (_sclInfo.SelectedItem != objItem)
            {
                objItem.SetControlState(UIButton.CONTROL_STATE.NORMAL);
		    }

            if (m_nTotalCost > m_nMyMoney)
            {
                objItem.SetControlState(UIButton.CONTROL_STATE.DISABLED);
            }
        }
    }
    #endregion
    
    #region 칩 갱신

    /// <summary>
    /// Refreshes the three slot name labels. An empty slot looks up the "None_ID" string.
    /// </summary>
    void UpdateChipText()
    {
        SetChipText(m_txtActive, m_eChipAct);
        SetChipText(m_txtPassive, m_eChipPsv);
        SetChipText(m_txtPattern, m_eChipPtn);
    }
    #endregion

    /// <summary>
    /// Saves GlobalData after the base click handling, so the selections already written by the
    /// handlers are stored.
    /// </summary>
    protected override void OnContentClicked(int index)
    {
        base.OnContentClicked(index);
        Debug.Log("Save Selected Chip");
        GlobalData.Instance.SaveData();
    }

    /// <summary>
    /// Runs each frame: the guide timer countdown, then the arrows for each of the three lists.
    /// </summary>
    protected void Update()
    {
        m_Timer.Tick();
        UpdateSlideArrow(m_InfoActiveScr, m_ActiveLeftArrow, m_ActiveRightArrow);
        UpdateSlideArrow(m_InfoPassiveScr, m_PassiveLeftArrow, m_PassiveRightArrow);
        UpdateSlideArrow(m_InfoPatternScr, m_PatternLeftArrow, m_PatternRightArrow);
	}

    /// <summary>
    /// Uses whether the first and last entries are rendered on screen. At most one arrow changes
    /// per frame, checked in order: hide left, hide right, show left, show right. Example: first
    /// entry visible, last one off screen, both arrows hidden; the first three checks fail, so the
    /// right arrow is shown.
    /// </summary>
    private void UpdateSlideArrow(UIScrollList _scrollList, PackedSprite _LeftArrow, PackedSprite _RightArrow)
    {
        int nCnt = _scrollList.Count;
        if (nCnt < 5)
            return;

        bool bIsVisibleLeft = _scrollList.GetItem(0).gameObject.renderer.isVisible;
        bool bIsVisibleRigt = _scrollList.GetItem(nCnt - 1).gameObject.renderer.isVisible;

        bool bIsHiddenLeft = _LeftArrow.IsHidden();
        bool bIsHiddenRight = _RightArrow.IsHidden();
		
		int nIsVisibleLeft = bIsVisibleLeft ? 1 : 0;
		int nIsHiddenLeft = bIsHiddenLeft ? 1 : 0;
		
		int nIsVisibleRight = bIsVisibleRigt ? 1 : 0;
		int nIsHiddenRight = bIsHiddenRight ? 1 : 0;
				
		if (nIsVisibleLeft == 1 && nIsHiddenLeft == 0)
		{
			_LeftArrow.Hide(true);
		}
		else if (nIsVisibleRight == 1 && nIsHiddenRight == 0)
		{
			_RightArrow.Hide(true);
		}
		else if (nIsVisibleLeft == 0 && nIsHiddenLeft == 1)
		{
			_LeftArrow.Hide(false);
		}
		else if (nIsVisibleRight == 0 && nIsHiddenRight == 1)
		{
			_RightArrow.Hide(false);
		}
    }

    #region Tutorial

    /// <summary>
    /// Uses the English prefab path when the language is English and m_strTutorialChipKrPrefab
    /// otherwise. The instance is parented to this popup at local z -50 and rescaled, and its
    /// GUI_Tutorial_Chip is kept for DoVisible.
    /// </summary>
    void InitTutorial()
    {
        string strTutorialPrefabPath;

        if (FT_Manager.Language == BRIVONOR.LocalizeType.English)
            strTutorialPrefabPath = m_strTutorialChipEnPrefab;
        else
            strTutorialPrefabPath = m_strTutorialChipKrPrefab;

        GameObject objPrefab = GUI_Base.PrefabLoad(strTutorialPrefabPath);

        GameObject objTutorial = (GameObject)Instantiate(objPrefab);
        objTutorial.transform.parent = gameObject.transform;
        objTutorial.transform.localPosition = new Vector3(0f, 0f, -50f);
        EZCamera.Rescale(objTutorial);

        m_GUITutorialChip = objTutorial.GetComponent<GUI_Tutorial_Chip>();
    }

    #endregion

    #region Chip Text

    /// <summary>
    /// The name key is "&lt;chip&gt;_ID" parsed into CHIPText. Enum.Parse throws ArgumentException
    /// when no member has that name, so every chip, None included, needs a matching entry.
    /// </summary>
    void SetChipText(FT_Text _txtChip, GlobalEnum.CHIP _eID)
    {
		string strID = string.Format("{0}_ID", _eID.ToString());
        StringDataEnum.CHIPText eString = (StringDataEnum.CHIPText)Enum.Parse(typeof(StringDataEnum.CHIPText), strID);
        _txtChip.SetText(GlobalData.GetString(eString));        
    }

    #endregion

    #region Chip Guide

    /// <summary>
    /// Shows the summed cost of all three slots and the guide string keyed by the chip's own name.
    /// It also restarts the timer, which puts back the CHIPText.None text after m_nTime seconds.
    /// </summary>
    void UpdateGuideText(GlobalEnum.CHIP _eSelectChip) 
    {
        int nTotalCost = m_nCostActive + m_nCostPassive + m_nCostPattern;
        m_txtCost.SetText(string.Format("{0}", nTotalCost.ToString()));

        StringDataEnum.CHIPText eString = (StringDataEnum.CHIPText)Enum.Parse(typeof(StringDataEnum.CHIPText), _eSelectChip.ToString());
        m_txtGuide.SetText(GlobalData.GetString(eString));
        m_Timer.Active();
    }
    #endregion

    /// <summary>
    /// After the base update, deactivates the pool that holds the configured prefab copies.
    /// </summary>
    public override void UpdateParam(params object[] _Params)
    {
        base.UpdateParam(_Params);

        m_objPool.SetActiveRecursively(false);
    }

    #endregion
}
