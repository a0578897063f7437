/*
 * Shows the player's coin and gem totals and a music purchase control, and refreshes the coin text
 * every frame. Active binds the refresh callback and recharge timer and records where the coin
 * label rests; DoUpdate then shifts that label left while the timer reports a tick and puts it
 * back otherwise. UpdatePurchaseType stores the selected track. The purchase button then opens a
 * confirmation popup that either sends a purchase packet or, when funds are short, shows an alert
 * that can lead to the store. PurchaseMusicAck swaps in the purchased marker, and ScreenInOut
 * slides the panel on and off screen.
 */
using UnityEngine;
using System;

/// <summary>
/// Music Select 및 Note Select 에서 사용하며 Shop 에 본 Panel 대신에 다른 패널이 나타납니다.
/// </summary>
public class CashPanel : UnityBehaviour
{

    public FT_Text m_Coin;              // 코인
    public FT_Text m_Gem;           // 보석

    /// <summary> Purchase button </summary>
    public UIButton m_btnPurchase;
    public PackedSprite m_imgPurchase;
    public FT_Text m_txtPurchase;

    /// <summary> 충전 타이머 </summary>
    public CoinRechargeTimer m_CoinRechargeTimer;


    private AddMusicInfo m_AddMusicInfo;

    #region delegate

    /// <summary>
    /// 음곡창의 UpdateMusicInfo() 호출용 delegate
    /// 음악상세 구입으로 인해 전역변수 2개 (Point, GEM) 이 변경되면 음곡창이 갱신해 주어야 합니다
    /// 음곡창 정보를 갱신해 주기 위해서...
    /// </summary>
    public delegate void delegateUpdateMusicSelect();
    /// <summary>
    /// Set by Active and invoked by UpdateInfo after each timer refresh; when it is null, nobody is
    /// notified.
    /// </summary>
    private delegateUpdateMusicSelect m_UpdateMusicSelectHandler;
    private EZValueChangedDelegate mOnStoreClickHandler;

    #endregion // delegate



    /// <summary>
    /// Must run before DoUpdate, since it records vecPrev, COIN_TRANSLATE_X and m_CoinSlideBoard,
    /// which the per-frame shift reads; both purchase controls stay hidden until UpdatePurchaseType
    /// picks one.
    /// </summary>
    public void Active(CashPanel.delegateUpdateMusicSelect _UpdateMusicSelectHandler = null)
    {
        gameObject.SetActiveRecursively(true);
        if (m_imgPurchase != null) m_imgPurchase.gameObject.SetActiveRecursively(false);
        if (m_btnPurchase != null) m_btnPurchase.gameObject.SetActiveRecursively(false);

        m_UpdateMusicSelectHandler = _UpdateMusicSelectHandler;

        // Captured before any shift, so DeActive and the non-tick branch of DoUpdate return the
        // label to this spot.
        vecPrev = m_Coin.transform.localPosition;
        m_Coin.SetText(DRATERIA_Text.ConvertNumberTo3DigitComma((int)NetworkData.Instance.Coin));
        Debug.Log("Coin: " + DRATERIA_Text.ConvertNumberTo3DigitComma((int)NetworkData.Instance.Coin));
        if (m_Gem != null) m_Gem.SetText(DRATERIA_Text.ConvertNumberTo3DigitComma((int)NetworkData.Instance.GEM));
        if (m_btnPurchase != null) m_btnPurchase.SetValueChangedDelegate(OnPurchaseClicked);

        // The timer calls UpdateInfo back, and its text length becomes the leftward offset applied
        // while it is ticking.
        m_CoinRechargeTimer.Active(UpdateInfo);
        COIN_TRANSLATE_X = m_CoinRechargeTimer.GetTextLength();

        m_CoinSlideBoard = m_Coin.GetComponent<FT_SlideBoard>();

    }


    #region Coin Recharge

