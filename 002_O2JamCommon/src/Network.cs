using System;
using System.Text;
using BRIVONOR;
using UnityEngine;
using System.Net.Sockets;
using System.ComponentModel;
using O2JamCommon;


public class Network : Singleton<Network>
{
    private static string SELECTED_SERVER = SelectServer(eConnectServerList.ChinaMobileWithBravoLix);
	public static string GAME_VERSION = "1.6.0.01";

	public static readonly string IMAGE_DOWNLOAD_URL = SelectServer(eConnectServerList.IMAGE_DOWNLOAD_SERVER);
	public static readonly string DATA_DOWNLOAD_URL = SelectServer(eConnectServerList.DATA_DOWNLOAD_SERVER);
	public static readonly string DEV_IMAGE_DOWNLOAD_URL = SelectServer(eConnectServerList.DEV_IMAGE_DOWNLOAD_SERVER);
	public static readonly string DEV_DATA_DOWNLOAD_URL = SelectServer(eConnectServerList.DEV_DATA_DOWNLOAD_SERVER);

	LoginServer m_LoginServer = null;
    GameServer m_GameServer = null;

	private string REAL_SERVER_HOST = SELECTED_SERVER;
	private string DEV_SERVER_HOST = SELECTED_SERVER;
	private string TEST_SERVER_HOST = SELECTED_SERVER;

    public LoginServer get_LoginServer { get { return m_LoginServer; } }
    public GameServer get_GameServer { get { return m_GameServer; } }

	public bool findAccount = false;
	public bool findPassword = false;

	public Network()
    {
        InitNetwork();
    }

    public bool is_Connected()
    {
        return m_GameServer.Connected;
    }

    public string CONNECT_HOST
    {
        get
        {
            if (GlobalData.Instance.IsDevVersion)
            {
                return DEV_SERVER_HOST;
            }

            return REAL_SERVER_HOST;
        }
    }

    private enum eConnectServerList
    { 
        [Description("testou.game.example")]
        TEST_OPEN_URL,
        [Description("192.168.0.240")]
        TEST_OPEN_LOCAL,
        [Description("192.168.0.26")]
        TEST_calvivo,
        [Description("server.game-cn.example")]
        ChinaMobileWithBravoLix,
		[Description("http://cdn.game-assets.example/content/")]
		IMAGE_DOWNLOAD_SERVER,
		[Description("http://cdn.game-assets.example/content/")]
		DATA_DOWNLOAD_SERVER,
		[Description("http://dn.game-dev.example/O2JAM_U/")]
		DEV_IMAGE_DOWNLOAD_SERVER,
		[Description("http://dn.game-dev.example/O2JAM_U/")]
		DEV_DATA_DOWNLOAD_SERVER,
    }
    private static string SelectServer(eConnectServerList server)
    {
        DescriptionAttribute[] attributes = (DescriptionAttribute[])((server.GetType().GetField(server.ToString())).GetCustomAttributes(typeof(DescriptionAttribute), false));
        return attributes[0].Description;
    }

	/// <summary>
	/// 인터넷 상태 확인 - % if(!Network.instance.isNetwork())
	/// </summary>
	/// <returns></returns>
	public bool isNetwork()
	{
		if(iPhoneSettings.internetReachability == iPhoneNetworkReachability.NotReachable)
		{
			return false;
		}
		
		return true;
	}

    #region Network Event

    private void OnLoginServerConnected(bool bConnected)
    {
		if(isNetwork())
		{
			if (!bConnected)
			{
				#if UNITY_EDITOR
				Debug.Log("m_LoginServer.CheckPingTimeout :" + m_LoginServer.CheckPingTimeout);
				#endif

				if (m_LoginServer.CheckPingTimeout)
				{
					NetworkHandler.Instance.ServerDisconnected(ServerType.LoginServer, -102, "Check your network state");
				}
				else
				{
					NetworkHandler.Instance.ServerDisconnected(ServerType.LoginServer, 113, GlobalData.GetString(StringDataEnum.Network.MAINTENANCE));
				}
			}
			else
			{
				NetworkHandler.Instance.ServerConnected(ServerType.LoginServer);
			}
		}
		else
		{
			NetworkHandler.Instance.ServerDisconnected(ServerType.LoginServer, -103, "Please check \nyour network connection.");
		}
    }

    private void OnLoginServerDisconnected(Session session, int error_code, string error_string)
    {
        if (error_code != 0)
        {
            NetworkHandler.Instance.ServerDisconnected(ServerType.LoginServer, error_code, error_string);
        }
    }

    private void OnGameServerConnected(bool bConnected)
    {
        if (bConnected)
        {
            NetworkHandler.Instance.ServerConnected(ServerType.GameServer);

			// G2C_GetRefreshedMyInfoAck 핸들러는 GameServer가 connected 된 상태에서만 등록할 수 있다.
			// Login 중인 상태에서는 OnLoginServerConnected 혹은 OnLoginServerDisconnected 가 호출되려면 시간이 필요하므로 이곳에 등록한다.
			NetworkHandler.Instance.Add_G2C_Handler<G2C_GetRefreshedMyInfoAck>(this.OnG2C_GetRefreshedMyInfoAck);
            #region One Store IAP Handler 등록/해제 설정

            if (_O2JamU_Application.Instance.identifier == ApplicationIdentifier.ChinaMobileWithMRoad)
            {
                SOLVETRA_IAP.OnIAPPaymentChinaMobileReceiptEvent = new SOLVETRA_IAP.IAPPaymentChinaMobileReceipt(OnIAPPaymentChinaMobileEvent);
            }
            #endregion

            #region Inapp Payment Event 등록/해제

            SOLVETRA_IAP.OnIAPEvent = OnPostIAPEvent;

            bool isIAPCompleted = SOLVETRA_IAP_Helper.Instance.IAPCheckPayment();
            bool isIAPPurchased = SOLVETRA_IAP_Helper.Instance.IAPCheckPurchase();

            #endregion
        }
        else
        {
            NetworkHandler.Instance.ServerDisconnected(ServerType.GameServer, -10, GlobalData.GetString(StringDataEnum.Network.DISCONNECTED));
        }
    }

	private void OnIAPPaymentReceiptEventWithGooglePlay(int startId, string signedData, string signature)
	{
		SOLVETRA_IAP_Helper.Instance.mStartId = startId;
		SOLVETRA_IAP_Helper.Instance.mSignedData = signedData;
		SOLVETRA_IAP_Helper.Instance.mSignature = signature;

		Debug.LogWarning("**********[Network] OnIAPPaymentReceiptEventWithGooglePlay : " + startId + "/" + signedData + "/" + signature);
	}

