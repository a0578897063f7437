/*
 * Holds one shared instance of game-server connection settings, player profile and progress,
 * currency balances, timers and shop price lists, all as public fields that other code reads and
 * writes directly. Nothing here fetches or validates these values. Clear zeroes the balances and
 * empties the shop lists, but leaves the profile, connection and timer fields as they were.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


using Random = UnityEngine.Random;

public class NetworkData : BRIVONOR.Singleton<NetworkData>
{
    public bool UseNetwork = false;

    public int GameServerPort = 0;
    public string GameServerIP = string.Empty;
    public long GameServerConnectionKey = 0;

    public bool ResumeConnect = false;

    // USER PROFILE INFO
    public int UserIndex = 0;
    public int UserLevel = 1;
    public string UserLevelName = string.Empty;
    public string UserNickname = "Dummy";
    public string eMail = string.Empty;
    public bool UserLadderLevelUp = false;

    /// <summary>
    /// Starts null, unlike the shop and album lists, so readers must check it before iterating.
    /// </summary>
    public List<LevelUpReward> levelUpRewardInfo = null;

    public long User_exp = 0;
    public long User_next_level_exp = 0;
    public int MaxLadderLevel = 0;
    public string MaxLadderLevelName = string.Empty;
    public long current_level_need_exp = 0;

    public byte account_flag = 1;
    public string ownCountry = string.Empty;

    public long Cash = 0;
    public long GEM = 0;
    public long mCoin = 0;
    /// <summary>
    /// Every set, including the one in Clear, logs the old and new balance as warnings. Writing
    /// mCoin directly skips that logging.
    /// </summary>
    public long Coin
    {
        get { return mCoin; }
        set
        {
            Debug.LogWarning("*************** Coin 1 : " + mCoin);
            mCoin = value;
            Debug.LogWarning("*************** Coin 2 : " + mCoin);
        }
    }
    public int Expoint = 0;
    public int MakeAlbumPrice = 0;
    public long CoinRechargeAtNumCoin = 0;

    public bool isWebPurchase = false;
    public bool isOnLBS = false;
    public bool isUseLifeGauge = false;

    public bool ADFresca = true;
    public bool ADPopcorn = true;
    public bool ADInmobi = true;

    // 유료 이용권 사용 시간
    public DateTime TicketExpiredAt;

    // 현재 서버 시간
    public DateTime ServerTime;

    public DateTime CoinRechargeAt;

    public DateTime FreeTicketAt;

    public TimeSpan TimeDifference;

    // SHOP 
    public List<ShopCashItem> shopCashPointList = new List<ShopCashItem>();
    public List<ShopCashItem> shopCashGemList = new List<ShopCashItem>();
    public List<ShopCashItem> shopCashTicketList = new List<ShopCashItem>();
    public List<ShopGameMoney> ShopGameMoneyDataList = new List<ShopGameMoney>();

    // ALBUM
    public List<int> Album_Cost = new List<int>();

    // 재충전 시간 cycle
    public int recharge_time;
    public byte recharge_max_coin;

    // 얼마 남았는지 Alert 표시주기
    public int alert_cycle_time;

    /// <summary>
    /// Each list is checked for null because the fields are public and could be reassigned to null.
    /// Album_Cost and levelUpRewardInfo are not emptied here.
    /// </summary>
    public void Clear()
    {
        Cash = 0;
        GEM = 0;
        Expoint = 0;
        MakeAlbumPrice = 0;
        Coin = 0;
        CoinRechargeAtNumCoin = 0;

        if (shopCashGemList != null)
            shopCashGemList.Clear();

        if (shopCashPointList != null)
            shopCashPointList.Clear();

        if (shopCashTicketList != null)
            shopCashTicketList.Clear();

        if (ShopGameMoneyDataList != null)
            ShopGameMoneyDataList.Clear();
    }
}