    private enum TRANSLATE_STATE { LEFT, RIGHT } /// <summary> Coin 위치 변경</summary>
    private TRANSLATE_STATE m_nCurrentCoinTranslateState = TRANSLATE_STATE.RIGHT;
    
    float COIN_TRANSLATE_X; /// <summary> Coin 위치 변경되는 정도에 따라 변경되는 부분</summary>
    Vector3 vecPrev;

    /// <summary> 윤회 문자열 처리용...(점수) </summary>
    private FT_SlideBoard m_CoinSlideBoard;

    #endregion // Coin Recharge



    /// <summary>
    /// Puts the coin label back at vecPrev, stops the timer and drops the stored track, so
    /// UpdatePurchaseType must run again before a purchase click.
    /// </summary>
    public void DeActive()
    {
        // Scene이동시에 오브젝트가 정상적이지 않은 경우 Exception 나는 것을 방지합니다.
        try
        {
            m_Coin.transform.localPosition = vecPrev;
        }
        catch (Exception)
        {
            ;
        }

        m_CoinRechargeTimer.DeActive();
        m_AddMusicInfo = null;
        
        // Scene이동시 gameObject에 문제 Exception 나는 것을 방지합니다.
        try
        {
            gameObject.SetActiveRecursively(false);
        }
        catch (Exception)
        {
            Debug.Log("CashPanel gameObject MissingReference");
        }
    }

