/*
 * Bridges the ad SDK callbacks exposed by PBN_AD to the game. Init creates the ADFresca and/or
 * ADPopcorn ad only when the matching NetworkData flag is set, and binds the static PBN_AD
 * callbacks to this object's private handlers. When an AdPopcorn event completes, the handler
 * sends C2G_GetRefreshedMyInfo; the matching ack handler then copies the refreshed currency,
 * profile and level data into NetworkData. When an ADFresca view closes or fails, the handler
 * fires the one-shot OnCloseAdFresca. DoAwake publishes the singleton, and DoOnDestroy unregisters
 * the ack handler and nulls every PBN_AD callback.
 */
using UnityEngine;

//! \brief AD 담당하는 앱 객체
/*!
 *  \date   2014-09
 */
public class AD : UnityBehaviour
{
    public delegate void CloseAdFresca();
    /// <summary>
    /// Static one-shot callback. It runs and is then set back to null when an ADFresca view closes
    /// or fails to load, so a caller must assign it again before each display.
    /// </summary>
    public static CloseAdFresca OnCloseAdFresca;

    // ======================================================================================
    // Singleton
    // ======================================================================================
    static AD _instance = null; //!< singleton instance

    //! \brief Singleton 인스턴스를 구한다.
    public static AD GetInstance()
    {
        // Never creates an instance: before any AD object has run DoAwake, this logs an error and
        // returns null.
        if (_instance == null)
        {
            Debug.LogError("******* [Unity - AD] Didn't Initialize.");
        }

        return _instance;
    }

    // ======================================================================================
    // public Function
    // ======================================================================================
    #region public Function!!

    protected override void DoStart()
    {
        // Keeps this object, and with it the network handler registered below, alive across scene
        // loads.
        DontDestroyOnLoad(this);

        BRIVONOR.Singleton<NetworkHandler>.Instance.Add_G2C_Handler<G2C_GetRefreshedMyInfoAck>(OnG2C_GetRefreshedMyInfoAck);
    }

    protected override void DoAwake()
    {
        // DoAwake runs before DoStart, so GetInstance is valid from the first frame on which this
        // object exists.
        _instance = this;
    }

    protected override void DoOnDestroy()
    {
        BRIVONOR.Singleton<NetworkHandler>.Instance.Remove_G2C_Handler<G2C_GetRefreshedMyInfoAck>(OnG2C_GetRefreshedMyInfoAck);

        // Nulls the static SDK callbacks so that none of them can still point at this destroyed
        // object's methods.
        PBN_AD.OnOpenAdPopcornEventView = null;
        PBN_AD.OnClosedAdPopcornEventView = null;
        PBN_AD.OnAdPopcornEventComplete = null;
        PBN_AD.OnAdPopcornRewardComplete = null;

        PBN_AD.OnCloseADFrescaView = null;
        PBN_AD.OnFailReciveADFresca = null;
        PBN_AD.OnSuccesseReciveADFresca = null;
    }

    /*!
     *  	\brief AD 초기화
     *  	\param 현재 AD만 사용합니다. 나중에 필요하면 알아서 만들어 보세요~
     *  	\return none
     */
    public void Init()
    {
        // The NetworkData flags must already be filled before Init is called. Each callback is
        // assigned with "=", which replaces any handler set earlier rather than adding to it.
        if (BRIVONOR.Singleton<NetworkData>.Instance.ADFresca)
        {
            PBN_AD_Helper.Instance.CreateAD(PBN_AD_Helper.eType.ADFresca);

            PBN_AD.OnCloseADFrescaView             = OnClosedADFrescaView;
            PBN_AD.OnSuccesseReciveADFresca      = OnSuccesseReciveADFresca;
            PBN_AD.OnFailReciveADFresca          = OnFailReciveADFresca;
        }
        
        if(BRIVONOR.Singleton<NetworkData>.Instance.ADPopcorn)
        {
            PBN_AD_Helper.Instance.CreateAD(PBN_AD_Helper.eType.ADPopcorn);

            PBN_AD.OnOpenAdPopcornEventView         = OnOpenAdPopcornEventView;
            PBN_AD.OnClosedAdPopcornEventView       = OnClosedAdPopcornEventView;
            PBN_AD.OnAdPopcornEventComplete         = OnAdPopcornEventComplete;
            PBN_AD.OnAdPopcornRewardComplete        = OnAdPopcornRewardComplete;
        }
    }
    #endregion

