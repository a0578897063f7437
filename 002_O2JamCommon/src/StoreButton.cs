/*
 * Runs one shop product button. UpdateInfo turns the product ID from the server into a
 * ProductType, then fills in the icon, name, price and amount labels. A click passes through an
 * optional highlight effect to DoAction. DoAction either shows the purchase-select popup for this
 * button or goes straight to AppPurchaseSelect. That path offers the pack for held cash, or asks
 * the server for a billing parameter and starts the payment when the reply arrives. productType,
 * set by UpdateInfo, is the state every later step reads, so UpdateInfo must run before a click
 * can do anything.
 */
using System;
using System.Globalization;
using UnityEngine;

public class StoreButton : UnityBehaviour
{
    /// <summary>
    /// Chooses which ID table UpdateItemType searches and which path AppPurchaseSelect and
    /// PopupCashExchange take. Cash has no ID table and no app purchase.
    /// </summary>
    public enum StoreType
    {
        Cash,
        Gem,
        Item,
        Point
    }

    /// <summary>
    /// Order and names matter. PopupCashExchange gets pack numbers by subtracting POINT_CLIP or
    /// GEM_CLIP. UpdateInfo plays the icon animation named after the member. Reordering or renaming
    /// members changes both.
    /// </summary>
    public enum ProductType
    {
        CASH_CLIP,
        CASH_BAG,
        CASH_BRIEFCASE,
        CASH_TRUNK,
        POINT_CLIP,
        POINT_BAG,
        POINT_BRIEFCASE,
        POINT_TRUNK,
        GEM_CLIP,
        GEM_BAG,
        GEM_BRIEFCASE,
        GEM_TRUNK,
        TICKET_7DAY_MUSICPASS,
        TICKET_30DAY_MUSICPASS,
        UNKNOWN
    }

    /// <summary>
    /// Format strings for WebPurchaseSelect: {0} takes the user's nickname, {1} the item type and
    /// {2} the item value. GetPurchaseURL returns this one for KR and for any code it doesn't list.
    /// </summary>
    private static readonly string m_purchaseURL_KR = "http://pay.shop.example/step3.php?payBYClient=O2JamU&usernick={0}&itemtype={1}&itemvalue={2}";
    /// <summary>
    /// Returned by GetPurchaseURL for MY, ID, SG, PH, IN, TH and AU. It has the same placeholders
    /// as the KR string.
    /// </summary>
    private static readonly string m_purchaseURL_SouthEastAsia = "http://gpay.shop.example/step3.php?payBYClient=O2JamU&usernick={0}&itemtype={1}&itemvalue={2}";

    public StoreType m_StoreType;

    // ########################################
    // GUI
    public FT_Text m_PriceText;
    public FT_Text m_NameText;
    public FT_Text m_AmountText;

    /// <summary>
    /// DoOnEnable hides this row while m_txtData is empty. UpdateInfo empties that text when the
    /// amount is 0.
    /// </summary>
    public GameObject m_ObjItemData;
    public FT_Text m_txtData;
    public FT_Text m_txtDataUnit;

    /// <summary>
    /// Bonus row. It is hidden the same way as m_ObjItemData, based on m_txtEventData.
    /// </summary>
    public GameObject m_ObjItemEventData;
    public FT_Text m_txtEventData;
    public FT_Text m_txtEventDataUnit;

    public PackedSprite m_Icon;
    // ########################################

    // ########################################
    // Product Info
    float mPrice;
    int mAmount;
    /// <summary>
    /// Stays UNKNOWN until UpdateItemType matches an ID. Only a match changes it, so an unmatched
    /// ID keeps whatever an earlier call set. DoAction refuses to act while it is UNKNOWN.
    /// </summary>
    ProductType productType = ProductType.UNKNOWN;
    string productName = string.Empty;
    string productAmount = string.Empty;
    // ########################################

    protected string mProductId = string.Empty;
    public string Country = string.Empty;

    /// <summary>
    /// Routes the UIButton's value-changed event to OnClicked. The object must carry a UIButton
    /// component.
    /// </summary>
    protected override void DoStart()
    {
        UIButton btn = gameObject.GetComponent<UIButton>();
        btn.SetValueChangedDelegate(OnClicked);
    }