    Vector3 mDefPosition = Vector3.zero;
    /// <summary>
    /// With screenIn, the current position is recorded as home before animating; on slide-out, the
    /// completion callback hides the panel and restores that home. In portrait the direction (-1
    /// for bLeft, otherwise 1) goes in the first of the two direction arguments; in other
    /// orientations it goes in the second.
    /// </summary>
    public void ScreenInOut(bool screenIn, bool bLeft)
    {
        EZAnimation.CompletionDelegate animOnCompleteDelegate = null;
        if (screenIn)
        {
            mDefPosition = transform.position;
            gameObject.SetActiveRecursively(true);
            animOnCompleteDelegate = OnActiveAnimEnd;
        }
        else
        {
            animOnCompleteDelegate = OnDeactiveAnimEnd;
        }

        if (GlobalData.Instance.CurrentDisplay == ScreenOrientation.Portrait)
        {
            AnimateScreenInOut.Do(gameObject, bLeft ? -1 : 1, 0f, screenIn, mDefPosition, ContentsControl.CONTENT_SIZE
                                  , EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ExponentialOut), 0.3f, 0, null, animOnCompleteDelegate);
        }
        else
        {
            AnimateScreenInOut.Do(gameObject, 0f, bLeft ? -1 : 1, screenIn, mDefPosition, ContentsControl.CONTENT_SIZE
                                  , EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ExponentialOut), 0.3f, 0, null, animOnCompleteDelegate);
        }
    }

    void OnActiveAnimEnd(EZAnimation anim)
    {
    }

    void OnDeactiveAnimEnd(EZAnimation anim)
    {
        gameObject.SetActiveRecursively(false);
        // Without this reset, the next slide-in would record the off-screen position as home.
        transform.position = mDefPosition; // After colser.... inspecter -> Position reset
    }

    /// <summary>
    /// Runs DoUpdate only while the shared UnityBehaviour.MonoBehaviourUpdateAllow flag is set, and
    /// passes any exception to UnityBehaviour.HandleException so it does not escape Update.
    /// </summary>
    protected void Update()
    {
        try
        {
            if (UnityBehaviour.MonoBehaviourUpdateAllow == true)
                DoUpdate();
        }
        catch (Exception e)
        {
            UnityBehaviour.HandleException(e);
        }
    }


    protected override void DoUpdate()
    {
        m_Coin.SetText(DRATERIA_Text.ConvertNumberTo3DigitComma((int)NetworkData.Instance.Coin));
        // Runs every frame and looks up MusicSelect by name; a scene without that object skips it.
        GameObject goMusicSelect = GameObject.Find("MusicSelect");
        if (goMusicSelect != null) goMusicSelect.GetComponent<MusicSelect>().UpdateMusicInfo();

        m_CoinRechargeTimer.Tick();
        // While the timer reports a tick, the slide board is switched off and the label moves left
        // by COIN_TRANSLATE_X: vecPrev.x of 100 with an offset of 30 gives x 70. Otherwise the
        // board runs and the label sits at vecPrev.
        if (m_CoinRechargeTimer.IsTick() == true)
        {
            m_CoinSlideBoard.Deactive();
            m_nCurrentCoinTranslateState = TRANSLATE_STATE.LEFT;
            m_Coin.transform.localPosition = new Vector3( vecPrev.x - COIN_TRANSLATE_X, vecPrev.y, vecPrev.z);
            
         
        }
        else
        {
            m_CoinSlideBoard.Active();
            m_nCurrentCoinTranslateState = TRANSLATE_STATE.RIGHT;
            m_Coin.transform.localPosition = new Vector3( vecPrev.x, vecPrev.y, vecPrev.z);
        }
    }

    /// <summary>
    /// Timer callback: refreshes the coin text, then notifies the music select screen through the
    /// handler given to Active, if there is one.
    /// </summary>
    private void UpdateInfo()
    {
        m_Coin.SetText(DRATERIA_Text.ConvertNumberTo3DigitComma((int)NetworkData.Instance.Coin));
        m_nCurrentCoinTranslateState = TRANSLATE_STATE.RIGHT; // Refresh 후에 I을 다시 뿌려준다.

        if (m_UpdateMusicSelectHandler != null) m_UpdateMusicSelectHandler();
    }

    /// <summary>
    /// 하나의 UI로인해 CashPanelDisplay()로 인해 CashPanel를 보여줄때 Point와 Gem의 표현을 갱신해주기 위해 사용한다.
    /// </summary>
    public void RefreshText()
    {
        m_Coin.SetText(DRATERIA_Text.ConvertNumberTo3DigitComma((int)NetworkData.Instance.Coin));
        Debug.Log("Coin: " + DRATERIA_Text.ConvertNumberTo3DigitComma((int)NetworkData.Instance.Coin));
        if (m_Gem != null) m_Gem.SetText(DRATERIA_Text.ConvertNumberTo3DigitComma((int)NetworkData.Instance.GEM));
    }


    /// <summary>
    /// First hides both purchase controls, setting the button back to ACTIVE so an earlier DISABLED
    /// state does not carry over. It then shows the image and its text for type 6 or 7, and the
    /// button for any other type; the button is disabled for type 0.
    /// </summary>
    public void UpdatePurchaseType(AddMusicInfo _addMusicInfo, EZValueChangedDelegate _OnStoreClickHandler)
    {
        m_AddMusicInfo = _addMusicInfo;
        mOnStoreClickHandler = _OnStoreClickHandler;

        if (m_btnPurchase.gameObject.active) {
            m_btnPurchase.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
            m_btnPurchase.gameObject.SetActiveRecursively(false);
        }

        if (m_imgPurchase.gameObject.active) {
            m_imgPurchase.gameObject.SetActiveRecursively(false);
        }

        if (m_AddMusicInfo.purchase_type == 6 || m_AddMusicInfo.purchase_type == 7)
        {        
            m_imgPurchase.gameObject.SetActiveRecursively(true);
            m_txtPurchase.SetText(GlobalData.GetString(StringDataEnum.UITEXT.CASHPANEL_PURCHASE));
        }
        else
        {
            m_btnPurchase.gameObject.SetActiveRecursively(true);
        }

        if (m_AddMusicInfo.purchase_type == 0 /* NONE */)
        {
            m_btnPurchase.SetControlState(UIButton.CONTROL_STATE.DISABLED);
        }
    }

    /// <summary>
    /// Opens the purchase popup with the stored track as its parameter; the popup's answer arrives
    /// in OnPurchaseMusicClick.
    /// </summary>
    private void OnPurchaseClicked(IUIObject _Obj)
    {
        PopupBackground _background = GUI_Main.Instance.Popup(PopupControl.Kind.PurchaseMusic, OnPurchaseMusicClick);
        _background.UpdateParam(new object[] { m_AddMusicInfo });
    }

    private void OnPurchaseMusicClick(int _nIndex, PopupControl.Kind _eKind)
    {
        // Only index 1 is acted on; any other index does nothing here.
        if (_nIndex == 1)
        {
            // Type 1 is paid from coins and every other type from gems, and in both cases the
            // chosen balance is compared against purchase_gem_cost. For example, 500 coins against
            // a cost of 800 opens the alert, while a balance of 800 or more sends the purchase.
            long _purchasePoint = (m_AddMusicInfo.purchase_type == 1) ? NetworkData.Instance.Coin : NetworkData.Instance.GEM;

            if ((int)_purchasePoint < m_AddMusicInfo.purchase_gem_cost)
            {
                // The alert messages match the currency used: coins for type 1, gems otherwise.
                string message_1 = (m_AddMusicInfo.purchase_type == 1) ? GlobalData.GetString(StringDataEnum.ShopText.SHOP_COINFailed) : GlobalData.GetString(StringDataEnum.ShopText.SHOP_GEMFailed);
                string message_2 = (m_AddMusicInfo.purchase_type == 1) ? GlobalData.GetString(StringDataEnum.ShopText.SHOP_MUSIC_COINFailed) : GlobalData.GetString(StringDataEnum.ShopText.SHOP_MUSIC_GEMFailed);

                PopupBackground _background = GUI_Main.Instance.Popup(PopupControl.Kind.PurchaseAlert, OnPurchasePointAndGemClick);
                _background.UpdateParam(new object[] { 2, GlobalData.GetString(StringDataEnum.UITEXT.ALERT), message_1, message_2});
            }
            else
            {
                // Input is blocked before the packet carrying the stored music_idx is sent.
                GUI_Main.Instance.BlockInput(true, true, true);
                C2G_PurchaseMusic _network_music = new C2G_PurchaseMusic();
                _network_music.music_idx = m_AddMusicInfo.music_idx;
                Network.Instance.SendPacket(_network_music);
            }
        }
    }

    /// <summary>
    /// Accepting the alert preselects the store's coin menu, with the point or gem submenu matching
    /// the purchase type. It then calls the store handler given to UpdatePurchaseType, passing a
    /// null object.
    /// </summary>
    private void OnPurchasePointAndGemClick(int _nIndex, PopupControl.Kind _eKind)
    {
        if (_nIndex == 1)
        {
            GlobalData.Instance.g_eSelectedStoreMainmenu = GlobalEnum.MainMenus.STORE_Coin;
            if( m_AddMusicInfo.purchase_type == 1 /* PURCHASE_POINT */ )
                GlobalData.Instance.g_eSelectedStoreSubmenu = GlobalEnum.SubMenus.STOREPOINTGEM_Point;
            else
                GlobalData.Instance.g_eSelectedStoreSubmenu = GlobalEnum.SubMenus.STOREPOINTGEM_Gem;

            if (mOnStoreClickHandler != null) mOnStoreClickHandler(null);
        }
    }

    /// <summary>
    /// 곡 구입!
    /// </summary>
    /// <param name="packet"></param>
    public void PurchaseMusicAck(G2C_PurchaseMusicAck packet)
    {
        // Replaces the button with the purchased image and its text, and refreshes both balances.
        m_btnPurchase.gameObject.SetActiveRecursively(false);
        m_imgPurchase.gameObject.SetActiveRecursively(true);
        RefreshText();
        if (!m_imgPurchase.gameObject.active) m_imgPurchase.gameObject.SetActiveRecursively(true);
        m_txtPurchase.SetText(GlobalData.GetString(StringDataEnum.UITEXT.CASHPANEL_PURCHASE));
    }
}
