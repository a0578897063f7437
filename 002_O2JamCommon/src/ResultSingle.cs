/*
 * Runs the result screen for a single play. PreActive brings the scroll list of result panels into
 * line with m_ScrollItemTypes, and Active hooks each panel's handlers onto the multicast delegates
 * and slides the screen in. Each of the three kinds of update (local result, gameplay-result ack,
 * ranking ack) fires its delegate and then unhooks the panels' handlers. The clear/fail animation
 * ending and the mission-spot ack can arrive in either order, and both lead into the word-collect
 * animation. When that animation ends, a fixed chain opens the level-up popup, the mission reward
 * popup, an ad preset or the reward close step. Music purchase and social posting block input
 * while a request is pending and unblock it in their response handlers.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// Per-play state lives in fields set by the acks and by Active, so the panel depends on calls
/// arriving in order: PreActive, then Active, then the acks, then the animation-end callbacks.
/// </summary>
public class ResultSingle : ContentsPanelBase
{
    #region Delegates
    /// <summary>
    /// Multicast targets: Active adds each list panel's handler, and the method that fires a
    /// delegate removes those handlers right after invoking it, so each Active round delivers each
    /// update kind once.
    /// </summary>
    public delegate void ResultUpdateDelegate(PlayMusicData playMusicData);
    public delegate void GamePlayResultDelegate(G2C_SetGameplayResultAck packet);
    public delegate void MusicRankingDelegate(G2C_RequestMusicRankingMyRankingAck packet);

    /// <summary>
    /// Fired from UpdateResult, and also directly from Active for album play.
    /// </summary>
    public ResultUpdateDelegate OnResultUpdate = null;
    public GamePlayResultDelegate OnGamePlayResult = null;
    public MusicRankingDelegate OnMusicRanking = null;

    /// <summary>
    /// Declared and held as a public field, but nothing in this class invokes it.
    /// </summary>
    public delegate void ClosedPopupDelegate( GlobalEnum.PopupType closedPopupType);

    public ClosedPopupDelegate OnClosedPopup = null;
    #endregion Delegates

    #region Constant variable
    /// <summary>
    /// Root folder shared by the list-item prefabs and the three popup prefabs loaded here.
    /// </summary>
    public static readonly string PREFABS_RESOURCE_PATH = "NotePrefabs";

    private const string DETAILITEM_RESOURCE_PATH = "ResultInfoItem";
    /// <summary>
    /// Appended to the enum member name to form a list-item prefab name, so for member M the full
    /// path is NotePrefabs/ResultInfoItem/M_ResultInfoItem.
    /// </summary>
    private const string DETAILITEM_TAIL = "_ResultInfoItem";

    /// <summary>
    /// SNSPost switches on these three values; any other value posts nothing.
    /// </summary>
    public enum eSNS_KIND
    {
        FACEBOOK = 0,
        TWITTER,
        WEIBO,
    }
    #endregion Constant variable

    #region Fields
    /// <summary>
    /// Prefab names under PREFABS_RESOURCE_PATH, loaded fresh each time the matching popup opens.
    /// </summary>
    public string m_SNSPrefabName;
    public string m_PurchasePrefabName;
    public string m_PurchaseAlertPrefabName;

    /// <summary>
    /// Wanted order of result panels; CreateScrollListItem makes the list match this order index by
    /// index.
    /// </summary>
    public GlobalEnum.ResultInfoItem[] m_ScrollItemTypes = new GlobalEnum.ResultInfoItem[0];
    public UIScrollList m_ScrollList;
    /// <summary>
    /// Pool of panels taken out of the list, keyed by their type; AddScrollList reuses an entry and
    /// removes it, and RemoveScrollList uses Dictionary.Add, so a type can be pooled only once at a
    /// time (a second Add of the same key throws).
    /// </summary>
    private Dictionary<GlobalEnum.ResultInfoItem, UIListItem> m_dctPrefab = new Dictionary<GlobalEnum.ResultInfoItem, UIListItem>();
    /// <summary>
    /// Parent object for pooled panels; Active deactivates it so pooled panels are not drawn.
    /// </summary>
    public GameObject m_objListItemPool;
    public FT_Text m_RewardValueText;
    public FT_Text m_RewardGemText;
    public FT_Text m_RewardExpValueText;
    public FT_Text m_RewardExpText;
    public PackedSprite m_RewardIcon;

    /// <summary>
    /// Set by Active and cleared by Deactive; it guards Deactive against running twice and makes
    /// ranking acks that arrive while inactive be ignored.
    /// </summary>
    private bool mIsActive;
    /// <summary>
    /// Play data given to Active; the purchase, SNS and word-notice code all read its mMusicInfo.
    /// </summary>
    private PlayMusicData mPlayMusicData;

    /// <summary>
    /// Write-only inputs: Active shows m_nGem and m_nExp, and UpdateResult's record check reads
    /// m_byGrade; OnSetGameplayResultAck overwrites all three from the server.
    /// </summary>
    public int Exp
    {
        set { m_nExp = value; }
    }
    int m_nGem;
    public int Gem
    {
        set { m_nGem = value; }
    }
    int m_nExp;
    byte m_byGrade;
    public byte Grade
    {
        set { m_byGrade = value; }
    }
    /// <summary>
    /// Scores and prices copied from the acks; m_nPrice and m_nSalePrice feed the purchase popup's
    /// AddMusicInfo.
    /// </summary>
    int m_RankerBestScore;
    int m_BestScore;
    bool m_bNewRecord;
    int m_nPrice;
    int m_nSalePrice;
    /// <summary>
    /// Taken from the gameplay-result ack and read only when the word-collect animation ends, to
    /// choose the level-up branch.
    /// </summary>
    bool m_bLevelUp;
    /// <summary>
    /// Number of level-up reward entries in the ack; when it is zero, the no-item class-up popup is
    /// shown first.
    /// </summary>
    int nLevelupRewardInfoCount;

    public ResultStampList m_stampList;
    public MusicInfo m_MusicInfo;
    public PlayResultReward m_PlayResultReward;
    public UIButton m_BuyButton;

    /// <summary>
    /// Set before WordCollectProcess starts, so a mission-spot ack that arrives later knows it must
    /// start the word animation itself.
    /// </summary>
    private bool isClearOrFailAnimationEnded;   // 클리어 혹은 실패 애니가 끝났다
    #endregion Fields

    // 미션 보상 관련
    private bool m_bMissionAck = false;
    /// <summary>
    /// Null until OnG2C_PlayerMissionSpotAck runs; WordCollectProcess and OnCloseMissionReward
    /// check for null before using it.
    /// </summary>
    private G2C_PlayerMissionSpot m_missionSpotData;

    #region Unity event method

    public PackedSprite m_WordCollectNotice;
    /// <summary>
    /// Four arrows, one for each step before the last; ShowWordCollectNotice shows at most one of
    /// them.
    /// </summary>
    public PackedSprite[] m_WordCollectArrow = new PackedSprite[4];

    #region Remain Word Notice
    public FT_Text m_remainWordNotice;
    public GameObject m_RemainWordObject;
    #endregion

    /// <summary>
    /// The purchase and mission-info ack handlers are registered only while the screen is
    /// enabled. Mission flags are reset so that a new result waits for its own mission ack.
    /// </summary>
    protected override void DoOnEnable()
    {
        // Base enabling runs before the handlers are registered and the flags are reset.
        base.DoOnEnable();

        BRIVONOR.Singleton<NetworkHandler>.Instance.Add_G2C_Handler<G2C_PurchaseMusicAck>(OnG2C_PurchaseMusicAck);
        BRIVONOR.Singleton<NetworkHandler>.Instance.Add_G2C_Handler<G2C_RequestMyMissionInfoAck>(OnG2C_MyMissionInfoAck);

        //미션 보상 관련
        m_bMissionAck = false;
        // The mission flag just above and this flag start false on every enable, so whichever of
        // animation-end and mission ack comes second starts the word-collect animation.
        isClearOrFailAnimationEnded = false;

        // With false, no m_missionSpotData field is read, so this runs even before any mission ack
        // has arrived.
        ShowWordCollectNotice(false);
    }

    /// <summary>
    /// Removes the same two handlers DoOnEnable added, so no ack reaches a disabled screen through
    /// them.
    /// </summary>
    protected override void DoOnDisable()
    {
        base.DoOnDisable();

        BRIVONOR.Singleton<NetworkHandler>.Instance.Remove_G2C_Handler<G2C_PurchaseMusicAck>(OnG2C_PurchaseMusicAck);
        BRIVONOR.Singleton<NetworkHandler>.Instance.Remove_G2C_Handler<G2C_RequestMyMissionInfoAck>(OnG2C_MyMissionInfoAck);
    }

    #endregion Unity event method

    #region Base method
    /// <summary>
    /// Must run before Active, which hooks up whatever panels are in the list when it runs.
    /// </summary>
    public void PreActive(PlayMusicData _PlayMusicData)
    {
        // Records the position before any list change.
        mDefPosition = this.transform.position;

        // Panels are added, reused or pooled here; their scales are set as they are created.
        CreateScrollListItem(_PlayMusicData);

        EZCamera.Sort();

        ShowWordCollectNotice(false);
    }

    /// <summary>
    /// Makes the list follow m_ScrollItemTypes: matching positions are kept, and at the first
    /// mismatch every item from that index to the end goes to the pool before the expected type is
    /// inserted. Example: list [A,B,C] with types [A,C]: index 0 matches; at index 1 B is not C, so
    /// indices 2 and 1 (C, then B) are pooled, and AddScrollList(C,1) takes C back from the pool,
    /// leaving [A,C].
    /// </summary>
    void CreateScrollListItem(PlayMusicData _PlayMusicData)
    {
        int iScrollItemCnt = m_ScrollItemTypes.Length;

        // Empty list: every type is created or pulled from the pool in order.
        if (m_ScrollList.Count == 0)
        {
            for (int i = 0; i < iScrollItemCnt; ++i)
            {
                AddScrollList(m_ScrollItemTypes[i], i);
            }
        }
        else
        {
            for (int i = 0; i < iScrollItemCnt; i++)
            {
                UIListItem ListItem = m_ScrollList.GetItem(i) as UIListItem;

                // No item at this index, so the expected one is appended in place.
                if (ListItem == null)
                {
                    AddScrollList(m_ScrollItemTypes[i], i);
                }
                else
                {
                    // Data holds the enum value that AddScrollList stored when it created the
                    // item, so this compares types, not instances.
                    if ((GlobalEnum.ResultInfoItem)ListItem.Data == m_ScrollItemTypes[i])
                        continue;

                    int iItemCount = m_ScrollList.Count;
                    if (i < iItemCount)
                    {
                        // Removes from the end back to i, so each index still points at the item
                        // to remove while the loop runs.
                        for (int iRidx = iItemCount - 1; iRidx >= i; iRidx--)
                        {
                            RemoveScrollList(iRidx);
                        }
                    }

                    AddScrollList(m_ScrollItemTypes[i], i);
                }
            }
        }
    }

    /// <summary>
    /// Takes the panel from the pool if one of this type exists; otherwise loads its prefab, tags
    /// it with its type and scales its sprites for the screen.
    /// </summary>
    void AddScrollList(GlobalEnum.ResultInfoItem _eResultInfoItem, int _nIndex)
    {
        UIListItem newListItem;

        if (m_dctPrefab.ContainsKey(_eResultInfoItem))
        {
            newListItem = m_dctPrefab[_eResultInfoItem];
            // A pooled item is inserted again rather than created, and its pool entry is dropped
            // so it cannot be handed out twice.
            m_ScrollList.InsertItem(newListItem, _nIndex);

            m_dctPrefab.Remove(_eResultInfoItem);
        }
        else//새로 생성
        {
            string prefabName = string.Format("{0}{1}", _eResultInfoItem.ToString(), DETAILITEM_TAIL);
            GameObject DetailItemRes = LocalizeManager.PrefabLoad(string.Format("{0}/{1}/{2}", PREFABS_RESOURCE_PATH, DETAILITEM_RESOURCE_PATH, prefabName));

            newListItem = m_ScrollList.CreateItem(DetailItemRes, _nIndex) as UIListItem;
            // Tagging the item with its type is what lets CreateScrollListItem match it and
            // RemoveScrollList key the pool.
            newListItem.Data = _eResultInfoItem;

            List<GameObject> buttons = new List<GameObject>();
            EZCamera.GetAllGUIObject(newListItem.gameObject, ref buttons, false);
            // On non-HD displays, each sprite that has a main texture is marked half-texture
            // before rescaling.
            if (GlobalData.IsHD() == false)
            {
                for (int i = 0; i < buttons.Count; ++i)
                {
                    SimpleSprite curScrollBase = buttons[i].GetComponent<SimpleSprite>();

                    if (curScrollBase != null &&
                        curScrollBase.renderer.material.mainTexture != null)
                        curScrollBase.IsHalfTexture = true;
                }
            }

            EZCamera.Rescale(ref buttons);

            // Runs after Rescale, so the size is measured on the scaled objects.
            newListItem.CalcSize();

            DetailItemRes = null;
        }
    }

    /// <summary>
    /// Detaches the item without destroying it (second argument false), moves it under the pool
    /// object and stores it by its type for AddScrollList to reuse.
    /// </summary>
    void RemoveScrollList(int _nIndex)
    {
        UIListItem RemoveItem = m_ScrollList.GetItem(_nIndex) as UIListItem;
        m_ScrollList.RemoveItem(_nIndex, false);
        RemoveItem.transform.parent = m_objListItemPool.transform;

        m_dctPrefab.Add((GlobalEnum.ResultInfoItem)RemoveItem.data, RemoveItem);
    }

    /// <summary>
    /// Hooks the handlers of each list panel that has a ResultInfoItemBase, plus m_MusicInfo and
    /// m_PlayResultReward, then shows rewards and slides the screen in. The result itself is
    /// applied when the slide ends, in OnActiveAnimEnd, or earlier by an ack.
    /// </summary>
    public void Active(PlayMusicData playmusicdata)
    {
        mPlayMusicData = playmusicdata;

        mIsActive = true;

        UIListItem curUIListItem = null;
        ResultInfoItemBase resultItem = null;
        for (int i = 0; i < m_ScrollList.Count; ++i)
        {
            curUIListItem = m_ScrollList.GetItem(i) as UIListItem;

            if (curUIListItem == null)
                continue;

            resultItem = curUIListItem.GetComponent<ResultInfoItemBase>();

            if (resultItem == null)
                continue;

            // Every panel and the reward view report their clear/fail animation end to the same
            // method, which starts the word-collect step.
            resultItem.OnAnimationEnd = OnClearNFailAniEnd;

            // += adds without checking, so calling Active twice without the handlers being removed
            // in between would call each handler twice.
            OnResultUpdate += resultItem.OnResultUpdate;
            OnGamePlayResult += resultItem.OnGamePlayResult;
            OnMusicRanking += resultItem.OnMusicRanking;
        }

        // Unlike the panels, these two take only the local result update, not the acks.
        OnResultUpdate += m_MusicInfo.OnResultUpdate;
        OnResultUpdate += m_PlayResultReward.OnResultUpdate;
        
        m_PlayResultReward.OnAnimationEnd = OnClearNFailAniEnd;

        m_RewardIcon.active = true;

        // m_nGem and m_nExp come from the Gem/Exp setters or from an earlier gameplay-result ack;
        // a later ack writes the texts again.
        m_RewardValueText.SetText(DRATERIA_Text.ConvertNumberTo3DigitComma(m_nGem));
        m_RewardExpValueText.SetText(DRATERIA_Text.ConvertNumberTo3DigitComma(m_nExp));

        float PosX = m_RewardValueText.UnclippedBottomRight.x;

        m_RewardGemText.SetText(GlobalData.GetString(StringDataEnum.UITEXT.GEM));
        m_RewardExpText.SetText("EXP");

        // The slide direction depends on whether the native orientation is LandscapeRight;
        // OnActiveAnimEnd runs when the slide finishes.
        ScreenInOut(true, GlobalData.Instance.g_NativeOrientation != ScreenOrientation.LandscapeRight, OnActiveAnimEnd);

        m_ScrollList.ScrollListTo(0);

        // stampList 처리
        m_stampList.gameObject.SetActiveRecursively(false);

        // Hides the pooled panels parked under the pool object.
        m_objListItemPool.SetActiveRecursively(false);

        // For album play the update fires at once without a null check; it cannot be null here
        // because m_MusicInfo's and m_PlayResultReward's handlers were just added.
        if (GlobalData.Instance.g_NowPlayData.is_album_play)
            OnResultUpdate(mPlayMusicData);
    }

    /// <summary>
    /// bActive true means the slide-in finished, so the result is applied then; the ad branch runs
    /// either way.
    /// </summary>
    void OnActiveAnimEnd(bool bActive)
    {
        if (bActive)
        {
            UpdateResult();
        }

        //앨범곡을 플레이한경우 AD Popcorn 광고 띄우기를 한다.
        if (BRIVONOR.Singleton<NetworkData>.Instance.ADPopcorn)
        {
            PBN_AD_Helper.Instance.ShowAD(PBN_AD_Helper.eType.Popcorn);
        }
    }

    /// <summary>
    /// Hides and clears every panel and slides out toward bLeft; mIsActive makes a second call do
    /// nothing.
    /// </summary>
    public void Deactive(bool bLeft)
    {
        if (mIsActive == false)
            return;

        mIsActive = false;
        // 모든 컴포넌트들을 복구 시켜준다.
        UIListItem curUIListItem = null;
        ResultInfoItemBase resultItem = null;
        for (int i = 0; i < m_ScrollList.Count; ++i)
        {
            // Hiding comes before the null and type checks, so items without a ResultInfoItemBase
            // are hidden too.
            m_ScrollList.GetItem(i).gameObject.SetActiveRecursively(false);
            curUIListItem = m_ScrollList.GetItem(i) as UIListItem;

            if (curUIListItem == null)
                continue;

            resultItem = curUIListItem.GetComponent<ResultInfoItemBase>();

            if (resultItem == null)
                continue;

            resultItem.Clear();
        }
        
        ScreenInOut(false, bLeft, null);
    }

    /// <summary>
    /// Updates the cached best-ranker record when this play beats it with m_byGrade at least 88,
    /// fires OnResultUpdate, then unhooks the handlers Active added. A later call therefore reaches
    /// none of them until Active runs again.
    /// </summary>
    void UpdateResult()
    {
        // Reset each call, so the flag reflects only the latest check.
        m_bNewRecord = false;

        // Example: ranker best 1000, score 1200, grade 90 replaces the record and sets
        // m_bNewRecord; with ranker best 0 the record is still replaced, but m_bNewRecord stays
        // false.
        if (mPlayMusicData.mMusicInfo.ranker_best_score < mPlayMusicData.score && m_byGrade >= 88)
        {
            if (mPlayMusicData.mMusicInfo.ranker_best_score != 0)
                m_bNewRecord = true;

            // The local music info is updated with this player's score, name, level and grade, so
            // the panels show the new record in this same update.
            mPlayMusicData.mMusicInfo.ranker_best_score = mPlayMusicData.score;
            mPlayMusicData.mMusicInfo.best_ranker_nickname = GlobalData.Instance.UserName;
            mPlayMusicData.mMusicInfo.best_ranker_grade = (byte)BRIVONOR.Singleton<NetworkData>.Instance.UserLevel;
            mPlayMusicData.mMusicInfo.grade = m_byGrade;
        }
        if (OnResultUpdate != null)
        {
            OnResultUpdate(mPlayMusicData);
        }

        UIListItem curUIListItem = null;
        ResultInfoItemBase resultItem = null;
        for (int i = 0; i < m_ScrollList.Count; ++i)
        {
            curUIListItem = m_ScrollList.GetItem(i) as UIListItem;

            if (curUIListItem == null)
                continue;

            resultItem = curUIListItem.GetComponent<ResultInfoItemBase>();

            if (resultItem == null)
                continue;

            // The handlers are removed after the invoke, so each one got the update exactly once.
            OnResultUpdate -= resultItem.OnResultUpdate;
        }

        OnResultUpdate -= m_MusicInfo.OnResultUpdate;
        OnResultUpdate -= m_PlayResultReward.OnResultUpdate;
    }

    #endregion Base method

    #region  Network Handler
    /// <summary>
    /// Applies the server's play result: grade and scores, wallet and experience, reward texts and
    /// prices. Then it runs UpdateResult, fires OnGamePlayResult once and unhooks the panels from
    /// it, and stores level-up data for the popups shown after the word animation.
    /// </summary>
    public void OnSetGameplayResultAck(G2C_SetGameplayResultAck packet)
    {
        // The grade is stored before UpdateResult below, because its record check reads m_byGrade.
        m_byGrade = packet.grade;
        m_BestScore = packet.best_score;
        m_RankerBestScore = packet.top_ranker_best_score;

        // Gem is added to the current balance, while experience at 384 replaces the stored value.
        BRIVONOR.Singleton<NetworkData>.Instance.GEM += packet.reward_gem;

        // The level-exp bounds change only on level-up; otherwise the previous bounds stay.
        if (packet.beLevelUp)
        {
            BRIVONOR.Singleton<NetworkData>.Instance.current_level_need_exp = packet.current_level_exp;
            BRIVONOR.Singleton<NetworkData>.Instance.User_next_level_exp = packet.next_level_exp;
        }
        BRIVONOR.Singleton<NetworkData>.Instance.User_exp = packet.now_exp;

        // These overwrite whatever the Gem/Exp setters gave Active, and the texts are written
        // again.
        m_nGem = (int)packet.reward_gem;
        m_nExp = (int)packet.reward_exp;

        Debug.Log("m_RewardValueText.SetText(DRATERIA_Text.ConvertNumberTo3DigitComma(m_nGem));");
        m_RewardValueText.SetText(DRATERIA_Text.ConvertNumberTo3DigitComma(m_nGem));
        m_RewardExpValueText.SetText(DRATERIA_Text.ConvertNumberTo3DigitComma(m_nExp));

        // Note the pairing: m_nPrice takes the gem cost and m_nSalePrice the origin cost, and
        // ShowPurchasePopup passes them on in the same roles.
        m_nPrice = packet.purchase_gem_cost;
        m_nSalePrice = packet.purchase_origin_cost;

        // If the slide-in has not ended yet, this call fires the result handlers; the UpdateResult
        // run from OnActiveAnimEnd then only repeats the record check.
        UpdateResult();

        if (OnGamePlayResult != null)
        {
            OnGamePlayResult(packet);
        }

        UIListItem curUIListItem = null;
        ResultInfoItemBase resultItem = null;
        for (int i = 0; i < m_ScrollList.Count; ++i)
        {
            curUIListItem = m_ScrollList.GetItem(i) as UIListItem;

            if (curUIListItem == null)
                continue;

            resultItem = curUIListItem.GetComponent<ResultInfoItemBase>();

            if (resultItem == null)
                continue;

            OnGamePlayResult -= resultItem.OnGamePlayResult;
        }

        // Any previous list is cleared and then replaced by the packet's list, which
        // ShowClassUpPopup later reads.
        if (O2Singleton<GUI_GamePlay>.Ptr.m_listLevelUpReward != null)
            O2Singleton<GUI_GamePlay>.Ptr.m_listLevelUpReward.Clear();
        
        O2Singleton<GUI_GamePlay>.Ptr.m_listLevelUpReward = packet.levelupRewardInfo;

        // 패킷 멤버들을 다 집어넣어준다.
        BRIVONOR.Singleton<NetworkData>.Instance.UserLevel = packet.now_level == 0 ? 1 : packet.now_level;
        // A now_level of 0 becomes level 1 in the line above. m_bLevelUp is read later, in
        // OnWordCollectAnimationEnded.
        m_bLevelUp = packet.beLevelUp;
        // isUseLifeGauge is true when the new level is at least the visible level of the shop
        // entry named LiteShield.
        BRIVONOR.Singleton<NetworkData>.Instance.isUseLifeGauge = packet.now_level >= BRIVONOR.Singleton<NetworkData>.Instance.ShopGameMoneyDataList.Find(i=> i.product_name.Equals("LiteShield")).visiable_level? true :false;
        nLevelupRewardInfoCount = packet.levelupRewardInfo.Count != 0 ? packet.levelupRewardInfo.Count : 0;

        GlobalData.Instance.CheckedChipAsFromLadderLevel();

    }

    /// <summary>
    /// Ignored while the screen is inactive; otherwise it refreshes scores and prices, fires
    /// OnMusicRanking once and unhooks the panels from it.
    /// </summary>
    public void OnRequestMusicRankingMyRankingAck(G2C_RequestMusicRankingMyRankingAck packet)
    {
        if (mIsActive == false)
            return;

        m_BestScore = packet.best_score;
        m_RankerBestScore = packet.top_ranker_best_score;
        m_nPrice = packet.purchase_gem_cost;
        // This packet names the origin cost origin_purchase_cost, whereas the gameplay ack uses
        // purchase_origin_cost; both go into m_nSalePrice.
        m_nSalePrice = packet.origin_purchase_cost;

        if (OnMusicRanking != null)
        {
            OnMusicRanking(packet);
        }

        UIListItem curUIListItem = null;
        ResultInfoItemBase resultItem = null;
        for (int i = 0; i < m_ScrollList.Count; ++i)
        {
            curUIListItem = m_ScrollList.GetItem(i) as UIListItem;

            if (curUIListItem == null)
                continue;

            resultItem = curUIListItem.GetComponent<ResultInfoItemBase>();

            if (resultItem == null)
                continue;

            OnMusicRanking -= resultItem.OnMusicRanking;
        }
    }

    #endregion  Network Handler

    #region Event Method

    #region Word Collect
    /// <summary>
    /// After the delay, starts the word-collect animation only if the mission-spot ack is already
    /// here. If it is not, only an error is logged, and OnG2C_PlayerMissionSpotAck starts the
    /// animation when the ack arrives, because isClearOrFailAnimationEnded is already true.
    /// </summary>
    private IEnumerator WordCollectProcess(float timeDelay)
    {
        yield return new WaitForSeconds(timeDelay);

        #region 미션 보상 확인 시작
        //미션 보상 확인
        if (m_bMissionAck && m_missionSpotData != null)
        {
            // OnWordCollectAnimationEnded is passed as the end callback, and it drives the rest of
            // the popup chain.
            m_PlayResultReward.WordCollectAnimationStart(m_missionSpotData.player_step, m_missionSpotData.forward_count, OnWordCollectAnimationEnded);

            // 한자 모으기가 없을때도 처리해줘야함.
            if (m_missionSpotData.forward_count == 0)
                OnWordCollectAnimationEnded(null);

        }
        else
        {
            // Not fatal: this path depends on the mission ack arriving later to continue.
            Debug.LogError("Wait MissionSpotAck!");
        }
        #endregion
        yield return null;
    }

    /// <summary>
    /// Several components share this callback, and each call sets the flag and starts one delayed
    /// WordCollectProcess.
    /// </summary>
    public void OnClearNFailAniEnd()
    {
        isClearOrFailAnimationEnded = true;
        StartCoroutine(WordCollectProcess(0.5f));
    }

    #endregion

    #region Shop navigation
    public void OnShopNaviPopupCancel()
    {
    }

    /// <summary>
    /// Sends the player to the store: the home and contents selection is set, then the GUI
    /// sub-scene is loaded.
    /// </summary>
    public void OnShopNaviPopupOK()
    {
        GlobalData.Instance.g_SelectedStoreAtMusicSelect = false;
        GlobalData.Instance.g_SelectedHome = GlobalEnum.HomeSub.Store;
        GlobalData.Instance.g_ActiveContents = GlobalEnum.ContentsSub.Store;

        O2Singleton<GUI_GamePlay>.Ptr.LoadSubScene(GUI_GamePlay.SubScene.GUI);
    }
    #endregion Shop navigation

    #region SNS Alert Popup
    /// <summary>
    /// Loads the SNS popup, scales its sprites, wires the close and three service handlers, and
    /// rotates it to match the native landscape orientation.
    /// </summary>
    public void ShowSNSPopup(params object[] param)
    {
        GameObject popupRes = LocalizeManager.PrefabLoad(PREFABS_RESOURCE_PATH + "/" + m_SNSPrefabName);
        GameObject popup = Instantiate(popupRes) as GameObject;

        List<GameObject> buttons = new List<GameObject>();
        EZCamera.GetAllGUIObject(popup, ref buttons, false);
        EZCamera.Rescale(ref buttons);
        if (GlobalData.IsHD() == false)
        {
            for (int i = 0; i < buttons.Count; ++i)
            {
                SimpleSprite curScrollBase = buttons[i].GetComponent<SimpleSprite>();

                if (curScrollBase != null &&
                    curScrollBase.renderer.material.mainTexture != null)
                    curScrollBase.IsHalfTexture = true;
            }
        }

        GUI_SNSPopup snsPopup = popup.GetComponent<GUI_SNSPopup>();
        // Closing the popup only unblocks input; each service handler builds its own post.
        snsPopup.CloseHandler = OnPopupClose;
        snsPopup.TwiiterHandler = OnTwitter;
        snsPopup.FacebookHandler = OnFacebook;
        snsPopup.WeiboHandler = OnWeibo;
        snsPopup.Init(param);

        // LandscapeRight rotates by -90 and LandscapeLeft by 90; other orientations are left
        // unrotated.
        if (GlobalData.Instance.g_NativeOrientation == ScreenOrientation.LandscapeRight)
            snsPopup.Rotate(-90);
        else if (GlobalData.Instance.g_NativeOrientation == ScreenOrientation.LandscapeLeft)
            snsPopup.Rotate(90);
    }
    #endregion SNS Alert Popup

    #region class up popup
    /// <summary>
    /// Runs class-up popups until the level-up reward list is empty, then continues the same final
    /// chain as OnWordCollectAnimationEnded: mission reward popup, else the InmobiPreset ad, else
    /// the optimize-preset popup, else the reward close step.
    /// </summary>
    private void ShowClassUpPopup()
    {
        // The list is the one stored from the gameplay-result ack in OnSetGameplayResultAck.
        if (O2Singleton<GUI_GamePlay>.Ptr.m_listLevelUpReward.Count == 0)
        {    
            if (GlobalData.Mission.RemainRewardCount > 0)
            {
                // While the mission reward popup is open, the Popcorn ad is closed;
                // OnCloseMissionReward shows it again.
                MissionReward.Popup(this.gameObject, OnCloseMissionReward);

                //앨범곡을 플레이한경우 AD Popcorn 광고 닫기를 한다.
                if (BRIVONOR.Singleton<NetworkData>.Instance.ADPopcorn)
                {
                    PBN_AD_Helper.Instance.CloseAD(PBN_AD_Helper.eType.Popcorn);
                }
            }
            else if (GlobalData.Instance.ShowInmobiPreset)
            {
                // The flag is cleared and the time stamped before the ad is shown, so this preset
                // is shown once per flag set.
                GlobalData.Instance.ShowInmobiPreset = false;
                GlobalData.Instance.InmobiShowTime = System.DateTime.Now;
                PBN_AD_Helper.Instance.ShowAD(PBN_AD_Helper.eType.InmobiPreset);
            }
            else if (GlobalData.Instance.ShowOptimizePreset)
            {
                O2Singleton<GUI_GamePlay>.Ptr.ShowOptimizePresetPopup(null);
                PBN_AD_Helper.Instance.ShowSCM(m_byGrade);
            }
            else
            {
                OnCloseRewardPopup();
                PBN_AD_Helper.Instance.ShowSCM(m_byGrade);
            }
            return;
        }

        // Passes itself as the close callback, so each time the popup calls back, the list is
        // checked again.
        O2Singleton<GUI_GamePlay>.Ptr.ShowClassUpPopup(ShowClassUpPopup);
    }
    #endregion

    #region Purchase Popup
    /// <summary>
    /// Button entry point; the popup ignores its parameters.
    /// </summary>
    public void OnPurchaseMusicClicked(IUIObject _Obj)
    {
        // 곡 구입 팝업 띄우기
        ShowPurchasePopup(null);
    }

    /// <summary>
    /// Opens the purchase popup for the played track with the prices taken from the latest ack;
    /// OnPurchaseOk sends the request.
    /// </summary>
    public void ShowPurchasePopup(params object[] param)
    {
        GameObject popupRes = LocalizeManager.PrefabLoad(PREFABS_RESOURCE_PATH + "/" + m_PurchasePrefabName);
        GameObject popup = Instantiate(popupRes) as GameObject;

        #region 각 Sprite ResizeRescale
        List<GameObject> buttons = new List<GameObject>();
        EZCamera.GetAllGUIObject(popup, ref buttons, false);
        EZCamera.Rescale(ref buttons);
        if (GlobalData.IsHD() == false)
        {
            for (int i = 0; i < buttons.Count; ++i)
            {
                SimpleSprite curScrollBase = buttons[i].GetComponent<SimpleSprite>();

                if (curScrollBase != null &&
                    curScrollBase.renderer.material.mainTexture != null)
                    curScrollBase.IsHalfTexture = true;
            }
        }
        #endregion

        GUI_PurchasePopup purchasePopup = popup.GetComponent<GUI_PurchasePopup>();

        if (GlobalData.Instance.g_NativeOrientation == ScreenOrientation.LandscapeRight)
            purchasePopup.Rotate(-90);
        else if (GlobalData.Instance.g_NativeOrientation == ScreenOrientation.LandscapeLeft)
            purchasePopup.Rotate(90);

        // Cancel does nothing, and OK goes to OnPurchaseOk.
        purchasePopup.Init(OnPurchaseCancle, OnPurchaseOk);

        AddMusicInfo musicinfo = new AddMusicInfo();
        musicinfo.album_asset_idx = mPlayMusicData.mMusicInfo.album_asset_idx;
        // album_idx is filled with the music index, and is_album is false for this single track.
        musicinfo.album_idx = mPlayMusicData.mMusicInfo.music_idx;
        musicinfo.is_album = false;
        musicinfo.purchase_type = mPlayMusicData.mMusicInfo.purchase_type;
        musicinfo.purchase_gem_cost = m_nPrice;
        musicinfo.purchase_sale_gem_cost = m_nSalePrice;
        musicinfo.title = mPlayMusicData.mMusicInfo.title;
        purchasePopup.UpdateParam(new object[] { musicinfo });
    }

    void OnPurchaseCancle(IUIObject _Obj)
    {

    }

    /// <summary>
    /// Checks the balance in the track's currency (Coin when purchase_type is 1, otherwise GEM)
    /// against play_gem_cost, then either shows the failure alert or sends the purchase. Example:
    /// purchase_type 1, Coin 50, cost 80 gives the coin-failure alert.
    /// </summary>
    void OnPurchaseOk(IUIObject _Obj)
    {
        long realmoney = mPlayMusicData.mMusicInfo.purchase_type == 1 ?
            BRIVONOR.Singleton<NetworkData>.Instance.Coin : BRIVONOR.Singleton<NetworkData>.Instance.GEM;

        if (realmoney < mPlayMusicData.mMusicInfo.play_gem_cost)
        {
            string money = mPlayMusicData.mMusicInfo.purchase_type == 1 ?
                GlobalData.GetString(StringDataEnum.ShopText.SHOP_COINFailed) : GlobalData.GetString(StringDataEnum.ShopText.SHOP_GEMFailed);

            string msg = mPlayMusicData.mMusicInfo.purchase_type == 1 ?
                GlobalData.GetString(StringDataEnum.ShopText.SHOP_MUSIC_COINFailed) : GlobalData.GetString(StringDataEnum.ShopText.SHOP_MUSIC_GEMFailed);

            // The leading 2 is the value the shown callers pass on failure; the success path in
            // OnG2C_PurchaseMusicAck passes 1.
            ShowPurchaseAlertPopup(new object[] { 2, GlobalData.GetString(StringDataEnum.UITEXT.ALERT), money, msg });
        }
        else
        {
            // Input stays blocked until OnG2C_PurchaseMusicAck unblocks it.
            O2Singleton<GUI_GamePlay>.Ptr.Inputblock(true, true);
            C2G_PurchaseMusic packet = new C2G_PurchaseMusic();
            packet.music_idx = mPlayMusicData.mMusicInfo.music_idx;
            BRIVONOR.Singleton<Network>.Instance.SendPacket(packet);
        }
    }
    #endregion Purchase Popup

    #region Purchase Alert Popup
    /// <summary>
    /// param must hold at least four entries, because indices 0 to 3 are read when forwarding to
    /// the popup.
    /// </summary>
    public void ShowPurchaseAlertPopup(params object[] param)
    {
        GameObject popupRes = LocalizeManager.PrefabLoad(PREFABS_RESOURCE_PATH + "/" + m_PurchaseAlertPrefabName);
        GameObject popup = Instantiate(popupRes) as GameObject;

        List<GameObject> buttons = new List<GameObject>();
        EZCamera.GetAllGUIObject(popup, ref buttons, false);
        EZCamera.Rescale(ref buttons);
        if (GlobalData.IsHD() == false)
        {
            for (int i = 0; i < buttons.Count; ++i)
            {
                SimpleSprite curScrollBase = buttons[i].GetComponent<SimpleSprite>();

                if (curScrollBase != null &&
                    curScrollBase.renderer.material.mainTexture != null)
                    curScrollBase.IsHalfTexture = true;
            }
        }

        GUI_PurchaseAlertPopup purchasePopup = popup.GetComponent<GUI_PurchaseAlertPopup>();

        if (GlobalData.Instance.g_NativeOrientation == ScreenOrientation.LandscapeRight)
            purchasePopup.Rotate(-90);
        else if (GlobalData.Instance.g_NativeOrientation == ScreenOrientation.LandscapeLeft)
            purchasePopup.Rotate(90);

        // Three outcomes: cancel does nothing, OK may prompt a guest to make a full account, and
        // purchase opens the store.
        purchasePopup.Init(OnPurchaseAlertCancle, OnPurchaseAlertOk, OnPurchaseAlertPurchase);
        purchasePopup.UpdateParam(new object[] { param[0], param[1], param[2], param[3] });
    }

    void OnPurchaseAlertCancle(IUIObject _Obj)
    {

    }
    void OnPurchaseAlertOk(IUIObject _Obj)
    {
        // Only guest logins with ShowInduceFormal set get the prompt.
        if (GlobalData.Instance.CurrentLoginType == GlobalEnum.LoginType.GuestLogin && GlobalData.Instance.ShowInduceFormal)
            O2Singleton<GUI_GamePlay>.Ptr.ShowInduceFormalPopup();
    }

    /// <summary>
    /// Opens the store on the coin main menu, on the point sub-menu for purchase_type 1 and the gem
    /// sub-menu otherwise, then loads the GUI sub-scene.
    /// </summary>
    void OnPurchaseAlertPurchase(IUIObject _Obj)
    {
        GlobalData.Instance.g_SelectedStoreAtMusicSelect = false;
        GlobalData.Instance.g_eSelectedStoreMainmenu = GlobalEnum.MainMenus.STORE_Coin;

        if (mPlayMusicData.mMusicInfo.purchase_type == 1)
            GlobalData.Instance.g_eSelectedStoreSubmenu = GlobalEnum.SubMenus.STOREPOINTGEM_Point;
        else
            GlobalData.Instance.g_eSelectedStoreSubmenu = GlobalEnum.SubMenus.STOREPOINTGEM_Gem;

        GlobalData.Instance.g_SelectedHome = GlobalEnum.HomeSub.Store;
        GlobalData.Instance.g_ActiveContents = GlobalEnum.ContentsSub.Store;
        O2Singleton<GUI_GamePlay>.Ptr.LoadSubScene(GUI_GamePlay.SubScene.GUI);
    }
    #endregion Purchase Alert Popup

    #region SNS
    /// <summary>
    /// Close path of the SNS popup; it releases any input block left by a posting flow.
    /// </summary>
    private void OnPopupClose(GameObject go)
    {
        O2Singleton<GUI_GamePlay>.Ptr.Inputblock(false, false);
    }

    private void OnFacebook(GameObject obj)
    {
        // The popup's SNSType selects the format string; its arguments are {0} title, {1} rank for
        // m_byGrade, {2} score, {3} key option, {4} difficulty option.
        GUI_SNSPopup popup = obj.GetComponent<GUI_SNSPopup>();

        string str = string.Format(GlobalData.GetString(popup.SNSType), new object[] { mPlayMusicData.mMusicInfo.title, GlobalData.Instance.GetRankTabel(m_byGrade), mPlayMusicData.score, GlobalData.Instance.OptionKey, GlobalData.Instance.OptionDifficulty });
        Debug.Log(str);

        string caption = string.Format(GlobalData.GetString(StringDataEnum.SNSText.CAPTION), new object[] { });
        // Random.Range with int arguments excludes the maximum, so this picks one of three
        // descriptions, DESCRIPTION_TYPE1 plus 0, 1 or 2.
        int randomIndex = UnityEngine.Random.Range(0, 3);
        string description = string.Format(GlobalData.GetString(StringDataEnum.SNSText.DESCRIPTION_TYPE1 + randomIndex), new object[] { });

        // Blocked until OnTriggerFacebookResponse runs, whatever the response is.
        O2Singleton<GUI_GamePlay>.Ptr.Inputblock(true, true);

        // The response handler is set before publishing, so a response cannot arrive with no
        // handler set.
        SOLVETRA_Facebook.OnFacebookResponseHandler = OnTriggerFacebookResponse;
        SOLVETRA_Facebook_Helper.Instance.PublishFeed(str, caption, description);
    }

    /// <summary>
    /// Posts the same formatted text as OnFacebook, with no caption or description. Input is not
    /// blocked here, but the response handler unblocks it.
    /// </summary>
    private void OnWeibo(GameObject obj)
    {
        GUI_SNSPopup popup = obj.GetComponent<GUI_SNSPopup>();

        string str = string.Format(GlobalData.GetString(popup.SNSType), new object[] { mPlayMusicData.mMusicInfo.title, GlobalData.Instance.GetRankTabel(m_byGrade), mPlayMusicData.score, GlobalData.Instance.OptionKey, GlobalData.Instance.OptionDifficulty });

        SOLVETRA_Weibo.OnWeiboResponseHandler = OnTriggerWeiboResponse;
        PBN_Weibo_Helper.Instance.WeiboPublishFeed(str);
    }

    /// <summary>
    /// Any response, success or error, clears the static handler and unblocks input; response and
    /// error are not inspected.
    /// </summary>
    private void OnTriggerFacebookResponse(SOLVETRA_Facebook.eFacebookResponse response, SOLVETRA_Facebook.eFacebookError errorCode, string message)
    {
        SOLVETRA_Facebook.OnFacebookResponseHandler = null;
        O2Singleton<GUI_GamePlay>.Ptr.Inputblock(false, false);
    }

    /// <summary>
    /// Authentication and post results come back through two static handlers set just before
    /// publishing.
    /// </summary>
    private void OnTwitter(GameObject obj)
    {
        GUI_SNSPopup popup = obj.GetComponent<GUI_SNSPopup>();

        string str = string.Format(GlobalData.GetString(popup.SNSType), new object[] { mPlayMusicData.mMusicInfo.title, GlobalData.Instance.GetRankTabel(m_byGrade), mPlayMusicData.score, GlobalData.Instance.OptionKey, GlobalData.Instance.OptionDifficulty });

        SOLVETRA_Twitter.twitterAuthResultHandle = OnLoginResult;
        SOLVETRA_Twitter.twitterPostResultHandle = OnPostResult;
        SOLVETRA_Twitter_Helper.Instance.TwitterPublishFeed(str);
    }

    private void OnTriggerWeiboResponse(SOLVETRA_Weibo.eWeiboResponse response, SOLVETRA_Weibo.eWeiboError errorCode, string message)
    {
        SOLVETRA_Weibo.OnWeiboResponseHandler = null;
        O2Singleton<GUI_GamePlay>.Ptr.Inputblock(false, false);
    }

    /// <summary>
    /// Builds the default-format text with the same five arguments as the popup handlers and sends
    /// it to one service. Twitter gets only the text, and Weibo gets text, caption and description
    /// joined with no separators.
    /// </summary>
    public void SNSPost(eSNS_KIND _sns)
    {
        string str = string.Format(GlobalData.GetString(StringDataEnum.SNSText.DEFAULT), new object[] { mPlayMusicData.mMusicInfo.title, GlobalData.Instance.GetRankTabel(m_byGrade), mPlayMusicData.score, GlobalData.Instance.OptionKey, GlobalData.Instance.OptionDifficulty });
        Debug.Log(str);

        string caption = string.Format(GlobalData.GetString(StringDataEnum.SNSText.CAPTION), new object[] { });
        int randomIndex = UnityEngine.Random.Range(0, 3);
        // Same three-way pick as in OnFacebook.
        string description = string.Format(GlobalData.GetString(StringDataEnum.SNSText.DESCRIPTION_TYPE1 + randomIndex), new object[] { });

        switch (_sns)
        {
            case eSNS_KIND.FACEBOOK:
                FacebookPost(str, caption, description);
                break;

            case eSNS_KIND.TWITTER:
                TwitterPost(str);
                break;

            case eSNS_KIND.WEIBO:
                WeiboPost(str + caption + description);
                break;
        }
    }

    /// <summary>
    /// Unlike OnFacebook, this path does not block input before publishing.
    /// </summary>
    private void FacebookPost(string str, string caption, string description)
    {
        SOLVETRA_Facebook.OnFacebookResponseHandler = OnTriggerFacebookResponse;
        SOLVETRA_Facebook_Helper.Instance.PublishFeed(str, caption, description);
    }

    private void TwitterPost(string str)
    {
        SOLVETRA_Twitter.twitterAuthResultHandle = OnLoginResult;
        SOLVETRA_Twitter.twitterPostResultHandle = OnPostResult;
        // The text is wrapped with the hashtag on both sides.
        SOLVETRA_Twitter_Helper.Instance.TwitterPublishFeed("#O2JamU " + str + " #O2JamU ");
    }

    private void WeiboPost(string str)
    {
        SOLVETRA_Weibo.OnWeiboResponseHandler = OnTriggerWeiboResponse;
        PBN_Weibo_Helper.Instance.WeiboPublishFeed(str);
    }

    /// <summary>
    /// Login success keeps input blocked while the post is pending; failure unblocks it, because no
    /// post result will follow.
    /// </summary>
    private void OnLoginResult(bool result)
    {
        O2Singleton<GUI_GamePlay>.Ptr.Inputblock(result, result);
    }

    /// <summary>
    /// The post result, success or failure, ends the Twitter flow by unblocking input.
    /// </summary>
    private void OnPostResult(bool result)
    {
        O2Singleton<GUI_GamePlay>.Ptr.Inputblock(false, false);
    }
    #endregion SNS

    #region Network Handler
    /// <summary>
    /// Input is unblocked first, whatever the outcome. The two listed return codes show the failure
    /// alert; any other code is handled as success.
    /// </summary>
    void OnG2C_PurchaseMusicAck(G2C_PurchaseMusicAck packet)
    {
        O2Singleton<GUI_GamePlay>.Ptr.Inputblock(false, false);

        // 구매실패
        if (packet.return_code == 90002 || packet.return_code == 90003)
        {
            // Currency labels follow purchase_type as in OnPurchaseOk: coin texts for 1, gem texts
            // otherwise.
            string money = mPlayMusicData.mMusicInfo.purchase_type == 1 ?
                GlobalData.GetString(StringDataEnum.ShopText.SHOP_COINFailed) : GlobalData.GetString(StringDataEnum.ShopText.SHOP_GEMFailed);

            string msg = mPlayMusicData.mMusicInfo.purchase_type == 1 ?
                GlobalData.GetString(StringDataEnum.ShopText.SHOP_MUSIC_COINFailed) : GlobalData.GetString(StringDataEnum.ShopText.SHOP_MUSIC_GEMFailed);
            
            ShowPurchaseAlertPopup(new object[] { 2, GlobalData.GetString(StringDataEnum.UITEXT.ALERT), money, msg });
        }
        else
        {
            // On success the balances are replaced with the server's values, not adjusted locally.
            BRIVONOR.Singleton<NetworkData>.Instance.Coin = packet.now_coin;
            BRIVONOR.Singleton<NetworkData>.Instance.GEM = packet.now_gem;
            

            #region 곡 구입 시 Play 버튼 텍스트 수정

            // The local music info is updated before the thank-you alert and before m_MusicInfo
            // gets the ack.
            mPlayMusicData.mMusicInfo.purchase_type = 6;

            ShowPurchaseAlertPopup(new object[] { 1, GlobalData.GetString(StringDataEnum.UITEXT.ALERT), mPlayMusicData.mMusicInfo.title, GlobalData.GetString(StringDataEnum.StoreText.THANKYOU) });
            #endregion
            m_MusicInfo.OnPurchaseMusicAck(packet);
        }
    }

    /// <summary>
    /// Stores the mission step data and updates the global mission state. If the clear/fail
    /// animation has already ended, it starts the word animation with the end callback; otherwise
    /// it only sets the display, and WordCollectProcess starts the real animation later.
    /// </summary>
    public void OnG2C_PlayerMissionSpotAck(G2C_PlayerMissionSpot packet)
    {
        m_bMissionAck = true;
        m_missionSpotData = packet;

        // 현재 획득 회차가 보여져야 함. 
        GlobalData.Mission.UpdateWithPacket(packet);

        // The null check covers only this branch; the other branch uses m_PlayResultReward as
        // well.
        if (isClearOrFailAnimationEnded && m_PlayResultReward != null)
        {
            m_PlayResultReward.WordCollectAnimationStart(m_missionSpotData.player_step, m_missionSpotData.forward_count, OnWordCollectAnimationEnded);
        }
        else
        {
            // Called with player_step minus forward_count, 0 and no callback. Example: step 3,
            // forward 2 gives (1, 0), and nothing continues the result flow from this call.
            m_PlayResultReward.WordCollectAnimationStart(m_missionSpotData.player_step - m_missionSpotData.forward_count, 0, null);
        }
    }

    #region Remain Word Notice
    private void ShowWordCollectNotice(bool show)
    {
        // Step 5 means no words remain, so the notice stays hidden. Because && stops early, a
        // false show never reads m_missionSpotData.
        if (show == true && m_missionSpotData.player_step == 5)
            show = false;

        #region 첫 펑션곡 클리어후 한번만 미션 단어 안내에 필요한 힌트 표출


        // Defaults to 0 when the key is absent, so the notice can show until the stored value is
        // 1.
        int showFirstNotice = PlayerPrefs.GetInt("FirstClearMission", 0);

        if (show && showFirstNotice == 1)
        {
            show = false;
        }
        #endregion

        #region 글씨 모으기 타입 Result
        // 미션 단어 및 화살표 표출
        m_RemainWordObject.SetActiveRecursively(show);
        m_remainWordNotice.gameObject.SetActiveRecursively(show);

        // Remaining words are 5 minus player_step; exactly one uses the singular text. Example:
        // step 4 gives 1 and MISSION_REMAIN_COUNT, and step 2 gives 3 and MISSION_REMAIN_COUNTS.
        if (show)
        {
            if ((5 - m_missionSpotData.player_step) == 1)
            {
                m_remainWordNotice.SetText(string.Format(GlobalData.GetString(StringDataEnum.UITEXT.MISSION_REMAIN_COUNT), 5 - m_missionSpotData.player_step));
            }
            else
            {
                m_remainWordNotice.SetText(string.Format(GlobalData.GetString(StringDataEnum.UITEXT.MISSION_REMAIN_COUNTS), 5 - m_missionSpotData.player_step));
            }
        }

        if (show)
        {
            // Only arrow index player_step-1 is shown. Example: step 3 shows arrow 2; step 0 shows
            // none, because the step must be above 0.
            for (int i = 0; i < 4; i++)
            {
                if (show && (m_missionSpotData.player_step > 0) && ((m_missionSpotData.player_step - 1) == i))
                {
                    m_WordCollectArrow[i].Hide(false);
                }
                else
                {
                    m_WordCollectArrow[i].Hide(true);
                }
            }
        }
        else
        {
            // Hiding the notice hides all four arrows too.
            for (int i = 0; i < 4; i++)
            {
                m_WordCollectArrow[i].Hide(true);
            }
        }

        // Both activation and Hide are set, so the notice matches show either way.
        m_WordCollectNotice.gameObject.SetActiveRecursively(show);
        m_WordCollectNotice.Hide(!show);
        #endregion
    }
    #endregion Remain Word Notice

    /// <summary>
    /// Marks the mission as needing an update and applies the packet. The handler removes itself,
    /// so only the first ack after each enable is processed.
    /// </summary>
    void OnG2C_MyMissionInfoAck(G2C_RequestMyMissionInfoAck packet)
    {
        GlobalData.Mission.needMissionUpdateAction = true;
        Debug.LogWarning("GlobalData.Mission.needMissionUpdateAction = true;");

        BRIVONOR.Singleton<NetworkHandler>.Instance.Remove_G2C_Handler<G2C_RequestMyMissionInfoAck>(OnG2C_MyMissionInfoAck);

        // 현재 획득 회차가 보여져야 함. 
        GlobalData.Mission.UpdateWithMyMissionAck(packet);
    }
    #endregion


    #region 결과창에서 획득아이템들 리워드 팝업 완료버튼 눌렀을때
    /// <summary>
    /// Skipped for album play. In demo play it offers the store: OK goes to OnShopNaviPopupOK and
    /// cancel does nothing.
    /// </summary>
    public void OnCloseRewardPopup()
    {
        if (GlobalData.Instance.g_NowPlayData.is_album_play) return; //앨범일때는 스킵

        if (GlobalData.Instance.IsDemoPlay)
        {
            O2Singleton<GUI_GamePlay>.Ptr.ShowAlertPopup(OnShopNaviPopupCancel, OnShopNaviPopupOK, 
                GlobalData.GetString(StringDataEnum.AlertMsg.DEMO_STORE),
                String.Empty, GlobalData.GetString(StringDataEnum.UITEXT.NOTIFICATION), GlobalData.GetString(StringDataEnum.AlertMsg.DEMO_STORE_YES), GlobalData.GetString(StringDataEnum.AlertMsg.DEMO_STORE_NO));
        }

        if (mPlayMusicData.total_note == 0)
        {
            return;
        }
    }
    #endregion


    #region 결과창에서 미션 관련 팝업 오픈 되었을 때
    /// <summary>
    /// Runs after the event mission-submit popup: it may show the InmobiPreset ad, then either the
    /// optimize-preset popup or the reward close step, and finally resets the mission-clear view
    /// with false.
    /// </summary>
    private void OnCloseMissionSubmit()
    {
        // Not else-chained: the ad and the optimize or reward step below can both run in one call.
        if (GlobalData.Instance.ShowInmobiPreset)
        {
            GlobalData.Instance.ShowInmobiPreset = false;
            GlobalData.Instance.InmobiShowTime = System.DateTime.Now;
            PBN_AD_Helper.Instance.ShowAD(PBN_AD_Helper.eType.InmobiPreset);
        }

        if (GlobalData.Instance.ShowOptimizePreset)
            O2Singleton<GUI_GamePlay>.Ptr.ShowOptimizePresetPopup(null);
        else
            OnCloseRewardPopup();

        m_PlayResultReward.MissionClear(false);
    }

    /// <summary>
    /// Event-type missions go on to the submit popup, parented to this object's parent; other types
    /// finish right away, in the same steps as OnCloseMissionSubmit.
    /// </summary>
    private void OnCloseMissionClear()
    {
        if (GlobalData.Mission.MissionRewardType == eMissionType.EVENT)
        {
            MissionSubmit.Popup(this.gameObject.transform.parent.gameObject, OnCloseMissionSubmit);
        }
        else
        {
            if (GlobalData.Instance.ShowInmobiPreset)
            {
                GlobalData.Instance.ShowInmobiPreset = false;
                GlobalData.Instance.InmobiShowTime = System.DateTime.Now;
                PBN_AD_Helper.Instance.ShowAD(PBN_AD_Helper.eType.InmobiPreset);
            }

            if (GlobalData.Instance.ShowOptimizePreset)
                O2Singleton<GUI_GamePlay>.Ptr.ShowOptimizePresetPopup(null);
            else
                OnCloseRewardPopup();

            m_PlayResultReward.MissionClear(false);
        }
    }

    /// <summary>
    /// Closing the mission reward popup shows the Popcorn ad again, if enabled, before anything
    /// else. It stops if no mission data has arrived; otherwise it shows the mission-clear popup or
    /// finishes with ads and the reward close step.
    /// </summary>
    private void OnCloseMissionReward(bool isGoldCardComplete)
    {
        //앨범곡을 플레이한경우 AD Popcorn 광고 띄우기를 한다.
        if (BRIVONOR.Singleton<NetworkData>.Instance.ADPopcorn)
        {
            PBN_AD_Helper.Instance.ShowAD(PBN_AD_Helper.eType.Popcorn);
        }

        if (m_missionSpotData == null)
            return;

        // Either a completed mission or a gold-card completion reported by the popup leads to the
        // clear popup.
        if (m_missionSpotData.isComplete || isGoldCardComplete)
        {
            MissionClear.Popup(this.gameObject, OnCloseMissionClear);
        }
        else
        {
            if (GlobalData.Instance.ShowInmobiPreset)
            {
                GlobalData.Instance.ShowInmobiPreset = false;
                GlobalData.Instance.InmobiShowTime = System.DateTime.Now;
                PBN_AD_Helper.Instance.ShowAD(PBN_AD_Helper.eType.InmobiPreset);
            }

            if (GlobalData.Instance.ShowOptimizePreset)
                O2Singleton<GUI_GamePlay>.Ptr.ShowOptimizePresetPopup(null);
            else
                OnCloseRewardPopup();

            // This is the only place that passes true to MissionClear.
            if(m_PlayResultReward != null)
                m_PlayResultReward.MissionClear(true);
        }
    }
    #endregion


    #region 획득 글씨 향방 결과 애니 끝났을때
    /// <summary>
    /// End of the word-collect animation. It fires the one-shot OnResultAnimationEnd, shows the
    /// remaining-word notice, then opens the first popup that applies: level-up, mission reward,
    /// InmobiPreset ad, optimize preset, or the reward close step.
    /// </summary>
    void OnWordCollectAnimationEnded(WordSlot slot)
    {
        // 획득 글씨 향방 결과 애니 끝났을때
        // 별 .폭죽 .4 움직이는 글씨 등등 다끝났을때......
        // 레벨업 팝업 띄우기
        if (OnResultAnimationEnd != null)
        {
            // The delegate is cleared right after the invoke, so later animation ends do not call
            // it again.
            OnResultAnimationEnd();
        }
        OnResultAnimationEnd = null;

        // This reads m_missionSpotData when the step check runs, so the mission-spot ack is
        // expected to have arrived already.
        ShowWordCollectNotice(true);
        
        if(m_bMissionAck == false) { Debug.LogError("m_bMissionAck==false"); }
        if (m_missionSpotData == null) { Debug.LogError("m_missionSpotData==null"); }
        

        if (m_bLevelUp)
        {
            // 레벨 업
            ClassUpInfo info = new ClassUpInfo();
            // The class type is the user level cast directly, using the level stored from the
            // gameplay ack.
            info.classType = (GlobalEnum.CLASS_TYPE)BRIVONOR.Singleton<NetworkData>.Instance.UserLevel;
            info.msg = GlobalData.GetString(StringDataEnum.UITEXT.LELVEL_UP_CONGRATULATION);

            if (nLevelupRewardInfoCount == 0)
            {
                // With no reward items, the no-item popup opens first; the reward list has the
                // same count, so ShowClassUpPopup then goes straight to its final chain.
                O2Singleton<GUI_GamePlay>.Ptr.ShowClassUpPopupNoItem(new object[] { info });
                ShowClassUpPopup();
            }
            else
            {
                ShowClassUpPopup();
            }
        }
        else if (GlobalData.Mission.RemainRewardCount > 0)
        {
            // Same mission-reward branch as in ShowClassUpPopup, including closing the Popcorn ad
            // while it is open.
            MissionReward.Popup(this.gameObject, OnCloseMissionReward);

            //앨범곡을 플레이한경우 AD Popcorn 광고 닫기를 한다.
            if (BRIVONOR.Singleton<NetworkData>.Instance.ADPopcorn)
            {
                PBN_AD_Helper.Instance.CloseAD(PBN_AD_Helper.eType.Popcorn);
            }
        }
        else if (GlobalData.Instance.ShowInmobiPreset)
        {
            // The flag is cleared and the time stamped, as in the other InmobiPreset branches.
            GlobalData.Instance.ShowInmobiPreset = false;
            GlobalData.Instance.InmobiShowTime = System.DateTime.Now;
            PBN_AD_Helper.Instance.ShowAD(PBN_AD_Helper.eType.InmobiPreset);
        }
        else if (GlobalData.Instance.ShowOptimizePreset)
        {
            O2Singleton<GUI_GamePlay>.Ptr.ShowOptimizePresetPopup(null);
            PBN_AD_Helper.Instance.ShowSCM(m_byGrade);
        }
        else
        {
            OnCloseRewardPopup();
            PBN_AD_Helper.Instance.ShowSCM(m_byGrade);
        }
    }
    #endregion

    #region 곡 구입
    void OnTouchedBuy()
    {
        ShowPurchasePopup(null);
    }
    #endregion

    #region Mission test
    /// <summary>
    /// Test entry point; it forwards only to m_PlayResultReward and does nothing when that is null.
    /// </summary>
    public void TestMissionEnd(bool isAlbum)
    {
        if (m_PlayResultReward != null)
        {
            m_PlayResultReward.TestMissionEnd();
        }
    }

    public void TestMissionClear(bool isAlbum)
    {
        if (m_PlayResultReward != null)
        {
            m_PlayResultReward.MissionClear(isAlbum);
        }
    }
    #endregion

    /// <summary>
    /// Touching the notice hides it and its arrows.
    /// </summary>
    private void OnTouchedRemainWordNotice()
    {
        ShowWordCollectNotice(false);
    }

    #endregion
    public delegate void ResultAnimationEndDelegate();
    /// <summary>
    /// One-shot hook: OnWordCollectAnimationEnded calls it at most once and then sets it to null.
    /// </summary>
    public ResultAnimationEndDelegate OnResultAnimationEnd;
}