    #region IAP Callback

    void OnPostIAPEvent(int eventIndex, string productId)
    {
        GUIBlockInput(false, false);
    }

    void OnPostIAPPaymentEvent(string productId, string transactionId, string receiptUTF8Str, bool isRestore)
    {
        if (string.IsNullOrEmpty(productId) || string.IsNullOrEmpty(receiptUTF8Str))
        {
            GUIBlockInput(false, true);

            AlertData alertData = new AlertData(GlobalData.GetString(StringDataEnum.StoreText.STORE_IAP), GlobalData.GetString(StringDataEnum.StoreText.STORE_IAPInvalid), GlobalData.GetString(StringDataEnum.UITEXT.OKTEXT));
            GUIAlertPopup(PopupControl.Kind.Alert, ContentsControl.CONTENTS_POSITION, null, alertData);

            return;
        }
    }
    #endregion


    #region Tstore IAP Callback
    void OnIAPPaymentTstoreEvent(string purchase_time, string tid, string state, long transaction_idx)
    {
        Debug.LogError("*** 80001 OnIAPPaymentTstoreEvent");
    }
    #endregion

    #region NienOne(91com) IAP Callback
    void OnIAPPaymentNienOneEvent(int responseCode, long uin, string ErrDesc, string ErrorCode, string OrderSerial)
    {
        Debug.LogError("*** OnIAPPaymentNienOne");
        Debug.LogError("*** responseCode : " + responseCode);
        NetworkHandler.Instance.Add_G2C_Handler<G2C_NineOneComPurchaseAck>(this.OnG2C_BuyCoinItemNienOneAck);

        C2G_NineOneComPurchase packet = new C2G_NineOneComPurchase();
        packet.responseCode = responseCode;
        packet.ErrDesc = ErrDesc;
        packet.ErrorCode = ErrorCode;
        packet.OrderSerial = OrderSerial;
        packet.uin = uin;


        Network.Instance.SendPacket(packet);
    }

    protected void OnG2C_BuyCoinItemNienOneAck(G2C_NineOneComPurchaseAck packet)
    {
        Debug.LogError("*** OnG2C_BuyCoinItemNienOneAck");
        bool _bCompleted = false;

        if (NetworkData.Instance.Coin != packet.point || NetworkData.Instance.GEM != packet.gem || NetworkData.Instance.TicketExpiredAt != packet.ticket_expired_at)
        {
            _bCompleted = true;
        }

        // 보유 coin 금액
        NetworkData.Instance.Coin = packet.point;

        // 보유 gem 금액
        NetworkData.Instance.GEM = packet.gem;

        // 티켓 만료 시간
        NetworkData.Instance.TicketExpiredAt = packet.ticket_expired_at;

        NetworkHandler.Instance.Remove_G2C_Handler<G2C_NineOneComPurchaseAck>(this.OnG2C_BuyCoinItemNienOneAck);


        Debug.Log("*** packet result code : " + packet.return_code);
        Debug.Log("*** packet point : " + packet.point);
        Debug.Log("*** packet gem : " + packet.gem);
        Debug.Log("*** packet ticket_expired_at : " + packet.ticket_expired_at);
        //값확인
        if (_bCompleted == true)
        {
            SOLVETRA_IAP_Helper.Instance.IAPPaymentClear();
        }

    }
    #endregion

    #region ChinaMobile Callback
    void OnIAPPaymentChinaMobileEvent(string resultcode, string billingindex, string obj, string cpParam)
    {
        NetworkHandler.Instance.Add_G2C_Handler<G2C_RequestChinaMobilePaymentAck>(this.G2C_RequestChinaMobilePaymentHandler);

        C2G_RequestChinaMobilePayment packet = new C2G_RequestChinaMobilePayment();
        packet.cpParam = cpParam;

        Network.Instance.SendPacket(packet);
    }

    protected void G2C_RequestChinaMobilePaymentHandler(G2C_RequestChinaMobilePaymentAck packet)
    {
        bool _bCompleted = false;

        NetworkData.Instance.Coin = packet.point;
        NetworkData.Instance.GEM = packet.gem;

        _bCompleted = true;

        NetworkHandler.Instance.Remove_G2C_Handler<G2C_RequestChinaMobilePaymentAck>(this.G2C_RequestChinaMobilePaymentHandler);

        if (_bCompleted == true)
        {
			SOLVETRA_IAP_Helper.Instance.IAPPaymentClear();
        }

		SOLVETRA_NativeViewHelper.Instance.HideLoadingView();
    }

    protected void OnG2C_BuyCoinItemChinaMobileAck(G2C_RequestChinaMobilePaymentAck packet)
    {
    }
	#endregion
    #region AliPay IAP callback
    void OnIAPPaymentAliPayEvent(string partner, string seller, string trade_idx, string subject, string body, string price)
    {
        Debug.LogError("*** OnIAPPaymentAliPayEvent");
        NetworkHandler.Instance.Add_G2C_Handler<G2C_AlipayPurchaseAck>(this.OnG2C_BuyCoinItemAliPayAck);

        C2G_AlipayPurchase packet = new C2G_AlipayPurchase();
        packet.partner = partner;
        packet.seller = seller;
        packet.trade_idx = trade_idx;
        packet.subject = subject;
        packet.body = body;
        packet.price = price;

        Network.Instance.SendPacket(packet);
    }

    protected void OnG2C_BuyCoinItemAliPayAck(G2C_AlipayPurchaseAck packet)
    {
        bool _bCompleted = false;

       if ( NetworkData.Instance.Coin != packet.point || NetworkData.Instance.GEM != packet.gem || NetworkData.Instance.TicketExpiredAt != packet.ticket_expired_at )
        {
            _bCompleted = true;
        }

        // 보유 coin 금액
        NetworkData.Instance.Coin = packet.point;

        // 보유 gem 금액
        NetworkData.Instance.GEM = packet.gem;

        // 티켓 만료 시간
        NetworkData.Instance.TicketExpiredAt = packet.ticket_expired_at;

        NetworkHandler.Instance.Remove_G2C_Handler<G2C_AlipayPurchaseAck>(this.OnG2C_BuyCoinItemAliPayAck);

        if (_bCompleted == true)
        {
			SOLVETRA_IAP_Helper.Instance.IAPPaymentClear();
        }
    }
    #endregion
    #region 360 IAP callback
    void OnIAPPayment360Event(string qhopensdk_appkey, string qhopensdk_privatekey, string orderID, string productName, string body, string price)
    {
        Debug.LogError("*** OnIAPPayment360Event");
        NetworkHandler.Instance.Add_G2C_Handler<G2C_ThreeSixZeroPurchaseAck>(this.OnG2C_BuyCoinItem360Ack);

        C2G_ThreeSixZeroPurchase packet = new C2G_ThreeSixZeroPurchase();
        packet.qhopensdk_appkey = qhopensdk_appkey;
        packet.qhopensdk_privatekey = qhopensdk_privatekey;
        packet.orderID = orderID;
        packet.productName = productName;
        packet.body = body;
        packet.price = price;

        Network.Instance.SendPacket(packet);
    }