    /// <summary>
    /// Pairs with UpdateInfo, which empties a count label when its value is 0. On the next enable
    /// that label's whole row is hidden.
    /// </summary>
    protected override void DoOnEnable()
    {
        base.DoOnEnable();

        if (m_txtData != null && m_txtData.m_SettedText.Length < 1)
        {
            m_ObjItemData.SetActiveRecursively(false);
        }

        if (m_txtEventData != null && m_txtEventData.m_SettedText.Length < 1)
        {
            m_ObjItemEventData.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// Stores the server's billing parameter in the static SOLVETRA_IAP.cpParam, where OnPurchaseOk
    /// also reads it. It then requests payment for mProductId with the user's index.
    /// </summary>
    private void OnG2C_RequestChinaMobileCpparamAckHandler(G2C_RequestChinaMobileCpparamAck packet)
    {
        SOLVETRA_IAP.cpParam = packet.cpParam;
        BRIVONOR.Singleton<NetworkHandler>.Instance.Remove_G2C_Handler<G2C_RequestChinaMobileCpparamAck>(OnG2C_RequestChinaMobileCpparamAckHandler);
        SOLVETRA_IAP_Helper.Instance.IAPRequestPayment(mProductId, (long)BRIVONOR.Singleton<NetworkData>.Instance.UserIndex, SOLVETRA_IAP.cpParam);
    }

    /// <summary>
    /// The ID, price and amount are stored before the type is resolved, even for an unknown ID, but
    /// the display only changes for a known type. _nData fills the base label and _nEventData the
    /// bonus label. For example, 1000 and 200 show the helper's text for 1000 and "+" followed by
    /// its text for 200.
    /// </summary>
    public void UpdateInfo(string _strProductID, float _fPrice, int _nData, int _nEventData)
    {
        mProductId = _strProductID;
        mPrice = _fPrice;
        mAmount = _nData;
        UpdateItemType(mProductId, _nData);

        if (productType != ProductType.UNKNOWN)
        {
            m_Icon.PlayAnim(productType.ToString());

            Debug.Log("******** Item Name : " + productName);
            m_NameText.SetText(productName);
            if (m_AmountText != null) m_AmountText.SetText(productAmount);

            // Korean and both Chinese UI languages use the .NET "C" currency format of ko-KR or
            // zh-CN, giving that culture's symbol and digit grouping. Every other language uses
            // the DRATERIA_Text helper.
            if (FT_Manager.Language == BRIVONOR.LocalizeType.Korean)
            {
                CultureInfo info = System.Globalization.CultureInfo.CreateSpecificCulture("ko-KR");
                m_PriceText.SetText(_fPrice.ToString("C", (IFormatProvider)info.NumberFormat));
            }
            else if (FT_Manager.Language == BRIVONOR.LocalizeType.Simplified_Chinese || FT_Manager.Language == BRIVONOR.LocalizeType.Traditional_Chinese)
            {
                CultureInfo info = System.Globalization.CultureInfo.CreateSpecificCulture("zh-CN");
                m_PriceText.SetText(_fPrice.ToString("C", (IFormatProvider)info.NumberFormat));
            }
            else
            {
                m_PriceText.SetText(DRATERIA_Text.ConvertCurrency(_fPrice));
            }

            // Neither count is written unless both labels are assigned.
            if (m_txtData != null && m_txtEventData != null)
            {
                m_txtData.SetText(DRATERIA_Text.ConvertNumberTo3DigitComma(_nData));
                m_txtEventData.SetText(string.Format("+{0}", DRATERIA_Text.ConvertNumberTo3DigitComma(_nEventData)));

                // A 0 empties both the number and its unit, so DoOnEnable hides the row next time.
                if (_nData == 0)
                {
                    m_txtData.SetText(string.Empty);
                    m_txtDataUnit.SetText(string.Empty);
                }
                if (_nEventData == 0)
                {
                    m_txtEventData.SetText(string.Empty);
                    m_txtEventDataUnit.SetText(string.Empty);
                }
            }
        }
    }

    /// <summary>
    /// With an EZButtonEffect the action waits for the highlight's callback; without one it runs at
    /// once.
    /// </summary>
    void OnClicked(IUIObject obj)
    {
        EZButtonEffect buttonEffect = gameObject.GetComponent<EZButtonEffect>();
        if (buttonEffect != null)
        {
            buttonEffect.BeginHighlight(OnEffectAnimEnd);
        }
        else
        {
            DoAction();
        }
    }

    /// <summary>
    /// Only a call with isBeginEnd false runs DoAction; a call with true does nothing.
    /// </summary>
    void OnEffectAnimEnd(bool isBeginEnd, object[] param)
    {
        if (!isBeginEnd) DoAction();
    }

    /// <summary>
    /// Virtual, so a derived button can replace the flow. A button whose ID never matched stops
    /// here with a warning. The purchase-select popup needs three things: the server's web-purchase
    /// flag, a country accepted by IsShowPurchaseSelect, and a main GUI. It receives this button as
    /// its argument. If any of the three is missing, the app path runs.
    /// </summary>
    protected virtual void DoAction()
    {
        if (productType == ProductType.UNKNOWN)
        {
            Debug.LogWarning("******** ProductType.UNKNOWN!");
            return;
        }

        if (BRIVONOR.Singleton<NetworkData>.Instance.isWebPurchase && IsShowPurchaseSelect(BRIVONOR.Singleton<NetworkData>.Instance.ownCountry) && GUI_Main.Instance != null)
        {
            GUI_Main.Instance.Popup(PopupControl.Kind.PurchaseSelect, Vector3.zero, null, null, new object[] { this });
        }
        else
        {
            AppPurchaseSelect();
        }
    }

    /// <summary>
    /// For Point, Item and Gem buttons, held cash shows the exchange popup and ends here.
    /// Otherwise, on iPhone, input is blocked with the indicator before the server request. In this
    /// class only OnPurchaseCancel lifts that block. Cash buttons do nothing here.
    /// </summary>
    public void AppPurchaseSelect()
    {
        if (m_StoreType == StoreType.Point
            || m_StoreType == StoreType.Item
            || m_StoreType == StoreType.Gem)
        {
            if (PopupCashExchange())
            {
                return;
            }

            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                BlockInput(true);
            }

            // The payment does not start here; it starts in the ack handler once the server
            // returns the billing parameter. The handler is added only for a request that is
            // sent, and removes itself after the one reply.
            BRIVONOR.Singleton<NetworkHandler>.Instance.Add_G2C_Handler<G2C_RequestChinaMobileCpparamAck>(OnG2C_RequestChinaMobileCpparamAckHandler);
            BRIVONOR.Singleton<Network>.Instance.SendPacket(new C2G_RequestChinaMobileCpparam());
        }
        else
        {

        }
    }

    /// <summary>
    /// Maps the product to the web shop's item type (1 point, 2 gem, 3 ticket) and value, then
    /// opens the country's URL with the user's nickname. For example, POINT_BAG gives type 1, value
    /// 2. The 30-day pass is value 1 and the 7-day pass value 2. Unlisted types, such as cash
    /// packs, send 0 and 0.
    /// </summary>
    public void WebPurchaseSelect()
    {
        // 구입 할수 있도록 웹 주소 오픈
        int nType = 0, nValue = 0;
        switch (productType)
        {
            case ProductType.POINT_CLIP: { nType = 1; nValue = 1; } break;
            case ProductType.POINT_BAG: { nType = 1; nValue = 2; } break;
            case ProductType.POINT_BRIEFCASE: { nType = 1; nValue = 3; } break;
            case ProductType.POINT_TRUNK: { nType = 1; nValue = 4; } break;

            case ProductType.GEM_CLIP: { nType = 2; nValue = 1; } break;
            case ProductType.GEM_BAG: { nType = 2; nValue = 2; } break;
            case ProductType.GEM_BRIEFCASE: { nType = 2; nValue = 3; } break;
            case ProductType.GEM_TRUNK: { nType = 2; nValue = 3; } break;

            case ProductType.TICKET_7DAY_MUSICPASS: { nType = 3; nValue = 2; } break;
            case ProductType.TICKET_30DAY_MUSICPASS: { nType = 3; nValue = 1; } break;
        }                  
        
        Application.OpenURL(string.Format(GetPurchaseURL(BRIVONOR.Singleton<NetworkData>.Instance.ownCountry), BRIVONOR.Singleton<NetworkData>.Instance.UserNickname, nType, nValue));
    }

    /// <summary>
    /// Uses the main GUI's blocker when it exists; otherwise it uses the native loading view, where
    /// withIndicator has no effect.
    /// </summary>
    void BlockInput(bool bShow, bool withIndicator = true)
    {
        if (GUI_Main.Instance != null)
        {
            GUI_Main.Instance.BlockInput(bShow, withIndicator);
        }
        else
        {
            if (bShow) SOLVETRA_NativeViewHelper.Instance.ShowLoadingView();
            else SOLVETRA_NativeViewHelper.Instance.HideLoadingView();
        }
    }

    /// <summary>
    /// While the player holds cash, the pack is offered for cash in the exchange popup of the
    /// button's kind (coin, gem or ticket) with its amount, price and pack type; that popup checks
    /// the wallet and sends the exchange itself. Without cash, or without the main GUI, the
    /// phone's billing is used.
    /// </summary>
    bool PopupCashExchange()
    {
        // A false return lets AppPurchaseSelect go on to the billing request.
        if (BRIVONOR.Singleton<NetworkData>.Instance.Cash <= 0 || GUI_Main.Instance == null)
            return false;

        PopupControl.Kind kind;
        object packType;
        switch (m_StoreType)
        {
            // Coin packs count from 0: POINT_CLIP (4) minus POINT_CLIP gives 0, and POINT_TRUNK
            // (7) gives 3.
            case StoreType.Point: kind = PopupControl.Kind.PurchaseCoin; packType = (BuyCoinType)(productType - ProductType.POINT_CLIP); break;
            // Gem packs step by 100: GEM_CLIP (8) gives (0+1)*100 = 100, GEM_BAG gives 200 and
            // GEM_TRUNK gives 400.
            case StoreType.Gem: kind = PopupControl.Kind.PurchaseGem; packType = (BuyGemType)((productType - ProductType.GEM_CLIP + 1) * 100); break;
            // Ticket packs are numbered as the web shop numbers them: the 30-day pass first.
            case StoreType.Item: kind = PopupControl.Kind.PurchaseItem; packType = (productType == ProductType.TICKET_30DAY_MUSICPASS) ? BuyItemType.firstItem : BuyItemType.secondItem; break;
            // Cash buttons get no exchange popup.
            default: return false;
        }
        // The popup receives the amount, the price as int and the pack type. Its button result
        // goes to OnPurchaseNotify.
        GUI_Main.Instance.Popup(kind, Vector3.zero, OnPurchaseNotify, null, mAmount, (int)mPrice, packType);
        return true;
    }

    void OnPurchaseNotify(int btnIndex, PopupControl.Kind kind)
    {
        if (btnIndex == 1)
        {
        }
    }

    /// <summary>
    /// Builds the PURCHASE_CONFIRM text from the name and a price string, with Cancel as the first
    /// button and OK as the second. In the main GUI the Alert popup reports to
    /// OnPurchaseConfirmPopup. In game play the mission alert calls OnPurchaseCancel or
    /// OnPurchaseOk directly.
    /// </summary>
    public void ShowPurchaseConfirmPopup(string name, float fPrice)
    {

        string mprice = string.Empty;
        
        string msg = string.Format(GlobalData.GetString(StringDataEnum.AlertMsg.PURCHASE_CONFIRM), name, mprice);
        AlertData data = new AlertData(string.Empty,
                                        msg,
                                        GlobalData.GetString(StringDataEnum.UITEXT.CANCEL));
        data.ButtonText2 = GlobalData.GetString(StringDataEnum.UITEXT.OK);
        if (GUI_Main.Instance != null)
        {
            GUI_Main.Instance.Popup(PopupControl.Kind.Alert, Vector3.zero, OnPurchaseConfirmPopup, data);
        }
        else
        {
            O2Singleton<GUI_GamePlay>.Ptr.ShowMissionAlertPopup(OnPurchaseCancel, OnPurchaseOk, string.Empty, msg, string.Empty, GlobalData.GetString(StringDataEnum.UITEXT.CANCEL), GlobalData.GetString(StringDataEnum.UITEXT.OK));
        }
    }

    /// <summary>
    /// OnPurchaseComplete is subscribed before the request so it is in place when the payment
    /// finishes. The request reuses the cpParam stored by the ack handler.
    /// </summary>
    void OnPurchaseOk()
    {
        SOLVETRA_IAP.delegateOnAllPurchaseCompleted += OnPurchaseComplete;
        SOLVETRA_IAP_Helper.Instance.IAPRequestPayment(mProductId, (long)BRIVONOR.Singleton<NetworkData>.Instance.UserIndex, SOLVETRA_IAP.cpParam);
    }

    /// <summary>
    /// Lifts the input block without an indicator, undoing the iPhone block set in
    /// AppPurchaseSelect.
    /// </summary>
    void OnPurchaseCancel()
    {
        BlockInput(false, false);
    }

    /// <summary>
    /// Index 1 is OK (ButtonText2). Any other index, including the first button, cancels.
    /// </summary>
    void OnPurchaseConfirmPopup(int btnIndex, PopupControl.Kind type)
    {
        if (btnIndex == 1)
        {
            // 구매 시도
            OnPurchaseOk();
        }
        else
        {
            OnPurchaseCancel();
        }
    }

    /// <summary>
    /// Searches only the table for this button's StoreType. Each product appears under several
    /// store-specific ID strings, all matched exactly, and any of them gives the same type and
    /// localized name. Cash buttons and unmatched IDs leave productType and productName unchanged.
    /// </summary>
    void UpdateItemType(string product_id, int nData)
    {
        // 포인트
        if (m_StoreType == StoreType.Point)
        {
            switch (product_id)
            {
                case "kr.co.cyrotix.o2jamu.POINT_CLIP":
                case "0900593204":
                case "cash.point_clip":
                case "I100001739":
                case "103094-20130103-123202536-76":
                case "30000275188602":
                case "少量点数|用6元购买100点数|6":
                case "006032620001":
                    productType = ProductType.POINT_CLIP;
                    productName = GlobalData.GetString(StringDataEnum.StoreText.POINT_CLIP);
                    break;
                case "kr.co.cyrotix.o2jamu.POINT_BAG":
                case "0900606977":
                case "cash.point_bag":
                case "I100001738":
                case "103094-20130103-124410327-59":
                case "点数包|用18元购买330点数|18":
                case "006032620002":
                    productType = ProductType.POINT_BAG;
                    productName = GlobalData.GetString(StringDataEnum.StoreText.POINT_BAG);
                    break;
                case "kr.co.cyrotix.o2jamu.POINT_BRIEFCASE":
                case "0900594898":
                case "cash.point_briefcase":
                case "I100001737":
                case "103094-20130103-134745891-28":
                case "点数礼包|用30元购买600点数|30":
                case "006032620003":
                    productType = ProductType.POINT_BRIEFCASE;
                    productName = GlobalData.GetString(StringDataEnum.StoreText.POINT_BRIEFCASE);
                    break;
                case "kr.co.cyrotix.o2jamu.POINT_TRUNK":
                case "0900606978":
                case "cash.point_trunk":
                case "I100001736":
                case "103094-20130103-134848376-24":
                case "大量点数|用60元购买1300点数|60":
                case "006032620004":
                    productType = ProductType.POINT_TRUNK;
                    productName = GlobalData.GetString(StringDataEnum.StoreText.POINT_TRUNK);
                    break;

            }
        }
        // 젬
        else if (m_StoreType == StoreType.Gem)
        {
            switch (product_id)
            {
                case "kr.co.cyrotix.o2jamu.GEM_CLIP":
                case "0900652887":
                case "0900648483":
                case "googleplay.gem.clip":
                case "I100001761":
                case "103094-20130103-134946846-72":
                case "30000275188603":
                case "零散宝石|用6元购买25,000宝石|6":
                case "006032620005":
                    productType = ProductType.GEM_CLIP;
                    productName = GlobalData.GetString(StringDataEnum.StoreText.GEM_CLIP);
                    break;
                case "kr.co.cyrotix.o2jamu.GEM_BAG":
                case "0900652888":
                case "0900648484":
                case "googleplay.gem.bag":
                case "I100001762":
                case "103094-20130103-135054690-27":
                case "宝石包|用18元购买95,000宝石|18":
                case "006032620006":
                    productType = ProductType.GEM_BAG;
                    productName = GlobalData.GetString(StringDataEnum.StoreText.GEM_BAG);
                    break;
                case "kr.co.cyrotix.o2jamu.GEM_BRIEFCASE":
                case "0900652890":
                case "0900648486":
                case "googleplay.gem.briefcase":
                case "I100001763":
                case "103094-20130103-135142347-10":
                case "宝石礼包|用30元购买200,000宝石|30":
                case "006032620007":
                    productType = ProductType.GEM_BRIEFCASE;
                    productName = GlobalData.GetString(StringDataEnum.StoreText.GEM_BRIEFCASE);
                    break;
                case "kr.co.cyrotix.o2jamu.GEM_TRUNK":
                case "0900652892":
                case "0900648488":
                case "googleplay.gem.trunk":
                case "I100001764":
                case "103094-20130103-135344661-14":
                case "宝石大礼包|用60元购买500,000宝石|60":
                case "006032620008":
                    productType = ProductType.GEM_TRUNK;
                    productName = GlobalData.GetString(StringDataEnum.StoreText.GEM_TRUNK);
                    break;
            }
        }
        // 아이템
        else if (m_StoreType == StoreType.Item)
        {
            switch (product_id)
            {
                case "kr.co.cyrotix.o2jamu.7daypass":
                case "0900652893":
                case "0900648489":
                case "googleplay.iap.ticket.7daypass":
                case "I100001765":
                case "103094-20130103-145145221-26":
                case "7天无限音乐!|7天之内可以免费玩所有的音乐(7day's free)|30":
                    productType = ProductType.TICKET_7DAY_MUSICPASS;
                    productName = GlobalData.GetString(StringDataEnum.StoreText.TICKET_7DAY_MUSICPASS);
                    break;
                case "kr.co.cyrotix.o2jamu.30daypass":
                case "0900652894":
                case "0900648494":
                case "googleplay.iap.ticket.30daypass":
                case "I100001766":
                case "103094-20130103-145335738-34":
                case "30天无限音乐!|30天之内可以免费玩所有的音乐(30day's free)|60":
                    productType = ProductType.TICKET_30DAY_MUSICPASS;
                    productName = GlobalData.GetString(StringDataEnum.StoreText.TICKET_30DAY_MUSICPASS);
                    break;
            }
        }
    }
    
    /// <summary>
    /// Assigning null removes every subscriber of the static delegate, not only this button's. A
    /// guest login with ShowInduceFormal set then gets the InduceFormal popup.
    /// </summary>
    void OnPurchaseComplete()
    {
        SOLVETRA_IAP.delegateOnAllPurchaseCompleted = null;

        if (GlobalData.Instance.CurrentLoginType == GlobalEnum.LoginType.GuestLogin
            && GlobalData.Instance.ShowInduceFormal)
        {
            GUI_Main.Instance.Popup(PopupControl.Kind.InduceFormal);
        }
    }

    /// <summary>
    /// Upper-casing makes the check case-insensitive, so "kr" and "KR" both pass. "--" is accepted
    /// too. Any other code returns false, and DoAction then takes the app path.
    /// </summary>
    bool IsShowPurchaseSelect(string _strCountry)
    {
        string tempCountry = _strCountry.ToUpper();
        switch (tempCountry)
        {
            case "MY":
            case "ID":
            case "SG":
            case "PH":
            case "IN":
            case "TH":
            case "AU":
            case "KR":
            case "--":
                {
                    return true;
                }
        }

        return false;
    }

    /// <summary>
    /// The seven listed codes get the south-east Asia string. KR and any other code, including
    /// "--", get the KR string.
    /// </summary>
    string GetPurchaseURL(string _strCountry)
    {
        string tempCountry = _strCountry.ToUpper();
        switch (tempCountry)
        {
            case "MY":
            case "ID":
            case "SG":
            case "PH":
            case "IN":
            case "TH":
            case "AU":
                {
                    return m_purchaseURL_SouthEastAsia;
                }
            case "KR":
                {
                    return m_purchaseURL_KR;
                }
        }

        return m_purchaseURL_KR;
    }
}