    #region EVENT DELEGATE HANDLER

    #region AD Popcorn Event

    private void OnAdPopcornRewardComplete(bool isSuccess, string message)
    {
        Debug.Log("*************** [Unity : ADpopcorn] - OnAdPopcornRewardComplete");
    }

    private void OnOpenAdPopcornEventView()
    {
        Debug.Log("*************** [Unity : ADpopcorn] - OnOpenAdPopcornEventView");

        // The refreshed-info ack handler is registered when the AdPopcorn event view opens and
        // removed again when it closes.
        BRIVONOR.Singleton<NetworkHandler>.Instance.Add_G2C_Handler<G2C_GetRefreshedMyInfoAck>(OnG2C_GetRefreshedMyInfoAck);
    }

    private void OnClosedAdPopcornEventView()
    {
        Debug.Log("*************** [Unity : ADpopcorn] - OnClosedAdPopcornEventView");

        BRIVONOR.Singleton<NetworkHandler>.Instance.Remove_G2C_Handler<G2C_GetRefreshedMyInfoAck>(OnG2C_GetRefreshedMyInfoAck);
    }

    private void OnAdPopcornEventComplete()
    {
        Debug.Log("*************** [Unity : ADpopcorn] - OnAdPopcornEventComplete");
        // The server's reply comes back as G2C_GetRefreshedMyInfoAck and is handled by
        // OnG2C_GetRefreshedMyInfoAck, provided that handler is still registered.
        BRIVONOR.Singleton<Network>.Instance.SendPacket(new C2G_GetRefreshedMyInfo());
    }
    #endregion

    #region AD Fresca Event

    private void OnClosedADFrescaView()
    {
        Debug.Log("*************** [Unity : ADfresca] - OnClosedADFrescaView");
        // The null check keeps a close or failure safe when nobody has assigned a callback.
        if (OnCloseAdFresca != null)
        {
            OnCloseAdFresca();
        }

        OnCloseAdFresca = null;
    }

    private void OnSuccesseReciveADFresca()
    {
        Debug.Log("*************** [Unity : ADfresca] - OnSuccesseReciveADFresca");
    }

    private void OnFailReciveADFresca()
    {
        Debug.Log("*************** [Unity : ADfresca] - OnFailReciveADFresca");

        // Failure to receive the ad releases the waiting caller in the same way a normal close
        // does.
        if (OnCloseAdFresca != null)
        {
            OnCloseAdFresca();
        }

        OnCloseAdFresca = null;
    }
    #endregion

    /// <summary>
    /// Overwrites the cached user state in NetworkData with the server's values; nothing is merged.
    /// </summary>
    private void OnG2C_GetRefreshedMyInfoAck(G2C_GetRefreshedMyInfoAck _packet)
    {
        Debug.Log("*********************** [Unity : AD] OnG2C_GetRefreshedMyInfoAck");

        BRIVONOR.Singleton<NetworkData>.Instance.GEM = _packet.gem;
        BRIVONOR.Singleton<NetworkData>.Instance.Coin = _packet.coin;
        BRIVONOR.Singleton<NetworkData>.Instance.eMail = _packet.email_address;

        BRIVONOR.Singleton<NetworkData>.Instance.UserNickname = _packet.player_nickname;

        BRIVONOR.Singleton<NetworkData>.Instance.CoinRechargeAt = _packet.rechargeAt;
        BRIVONOR.Singleton<NetworkData>.Instance.TicketExpiredAt = _packet.ticket_expired_at;
        BRIVONOR.Singleton<NetworkData>.Instance.ServerTime = _packet.server_time;
        // The offset is local clock minus server clock. For example, a local clock 5 seconds ahead
        // of the server stores +5 s.
        BRIVONOR.Singleton<NetworkData>.Instance.TimeDifference = System.DateTime.Now - _packet.server_time;

        // A level of 0 from the server is stored as 1; any other value is kept (7 stays 7).
        BRIVONOR.Singleton<NetworkData>.Instance.UserLevel = (_packet.player_level == 0) ? 1 : _packet.player_level;
        BRIVONOR.Singleton<NetworkData>.Instance.User_exp = _packet.player_exp;
        BRIVONOR.Singleton<NetworkData>.Instance.User_next_level_exp = _packet.next_level_exp;

    }
    #endregion
}