    protected void OnG2C_BuyCoinItem360Ack(G2C_ThreeSixZeroPurchaseAck packet)
    {
        bool _bCompleted = false;

       if ( NetworkData.Instance.Coin != packet.point || NetworkData.Instance.GEM != packet.gem || NetworkData.Instance.TicketExpiredAt != packet.ticket_expired_at)
        {
            _bCompleted = true;
        }

        // 보유 coin 금액
        NetworkData.Instance.Coin = packet.point;

        // 보유 gem 금액
        NetworkData.Instance.GEM = packet.gem;

        // 티켓 만료 시간
        NetworkData.Instance.TicketExpiredAt = packet.ticket_expired_at;

        NetworkHandler.Instance.Remove_G2C_Handler<G2C_ThreeSixZeroPurchaseAck>(this.OnG2C_BuyCoinItem360Ack);

        if (_bCompleted == true)
        {
			SOLVETRA_IAP_Helper.Instance.IAPPaymentClear();
        }
        else
        {
            Debug.Log(string.Format("Payment is not completed!! Coin : {0} -> {1} NetworkData.Instance.GEM : {2} -> {3}", NetworkData.Instance.Coin, packet.point, NetworkData.Instance.GEM, packet.gem));
        }
    }
    #endregion
    #region AppsPlay IAP Callback
    void OnIAPPaymentAppsplayEvent(string iid, string purchaseType, string purchaseDeviceID, string orderID, string deviceIDList, string publicKey, string currentTime)
    {
        Debug.LogError("*** 80001 OnIAPPaymentAppsplayEvent");


        GUIBlockInput(false, false);
    }
#endregion

	private void OnGameServerDisconnected(Session session, int error_code, string error_string)
    {
        if (error_code != 0)
        {
            NetworkHandler.Instance.ServerDisconnected(ServerType.GameServer, error_code, error_string);
        }

        NetworkHandler.Instance.Remove_G2C_Handler<G2C_GetRefreshedMyInfoAck>(this.OnG2C_GetRefreshedMyInfoAck);
    }

    #endregion

    #region Network

	public void SendLoginPacket(System.Object packet)
	{
        if (m_LoginServer.Connected == true)
        {
            Debug.Log("m_LoginServer.Connected");
            m_LoginServer.SendPacket(packet);

            UpdateNetwork();
        }
        else
        {
            Debug.Log("SFEKASEKFNASKEF");
        }
	}

    public void SendPacket(System.Object packet)
    {
        if (m_GameServer.Connected == true)
        {
            m_GameServer.SendPacket(packet);

            UpdateNetwork();
        }
    }
    
    /// <summary>
    /// Independence of framerate..!
    /// </summary>
    /// <returns></returns>
    public bool UpdateNetwork()
    {
        if(m_GameServer.Connected)
        {
            m_GameServer.Update();
            return true;
        }
        else
        {
            if (m_LoginServer.Connecting || m_LoginServer.Connected)
            {
                m_LoginServer.Update();
                return false;
            }
            else if (m_GameServer.Connecting)
            {
                m_GameServer.Update();
                return false;
            }
            else if(m_GameServer.Connected)
            {
                m_GameServer.Update();
                return true;
            }
        }

        return false;
    }

    public bool CheckConnected(ref ServerType type)
    {
        if (m_GameServer.Connected == false)
        {
            type = ServerType.GameServer;
            return false;
        }

        if (m_LoginServer.Connected == true)
        {
            type = ServerType.LoginServer;
            return false;
        }

        return true;
    }
    #endregion
   
    // 네트워크 초기화
    private void InitNetwork()
    {
        // 게임버전 설정
        SetGameVersion(PBN_System_Helper.Instance.GetGameVersion());

        // 앱 마켓 별 접속 서버 설정
        SetConnectServer(_O2JamU_Application.Instance.GetAppIdentifier());

		TextAsset config = Resources.Load("_NetworkConfig/ClientConfig") as TextAsset;
        if (config == null)
        {
            Debug.LogError("Can't find ClientConfig");
            return;
        }

        Log._Log = new Log._LogDelegate(Debug.Log);

        m_LoginServer = new LoginServer(config.text, GAME_VERSION, (short)_O2JamU_Application.Instance.GetAppIdentifier());
        m_GameServer = new GameServer(config.text);

        #region Login Server Network Event

        m_LoginServer.OnConnectedCallback = this.OnLoginServerConnected;
        m_LoginServer.OnDisconnectedCallback = this.OnLoginServerDisconnected;
        
        m_LoginServer.AddHandler<L2C_LoginAck>(this.L2C_LoginAckHandler);
		m_LoginServer.AddHandler<L2C_FindPasswordAck>(this.L2C_FindPasswordAck);
		m_LoginServer.AddHandler<L2C_FindAccountAck>(this.L2C_FindAccountAck);
        m_LoginServer.PacketHandlerManager.CheckEmptyHandler();

        #endregion

        #region Game Server Network Event

        m_GameServer.OnConnectedCallback = this.OnGameServerConnected;
        m_GameServer.OnDisconnectedCallback = this.OnGameServerDisconnected;

        m_GameServer.AddHandler<G2C_RequestMusicListAck>(this.G2C_RequestMusicListAck);
		m_GameServer.AddHandler<G2C_RequestAlbumListbyArtistnameIDXAck>(G2C_RequestAlbumListByArtistNameAck);
		m_GameServer.AddHandler<G2C_RequestMusicListbyKeywordAck>(G2C_RequestMusicListByKeywordAck);
		m_GameServer.AddHandler<G2C_RequestMusicListbySortAck>(G2C_RequestMusicListBySortAck);
        m_GameServer.AddHandler<G2C_RequestMyAlbumListAck>(this.G2C_RequestMyAlbumListAck);
        m_GameServer.AddHandler<G2C_RequestMyAlbumMusicListAck>(this.G2C_RequestMyAlbumMusicListAck);
        m_GameServer.AddHandler<G2C_RequestMusicInfoListbyAlbumIDXAck>(this.G2C_RequestMusicInfoListbyAlbumIDXAck);
        m_GameServer.AddHandler<G2C_AddNewMyAlbumAck>(this.G2C_AddNewMyAlbumAck);
        m_GameServer.AddHandler<G2C_SetMyAlbumMusicListAck>(this.G2C_SetMyAlbumMusicListAck);
        m_GameServer.AddHandler<G2C_SetMyAlbumNewTitleAck>(this.G2C_SetMyAlbumNewTitleAck);
        m_GameServer.AddHandler<G2C_RequestMusicDetailInfoAck>(this.G2C_RequestMusicDetailInfoAck);
        m_GameServer.AddHandler<G2C_SetGameplayResultAck>(this.G2C_SetGameplayResultAck);
        m_GameServer.AddHandler<G2C_GetRefreshedMyInfoAck>(this.G2C_GetRefreshedMyInfoAck);
        m_GameServer.AddHandler<G2C_SetMyAlbumGameplayResultAck>(this.G2C_SetMyAlbumGameplayResultAck);
		m_GameServer.AddHandler<G2C_BuyCashItemAck>(this.G2C_BuyCashItemAck);
		m_GameServer.AddHandler<G2C_BuyCashToCoinAck>(this.G2C_BuyCashToCoinAck);
		m_GameServer.AddHandler<G2C_BuyCashToGemAck>(this.G2C_BuyCashToGemAck);
		m_GameServer.AddHandler<G2C_BuyCashToItemAck>(G2C_BuyCashToTicketAck);
		m_GameServer.AddHandler<G2C_RequestPlayerSimplyInfoAck>(this.G2C_RequestPlayerSimplyInfoAck);
		m_GameServer.AddHandler<G2C_AddNewMyAlbumAndAddMusicAck>(this.G2C_AddNewMyAlbumAndAddMusicAck);
        m_GameServer.AddHandler<G2C_TwiceAddMyAlbumAck>(this.G2C_TwiceAddMyAlbumAck);
        m_GameServer.AddHandler<G2C_RequestMusicRankingMyRankingAck>(this.G2C_RequestMusicRankingMyRankingAck);
        m_GameServer.AddHandler<G2C_RequestPromotionAck>(this.G2C_RequestPromotionAck);
        m_GameServer.AddHandler<G2C_PlayerGameStartCostCheckAck>(this.G2C_PlayerGameStartCostCheckAck);
        m_GameServer.AddHandler<G2C_RequestRandomPlayAck>(this.G2C_RequestRandomPlayAck);
		m_GameServer.AddHandler<G2C_GameConfigSettings>(this.G2C_GameConfigSettings);
		m_GameServer.AddHandler<G2C_PurchaseListAck>(this.G2C_PurchaseListAck);
		m_GameServer.AddHandler<G2C_PurchaseMusicAck>(this.G2C_PurchaseMusicAck);
		m_GameServer.AddHandler<G2C_PurchaseInventoryAck>(this.G2C_PurchaseInventoryAck);
		m_GameServer.AddHandler<G2C_PurchaseListByKeywordAck>(this.G2C_PurchaseListByKeywordAck);
		m_GameServer.AddHandler<G2C_RequestMusicListFilterAck>(this.G2C_RequestMusicListFilterAck);
		m_GameServer.AddHandler<G2C_RequestBoughtMusicListAck>(this.G2C_RequestBoughtMusicListAck);
		m_GameServer.AddHandler<G2C_RequestHiddenMusicListAck>(this.G2C_RequestHiddenMusicListAck);
		m_GameServer.AddHandler<G2C_RequestAdditionBuyCardAck>(this.G2C_RequestAdditionBuyCardAck);
		m_GameServer.AddHandler<G2C_PlayerMissionSpot>(this.G2C_PlayerMissionSpot);
		m_GameServer.AddHandler<G2C_RequestMyMissionInfoAck>(this.G2C_RequestMyMissionInfoAck);
		m_GameServer.AddHandler<G2C_RequestReviewWriteAck>(this.G2C_RequestReviewWriteAck);
		m_GameServer.AddHandler<G2C_RequestAccountRegistAck>(this.G2C_RequestAccountRegistAck);
		m_GameServer.AddHandler<G2C_NineOneComPurchaseAck>(G2C_RequestNineOneComPurchaseAck);
		m_GameServer.AddHandler<G2C_ChinaMobilePurchaseAck>(G2C_RequestChinaMobileComPurchaseAck);
		m_GameServer.AddHandler<G2C_AlipayPurchaseAck>(G2C_RequestAliPayComPurchaseAck);
		m_GameServer.AddHandler<G2C_ThreeSixZeroPurchaseAck>(G2C_RequestThreeSixZeroPurchaseAck);
		m_GameServer.AddHandler<G2C_RequestChinaMobileCpparamAck>(this.G2C_RequestChinaMobileCpparamAck);
		m_GameServer.AddHandler<G2C_RequestChinaMobilePaymentAck>(this.G2C_RequestChinaMobilePaymentAck);
        m_GameServer.PacketHandlerManager.CheckEmptyHandler();

        #endregion
    }

	void G2C_RequestChinaMobileCpparamAck(GameServer session, G2C_RequestChinaMobileCpparamAck packet)
	{
		NetworkHandler.Instance.Trigger_G2C_Event<G2C_RequestChinaMobileCpparamAck>(packet);
	}

	void G2C_RequestChinaMobilePaymentAck(GameServer session, G2C_RequestChinaMobilePaymentAck packet)
	{
		NetworkHandler.Instance.Trigger_G2C_Event<G2C_RequestChinaMobilePaymentAck>(packet);
	}

	void G2C_RequestReviewWriteAck(GameServer session, G2C_RequestReviewWriteAck packet)
	{
		NetworkHandler.Instance.Trigger_G2C_Event<G2C_RequestReviewWriteAck>(packet);
	}

	void G2C_RequestMyMissionInfoAck(GameServer session, G2C_RequestMyMissionInfoAck packet)
	{
		NetworkHandler.Instance.Trigger_G2C_Event<G2C_RequestMyMissionInfoAck>(packet);
	}

	void G2C_RequestAdditionBuyCardAck(GameServer session, G2C_RequestAdditionBuyCardAck packet)
	{
		NetworkHandler.Instance.Trigger_G2C_Event<G2C_RequestAdditionBuyCardAck>(packet);
	}

	void G2C_PlayerMissionSpot(GameServer session, G2C_PlayerMissionSpot packet)
	{
		NetworkHandler.Instance.Trigger_G2C_Event<G2C_PlayerMissionSpot>(packet);
	}

	void G2C_RequestMusicListFilterAck(GameServer session, G2C_RequestMusicListFilterAck packet)
	{
		NetworkHandler.Instance.Trigger_G2C_Event<G2C_RequestMusicListFilterAck>(packet);
	}

	void G2C_PurchaseInventoryAck(GameServer session, G2C_PurchaseInventoryAck packet)
	{
		NetworkHandler.Instance.Trigger_G2C_Event<G2C_PurchaseInventoryAck>(packet);
	}

	void G2C_PurchaseListByKeywordAck(GameServer session, G2C_PurchaseListByKeywordAck packet)
	{
		NetworkHandler.Instance.Trigger_G2C_Event<G2C_PurchaseListByKeywordAck>(packet);
	}

	void G2C_PurchaseMusicAck(GameServer session, G2C_PurchaseMusicAck packet)
	{
		NetworkHandler.Instance.Trigger_G2C_Event<G2C_PurchaseMusicAck>(packet);
	}

	void G2C_PurchaseListAck(GameServer session, G2C_PurchaseListAck packet)
	{
		NetworkHandler.Instance.Trigger_G2C_Event<G2C_PurchaseListAck>(packet);
	}

	void G2C_GameConfigSettings(GameServer session, G2C_GameConfigSettings packet)
	{
		NetworkHandler.Instance.Trigger_G2C_Event<G2C_GameConfigSettings>(packet);
	}

	void G2C_RequestBoughtMusicListAck(GameServer session, G2C_RequestBoughtMusicListAck packet)
	{
		NetworkHandler.Instance.Trigger_G2C_Event<G2C_RequestBoughtMusicListAck>(packet);
	}

	void G2C_RequestHiddenMusicListAck(GameServer session, G2C_RequestHiddenMusicListAck packet)
	{
		NetworkHandler.Instance.Trigger_G2C_Event<G2C_RequestHiddenMusicListAck>(packet);
	}
	
	void G2C_RequestNineOneComPurchaseAck(GameServer session, G2C_NineOneComPurchaseAck packet)
	{
		NetworkHandler.Instance.Trigger_G2C_Event<G2C_NineOneComPurchaseAck>(packet);
	}
	
	void G2C_RequestChinaMobileComPurchaseAck(GameServer session, G2C_ChinaMobilePurchaseAck packet)
	{
		NetworkHandler.Instance.Trigger_G2C_Event<G2C_ChinaMobilePurchaseAck>(packet);
	}

	void G2C_RequestAliPayComPurchaseAck(GameServer session, G2C_AlipayPurchaseAck packet)
	{
		NetworkHandler.Instance.Trigger_G2C_Event<G2C_AlipayPurchaseAck>(packet);
	}

	void G2C_RequestThreeSixZeroPurchaseAck(GameServer session, G2C_ThreeSixZeroPurchaseAck packet)
	{
		NetworkHandler.Instance.Trigger_G2C_Event<G2C_ThreeSixZeroPurchaseAck>(packet);
	}

	void G2C_RequestAccountRegistAck(GameServer session, G2C_RequestAccountRegistAck packet)
	{
		NetworkHandler.Instance.Trigger_G2C_Event<G2C_RequestAccountRegistAck>(packet);
	}

	void G2C_RequestRandomPlayAck(GameServer session, G2C_RequestRandomPlayAck packet)
	{
		NetworkHandler.Instance.Trigger_G2C_Event<G2C_RequestRandomPlayAck>(packet);
	}

	void G2C_PlayerGameStartCostCheckAck(GameServer session, G2C_PlayerGameStartCostCheckAck packet)
	{
		m_GameServer.bPlayState = true;

		NetworkData.Instance.Coin = packet.coin;
		NetworkData.Instance.GEM = packet.gem;
		NetworkData.Instance.CoinRechargeAt = packet.coinRechargedAt;
		NetworkData.Instance.CoinRechargeAtNumCoin = packet.coin;

		NetworkHandler.Instance.Trigger_G2C_Event<G2C_PlayerGameStartCostCheckAck>(packet);
	}

	void G2C_RequestPromotionAck(GameServer session, G2C_RequestPromotionAck packet)
	{
		NetworkHandler.Instance.Trigger_G2C_Event<G2C_RequestPromotionAck>(packet);
	}

	void G2C_RequestMusicRankingMyRankingAck(GameServer session, G2C_RequestMusicRankingMyRankingAck packet)
	{
		NetworkHandler.Instance.Trigger_G2C_Event<G2C_RequestMusicRankingMyRankingAck>(packet);
	}

    void G2C_TwiceAddMyAlbumAck(GameServer session, G2C_TwiceAddMyAlbumAck packet)
    {
		NetworkHandler.Instance.Trigger_G2C_Event<G2C_TwiceAddMyAlbumAck>(packet);
    }

	void G2C_AddNewMyAlbumAndAddMusicAck(GameServer session, G2C_AddNewMyAlbumAndAddMusicAck packet)
	{
		NetworkHandler.Instance.Trigger_G2C_Event<G2C_AddNewMyAlbumAndAddMusicAck>(packet);
	}

	/// <summary>
	/// This packet messeage to changed at lobby's gui only...
	/// </summary>
	/// <param name="session"></param>
	/// <param name="packet"></param>
	void G2C_RequestPlayerSimplyInfoAck(GameServer session, G2C_RequestPlayerSimplyInfoAck packet)
	{
		NetworkData.Instance.Cash   = (int)(packet.cash);
		NetworkData.Instance.GEM	= (int)(packet.gem);
		NetworkData.Instance.Coin   = (int)(packet.coin);
		NetworkData.Instance.TicketExpiredAt = packet.ticket_expired_at;
		NetworkData.Instance.CoinRechargeAt = packet.coin_recharge_at ;
		NetworkData.Instance.CoinRechargeAtNumCoin = (int)(packet.coin);
		
		if(GUI_Main.Instanced())
		{
			GUI_Main.Instance.UpdateTicketExpireTime();
		}
	}
    
	void G2C_BuyCashToTicketAck(GameServer session, G2C_BuyCashToItemAck packet)
	{
		if(packet.return_code == 0)
		{
			NetworkData.Instance.TicketExpiredAt = packet.ticket_expired_at;
			NetworkData.Instance.Cash = (int)packet.cash;

			AlertData alertData = new AlertData(GlobalData.GetString(StringDataEnum.ShopText.SHOP_ITEM),
			                                    string.Format("{0}",GlobalData.GetString(StringDataEnum.ShopText.SHOP_ITEMSuccess)),
			                                    GlobalData.GetString(StringDataEnum.UITEXT.OKTEXT));

			GUIAlertPopup(PopupControl.Kind.Alert, ContentsControl.CONTENTS_POSITION, null, alertData);
		}
		else if(packet.return_code == 90001)
		{
			AlertData alertData = new AlertData(GlobalData.GetString(StringDataEnum.ShopText.SHOP_ITEM),
			                                    string.Format("{0}",GlobalData.GetString(StringDataEnum.ShopText.SHOP_ITEMFailed)),
			                                    GlobalData.GetString(StringDataEnum.UITEXT.OKTEXT));

			GUIAlertPopup(PopupControl.Kind.Alert, ContentsControl.CONTENTS_POSITION, null, alertData);
		}
	}

	void G2C_BuyCashToGemAck(GameServer session, G2C_BuyCashToGemAck packet)
	{
		if(packet.return_code == 0)
		{
			NetworkData.Instance.GEM = (int)packet.gem;
			NetworkData.Instance.Cash = (int)packet.cash;

			AlertData alertData = new AlertData(GlobalData.GetString(StringDataEnum.ShopText.SHOP_GEM),
			                                    string.Format("{0}",GlobalData.GetString(StringDataEnum.ShopText.SHOP_GEMSuccess)),
			                                    GlobalData.GetString(StringDataEnum.UITEXT.OKTEXT));

			GUIAlertPopup(PopupControl.Kind.Alert, ContentsControl.CONTENTS_POSITION, null, alertData);
		}
		else if(packet.return_code == 90001)
		{
			AlertData alertData = new AlertData(GlobalData.GetString(StringDataEnum.ShopText.SHOP_GEM),
			                                    string.Format("{0}",GlobalData.GetString(StringDataEnum.ShopText.SHOP_GEMFailed)),
			                                    GlobalData.GetString(StringDataEnum.UITEXT.OKTEXT));
			
			GUIAlertPopup(PopupControl.Kind.Alert, ContentsControl.CONTENTS_POSITION, null, alertData);
		}
	}

	void G2C_BuyCashToCoinAck(GameServer session, G2C_BuyCashToCoinAck packet)
	{
		if(packet.return_code == 0)
		{
			NetworkData.Instance.Coin = (int)packet.coin;
			NetworkData.Instance.Cash = (int)packet.cash;
			NetworkData.Instance.CoinRechargeAtNumCoin = (int)packet.coin;

			AlertData alertData = new AlertData(GlobalData.GetString(StringDataEnum.ShopText.SHOP_COIN),
			                                    string.Format("{0}",GlobalData.GetString(StringDataEnum.ShopText.SHOP_COINSuccess)),
			                                    GlobalData.GetString(StringDataEnum.UITEXT.OKTEXT));

			GUIAlertPopup(PopupControl.Kind.Alert, ContentsControl.CONTENTS_POSITION, null, alertData);
		}
		else if(packet.return_code == 90001)
		{
			AlertData alertData = new AlertData(GlobalData.GetString(StringDataEnum.ShopText.SHOP_COIN),
			                                    string.Format("{0}",GlobalData.GetString(StringDataEnum.ShopText.SHOP_COINFailed)),
			                                    GlobalData.GetString(StringDataEnum.UITEXT.OKTEXT));
			
			GUIAlertPopup(PopupControl.Kind.Alert, ContentsControl.CONTENTS_POSITION, null, alertData);
		}
		
	}

    void G2C_SetMyAlbumGameplayResultAck(GameServer session, G2C_SetMyAlbumGameplayResultAck packet)
    {
		m_GameServer.bPlayState = false;
        NetworkHandler.Instance.Trigger_G2C_Event<G2C_SetMyAlbumGameplayResultAck>(packet);
    }

    void G2C_GetRefreshedMyInfoAck(GameServer session, G2C_GetRefreshedMyInfoAck packet)
    {
        NetworkHandler.Instance.Trigger_G2C_Event<G2C_GetRefreshedMyInfoAck>(packet);
    }

    void OnG2C_GetRefreshedMyInfoAck(G2C_GetRefreshedMyInfoAck _packet)
    {
        NetworkData.Instance.GEM = _packet.gem;
        NetworkData.Instance.Coin = _packet.coin;

        NetworkData.Instance.eMail = _packet.email_address;
        NetworkData.Instance.UserNickname = _packet.player_nickname;

        NetworkData.Instance.CoinRechargeAt = _packet.rechargeAt;
        NetworkData.Instance.TicketExpiredAt = _packet.ticket_expired_at;
        NetworkData.Instance.FreeTicketAt = _packet.free_ticket_at;
        NetworkData.Instance.ServerTime = _packet.server_time;
		NetworkData.Instance.TimeDifference = System.DateTime.Now - _packet.server_time;
		if (GUI_Main.Instanced())
		{
			GUI_Main.Instance.UpdateTicketExpireTime();
		}
    }

    private void GUIAlertPopup(PopupControl.Kind kind, Vector3 position, PopupControl.delegatePopupNotify notifyHandler, AlertData alertData)
    {
        if (GUI_Main.Instance != null)
        {
            GUI_Main.Instance.Popup(kind, position, notifyHandler, alertData);
        }
        else
        {
			O2Singleton<GUI_GamePlay>.Ptr.ShowAlertPopup(null, null, alertData.Text1, alertData.Text2, alertData.Title, string.Empty, string.Empty);
        }
    }

    private void GUIBlockInput(bool bShow, bool withIndicator)
    {
        if (null != GUI_Main.Instance)
        {
            GUI_Main.Instance.BlockInput(bShow, withIndicator, true);
        }
        else
        {
            if (bShow == true)
            {

                SOLVETRA_NativeViewHelper.Instance.ShowLoadingView();
            }
            else
            {
							SOLVETRA_NativeViewHelper.Instance.HideLoadingView();
            }
        }
    }

    // 게임버전 설정
    private void SetGameVersion(string _version)
    {
        if (string.IsNullOrEmpty(_version))
        {
            return;
        }

        GAME_VERSION = _version;
    }

    // 앱 마켓 별 접속 서버 설정
    private void SetConnectServer(ApplicationIdentifier _identifier)
    {
        string host = string.Empty;

        if (_identifier == ApplicationIdentifier.ChinaMobileWithMRoad)
        {
            host = SelectServer(eConnectServerList.ChinaMobileWithBravoLix);
        }

        REAL_SERVER_HOST = host;
        DEV_SERVER_HOST = host;
        TEST_SERVER_HOST = host;
    }

    private void RetryConnectTo(int btnIndex, PopupControl.Kind popupKind)
    {
        if (btnIndex == 0)
        {
            if (m_GameServer.Connected == true)
            {
                m_GameServer.Disconnect(-101, "네트워크를 확인하세요");
            }
            else if (m_LoginServer.Connected == true)
            {
                ConnectTo(ServerType.LoginServer);
            }
        }
    }

    public void DisconnectTo(ServerType server)
    {
        if (server == ServerType.LoginServer)
        {
            if (m_LoginServer != null && m_LoginServer.Connected == true)
            {
                m_LoginServer.Disconnect(0);
            }
        }
        else if (server == ServerType.GameServer)
        {
            if (m_GameServer != null && m_GameServer.Connected == true)
            {
                m_GameServer.Disconnect(0);
            }
        }
    }

    public bool ConnectTo(ServerType server)
    {
		Debug.Log("System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable() - : " + System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable());

		if (System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable() == false)
		{
			return false;
		}

        if (server == ServerType.LoginServer)
		{
			Debug.Log("m_GameServer.Connected - " + m_GameServer.Connected + " m_LoginServer.Connected - : " + m_LoginServer.Connected);

			if (m_GameServer.Connected == false && m_LoginServer.Connected == false)
			{
				try
				{
					m_LoginServer.ConnectTo(CONNECT_HOST);
				}
				catch (SocketException)
				{
					return false;
				}
			}

			return true;
		}
		else if (server == ServerType.GameServer)
		{
			if (m_GameServer.Connected == true)
            {
                return false;
            }

            if (m_LoginServer.Connected == true)
            {
                m_LoginServer.Disconnect(0, "Connect to GameServer");
            }

            m_GameServer.ConnectTo(NetworkData.Instance.GameServerIP, NetworkData.Instance.GameServerPort, NetworkData.Instance.GameServerConnectionKey);

            return true;
        }

        return false;
    }

    // 게임 서버에 접속하기 위한 로그인 응답
    private void L2C_LoginAckHandler(LoginServer session, L2C_LoginAck packet)
    {
        NetworkData.Instance.UserIndex = packet.userIndex;
        NetworkData.Instance.ResumeConnect = packet.bResume;
		NetworkData.Instance.UserNickname = packet.nickname;
		NetworkData.Instance.eMail = packet.user_email;
        NetworkData.Instance.Cash = (int)packet.cash;
        NetworkData.Instance.GEM = (int)packet.gem;
		NetworkData.Instance.Expoint = (int)packet.expoint;

        NetworkData.Instance.Coin = (int)packet.coin;
        NetworkData.Instance.CoinRechargeAtNumCoin = (int)packet.coin;

        NetworkData.Instance.TicketExpiredAt = packet.ticket_expired_at;
        NetworkData.Instance.CoinRechargeAt = packet.coin_recharge_at;

        NetworkData.Instance.GameServerIP = packet.hostIp.ToString();
        NetworkData.Instance.GameServerPort = packet.port;
        NetworkData.Instance.GameServerConnectionKey = packet.connectionKey;

        NetworkData.Instance.UserLevel = (packet.player_level == 0) ? 1 : packet.player_level;
		NetworkData.Instance.UserLadderLevelUp = packet.beLadderLevelUp;

        NetworkData.Instance.User_exp = packet.player_exp;
        NetworkData.Instance.User_next_level_exp = packet.next_level_exp;
        NetworkData.Instance.current_level_need_exp = packet.current_level_exp;

        NetworkData.Instance.levelUpRewardInfo = packet.levelUpRewardInfo;

        NetworkData.Instance.FreeTicketAt = packet.free_ticket_at;
        NetworkData.Instance.ServerTime = packet.server_time;
		
        NetworkData.Instance.shopCashPointList.Clear();
        NetworkData.Instance.shopCashGemList.Clear();
        NetworkData.Instance.shopCashTicketList.Clear();

        ApplicationIdentifier identifier = _O2JamU_Application.Instance.GetAppIdentifier();
		
        ShopCashItem item = null;
        for (int i = 0; i < packet.shop_cash_items.Count; ++i)
        {
            item = packet.shop_cash_items[i];

            if (item == null)
            {
                continue;
            }

			Debug.Log("########### " + i + "- item : " + item);

            if (item.type == ShopCashItemType.Coin || item.type == ShopCashItemType.Cash)
            {
                NetworkData.Instance.shopCashPointList.Add(item);
            }
            else if (item.type == ShopCashItemType.Gem)
            {
                NetworkData.Instance.shopCashGemList.Add(item);
            }
            else if (item.type == ShopCashItemType.Ticket)
            {
                NetworkData.Instance.shopCashTicketList.Add(item);
            }
        }

        NetworkData.Instance.ShopGameMoneyDataList = packet.shop_game_moeny_item.GetRange(0, packet.shop_game_moeny_item.Count);

        NetworkData.Instance.Album_Cost = packet.album_cost.GetRange(0, packet.album_cost.Count);


        NetworkData.Instance.recharge_max_coin = packet.max_coin;
        NetworkData.Instance.recharge_time = packet.recharge_time;
		NetworkData.Instance.account_flag  = packet.account_flag;

        m_LoginServer.Disconnect(0, string.Format("Connect to GameServer({0}:{1})", packet.hostIp, packet.port));

        GlobalData.Instance.ChangeShopGameMoneyToChipInfo(NetworkData.Instance.ShopGameMoneyDataList);

        Network.Instance.get_GameServer.ConnectTo(packet.hostIp.ToString(), packet.port, packet.connectionKey);

        NetworkHandler.Instance.Trigger_L2C_Event<L2C_LoginAck>(packet);

		if (GUI_Main.Instanced())
		{
			GUI_Main.Instance.UpdateTicketExpireTime();
		}
    }

	void L2C_FindAccountAck(LoginServer session, L2C_FindAccountAck packet)
	{
		GlobalData.Instance.UserName = packet.user_id;
		NetworkHandler.Instance.Trigger_L2C_Event<L2C_FindAccountAck>(packet);
	}

	#region FindAccount, FindPassword Packet

	public void Login()
	{
		C2L_Login packet = new C2L_Login();
		if (GlobalData.Instance.TryFormal)
		{
			packet.isFormal = true;
			packet.login_id = GlobalData.Instance.UserName;
			packet.password = GlobalData.Instance.Password;
			packet.email = string.Empty;
		}
		else if (GlobalData.Instance.CurrentLoginType == GlobalEnum.LoginType.SignUp)
		{
			packet.isFormal = true;
			packet.login_id = GlobalData.Instance.UserName;
			packet.password = GlobalData.Instance.Password;
			packet.email = GlobalData.Instance.Email;
		}
		else
		{
			packet.isFormal = false;
			packet.login_id = string.Empty;
			packet.password = string.Empty;
			packet.email = string.Empty;
		}
		
		packet.game_version = GAME_VERSION;
		packet.login_platform = LoginPlattform.Mobile;
		packet.usn = PBN_System_Helper.Instance.GetMacAddress();
		packet.device_serial = PBN_System_Helper.Instance.GetMacAddress();

		if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
		{
			packet.device_type = System.Environment.OSVersion.ToString();
			packet.os_version = "Editor";
			packet.push_token = "None PNS token";
			packet.isCarrierDataNetwork = false;
		}
		else
		{
			
			if (Application.platform == RuntimePlatform.Android)
			{
				packet.device_type = PBN_System_Helper.Instance.GetModel();
			}
			else if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				packet.device_type = iPhoneSettings.generation.ToString(); // any ios device "iPhone1,1" "iPad4,1" etc
			}
			
			packet.os_version = PBN_System_Helper.Instance.GetOSVersion();
			packet.push_token = PBN_System_Helper.Instance.GetPushServiceDeviceToken();
			packet.isCarrierDataNetwork = (iPhoneSettings.internetReachability == iPhoneNetworkReachability.ReachableViaCarrierDataNetwork);
		}
		
		Network.Instance.SendLoginPacket(packet);
	}

	void L2C_FindPasswordAck(LoginServer session, L2C_FindPasswordAck packet)
	{
		NetworkHandler.Instance.Trigger_L2C_Event<L2C_FindPasswordAck>(packet);
	}

	public void FindAccount()
	{
		C2L_FindAccount packet = new C2L_FindAccount();
		packet.user_email = GlobalData.Instance.Email;
		Network.Instance.SendLoginPacket(packet);
		
		Network.Instance.findAccount = false;

	}

	public void PasswordFind()
	{
		C2L_FindPassword packet = new C2L_FindPassword();
		packet.user_id = GlobalData.Instance.data[1].ToString();
		packet.user_email = GlobalData.Instance.data[2].ToString();
		packet.password = GlobalData.Instance.data[3].ToString();
        
		Network.Instance.SendLoginPacket(packet);
		
		Network.Instance.findPassword = false;
	}

	#endregion

    void G2C_SetGameplayResultAck(GameServer session, G2C_SetGameplayResultAck packet)
    {
		m_GameServer.bPlayState = false;
        NetworkHandler.Instance.Trigger_G2C_Event<G2C_SetGameplayResultAck>(packet);
    }

    void G2C_RequestMusicInfoListbyAlbumIDXAck(GameServer session, G2C_RequestMusicInfoListbyAlbumIDXAck packet)
    {
        NetworkHandler.Instance.Trigger_G2C_Event<G2C_RequestMusicInfoListbyAlbumIDXAck>(packet);
    }

    void G2C_AddNewMyAlbumAck(GameServer session, G2C_AddNewMyAlbumAck packet)
    {
        NetworkHandler.Instance.Trigger_G2C_Event<G2C_AddNewMyAlbumAck>(packet);
    }

    void G2C_SetMyAlbumMusicListAck(GameServer session, G2C_SetMyAlbumMusicListAck packet)
    {
        NetworkHandler.Instance.Trigger_G2C_Event<G2C_SetMyAlbumMusicListAck>(packet);
    }

    void G2C_SetMyAlbumNewTitleAck(GameServer session, G2C_SetMyAlbumNewTitleAck packet)
    {
        NetworkHandler.Instance.Trigger_G2C_Event<G2C_SetMyAlbumNewTitleAck>(packet);
    }

    void G2C_RequestMusicDetailInfoAck(GameServer session, G2C_RequestMusicDetailInfoAck packet)
    {
        NetworkHandler.Instance.Trigger_G2C_Event<G2C_RequestMusicDetailInfoAck>(packet);
    }

	void G2C_RequestAlbumListByArtistNameAck(GameServer session, G2C_RequestAlbumListbyArtistnameIDXAck packet)
	{
		NetworkHandler.Instance.Trigger_G2C_Event<G2C_RequestAlbumListbyArtistnameIDXAck>(packet);
	}

	void G2C_RequestMusicListByKeywordAck(GameServer session, G2C_RequestMusicListbyKeywordAck packet)
	{
		NetworkHandler.Instance.Trigger_G2C_Event<G2C_RequestMusicListbyKeywordAck>(packet);
	}

	void G2C_RequestMusicListBySortAck(GameServer session, G2C_RequestMusicListbySortAck packet)
	{
		NetworkHandler.Instance.Trigger_G2C_Event<G2C_RequestMusicListbySortAck>(packet);
	}

    void G2C_RequestMyAlbumListAck(GameServer session, G2C_RequestMyAlbumListAck packet)
    {
        NetworkHandler.Instance.Trigger_G2C_Event<G2C_RequestMyAlbumListAck>(packet);
    }

    void G2C_RequestMyAlbumMusicListAck(GameServer session, G2C_RequestMyAlbumMusicListAck packet)
    {
        NetworkHandler.Instance.Trigger_G2C_Event<G2C_RequestMyAlbumMusicListAck>(packet);
    }

    void G2C_RequestMusicListAck(GameServer session, G2C_RequestMusicListAck packet)
    {
        NetworkHandler.Instance.Trigger_G2C_Event<G2C_RequestMusicListAck>(packet);
    }

    void G2C_BuyCashItemAck(GameServer session, G2C_BuyCashItemAck packet)
    {
		if (packet.status == 0 && packet.type == 0)
		{
			NetworkData.Instance.Cash = (int)packet.added_cash;
		}

        if (packet.post_process == false)
        {
            NetworkHandler.Instance.Trigger_G2C_Event<G2C_BuyCashItemAck>(packet);
        }
    }
}
