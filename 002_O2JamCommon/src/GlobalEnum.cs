/*
 * Holds the shared enumerations that menu, store, play-setting and popup code switch on, nested in
 * one class so they are written as GlobalEnum.Name.Member. Most members take implicit values that
 * count up from zero or from the last explicit value, so inserting a member in the middle shifts
 * every later value. Several enums pin values or leave gaps, as noted where they occur. No
 * behaviour or state lives here.
 */
using System;
using System.Collections.Generic;


public class GlobalEnum
{
    public enum ContentsSub
    {
        /// <summary>
        /// MusicSelect1 sits last, so it takes the value 7 and the earlier members keep 0 to 6.
        /// </summary>
        None,
        MusicSelect,
        SelectedMusic,
        Store,
        MyInfo,
        Option,
        Result,

        //스페셜샘플링 패턴 선택.
        MusicSelect1,
    }

    /// <summary>
    /// Gem is 1 and Point is 2 here, the reverse of StorePurchaseType, so casting a value from one
    /// of these enums to the other swaps the two currencies.
    /// </summary>
    public enum RecipePurchaseType
    {
        NoSale,
        Gem,
        Point,
    }

    public enum StorePurchaseType
    {
        /// <summary>
        /// The members run from 0 to 4, then BuyPoint is pinned to 6 and BuyGem follows at 7. That
        /// leaves 5 with no name: a value of 5 still converts to this type but matches no member.
        /// </summary>
        NoSale,
        Point,
        Gem,
        Search,
        Special,
        BuyPoint = 6,
        BuyGem,
    }

    //----------------------------------------------------------
    // G_SENSOR
    // 2010-5-13
    //----------------------------------------------------------
    public enum G_SENSOR
    {
        OFF,
        LOW,
        MID,
        HIGH,
    }

    //----------------------------------------------------------
    // OPTIMIZE
    // 2010-5-19
    //----------------------------------------------------------
    public enum OPTIMIZE
    {
        /// <summary>
        /// Only HIGH_QUALITY is pinned at 0; BALANCE, HIGH_PERFORMANCE and CUSTOM follow as 1, 2
        /// and 3.
        /// </summary>
        HIGH_QUALITY = 0,
        BALANCE,
        HIGH_PERFORMANCE,
        CUSTOM,
    }

    public enum ResultInfoItem
    {
        Top,
        Record,
        Score,
        Detail,
        Purchase,
        WordCollect
    }

    public enum DetailInfoItems
    {
        Top,
        Purchase,
        Popularity,
        MyBestScore,
        RankingScore,
        RankingScoreMore,
        PlayInfo
    }

    //----------------------------------------------------------
    // CLASS_TYPE
    // 2010-4-12
    //----------------------------------------------------------
    public enum CLASS_TYPE
    {
        /// <summary>
        /// Values run from BLUE_NOTE at 0 to DIAMOND_MO at 9, so NONE is 10 and is not the default;
        /// a zeroed field of this type reads as BLUE_NOTE.
        /// </summary>
        BLUE_NOTE = 0,
        SILVER_NOTE,
        GOLD_NOTE,
        BLUE_GEM,
        SILVER_GEM,
        GOLD_GEM,
        BLUE_MO,
        SILVER_MO,
        GOLDEN_MO,
        DIAMOND_MO,
        NONE,
    }

    // 2010-4-12
    public enum DIFFICULTY
    {
        /// <summary>
        /// _None_ takes the zero default, so an unset field reads as no difficulty; Easy, Normal
        /// and Hard are 1, 2 and 3.
        /// </summary>
        _None_ = 0,
        Easy = 1,
        Normal,
        Hard,
    }

    //----------------------------------------------------------
    // KEYSELECT
    // 2010-4-12
    //----------------------------------------------------------
    public enum KEYSELECT
    {
        /// <summary>
        /// Values follow the key count rather than a plain sequence: Key_2 is 2, Key_4 is pinned to
        /// 4 and Key_5 becomes 5, so 3 has no member.
        /// </summary>
        Key_1 = 1,
        Key_2,
        Key_4 = 4,
        Key_5
    }

    //----------------------------------------------------------
    // CHIP
    // 2010-5-4
    //----------------------------------------------------------
    public enum CHIP
    {
        /// <summary>
        /// Counting from None at 0, the pattern chips land at Mirror 16, Random 17, SuperRandom 18
        /// and BigPattern 19. Subtracting 15 gives the matching PATTERN value, while a direct cast
        /// between the two enums does not.
        /// </summary>
        None = 0,
        Medicine,		// AUTO_MEDICINE : Auto medicine when Life is 0. Relieve 1 judge
        JamTime,		// FEVER : Entering fever time when Jam gauge is 100%
        GemPlus,		// GEM_PLUS : Increase gem when play. Gem plus by ratio. Don' use gem+1
        OneTouch,		// ONE_TOUCH : Playing with one touch key.
        Medicine_X2,		// AUTO_MEDICINE : Auto medicine when Life is 0. Relieve 2 judges
        LiteShield,		// LIGHT_WEIGHT : Not decreasing if miss count is same to combo count/30
        Explosion,		// EXPLOSION : Show big sharp time
        MissCare,		// MISS_CARE : Not decreasing life when Note Miss. Fever doesn't accumulate when Note Miss.
        FlashBack,		// AUTO_RETRY : Retry auto when game fail.
        RelieveJuddge,		// Relieve Judges. 
        Explosion_X2,		// EXPLOSION_X2 : Show 2x sharp time
        MissCare_X2,		// UNDEAD_SHIELD : Not decreasing life 2 times when Note Miss. Fever doesn't accumulate when Note Miss.
        FlashBack_X2,		// AUTO_RETRY : Retry auto 2 times when game fail
        RelieveJuddge_X2,	// Relive Judges : 2배 회복 
        LifeRecovery,		// LifeRecovery : 4개 롱노트가 발동 되면 Life 1 Recover됨.
        Mirror,			// 칩 패턴관련 추가. Mirror
        Random,			// Random
        SuperRandom,  // Super Random
        BigPattern,  // 2015.05.14 big pattern
    }

    public enum PATTERN
    {
        /// <summary>
        /// Values are pinned from 0 to 4; they match the order of the pattern chips in CHIP but not
        /// their numbers.
        /// </summary>
        None = 0,
        Mirror = 1,
        Random = 2,
        SuperRandom = 3,
        BigPattern = 4,
    };

    public enum GUIType
    {
        None,
        Title,
        Home,
        MainContents,
        GamePlay,
        TestBed,
        AndroidExit,
        Mission,
        MissingReward,
        MissionReward,
        MissionRefresh,
        ClassUp
    }

    public enum LoginType
    {
        None,
        GuestLogin,
        FormalLogin,
        SignUp,
        ChangeFormal,
        AlreadyUseDevice
    }

    //----------------------------------------------------------
    // HomeSub
    // 2010-5-10
    //----------------------------------------------------------
    public enum HomeSub
    {
        None,
        Start,
        MyInfo,
        Option,
        Store,
        Promotion,
        Notice,
        UpdateIssue,
        MyAlbum,
        CustomCenter
    }

    public enum LoadScene
    {
        GUI,
        Play,
        Empty
    }

    public enum REQUEST_MUSICLIST_TYPE
    {
        BASIC = 0,
        FILTER = 1,
        BOUGHT = 2,
        HIDDEN = 3
    };

    public enum MainMaterialType
    {
        None = 0,
        Title,
        Home,
        MainContents
    };

    public enum SubMaterialType
    {
        None = 0,
        MainContents,
        Christmas_MainContents,
        Store,
        MyInfo,
        Option,
        Tutorial_Title_L_En,
        Tutorial_Title_L_Kr,
        Tutorial_Title_P_En,
        Tutorial_Title_P_Kr,
        Tutorial_Chip_L_En,
        Tutorial_Chip_L_Kr,
        Tutorial_Chip_P_En,
        Tutorial_Chip_P_Kr,
        MissingReward
    }

    public enum PlatformType
    {
        None,
        Editor,
        Mobile,
        Facebook,
        HSP
    }

    public enum SubMenus
    {
        /// <summary>
        /// Members are grouped by screen but numbered straight through, with KeySelect at 1 and
        /// OPTIMIZE_UI last, so a member added in one group shifts every group after it.
        /// </summary>
        None = 0,

        KeySelect,
        DifficultySelect,
        SpeedSelect,
        ChipSelect,

        MUSICLIST_All,

        FILTER0,//fever happen
        FILTER1,//with shuffle chip
        FILTER2,//weight

        SORT_Difficuty,
        SORT_Artist,
        SORT_Title,
        SORT_Inventory,//auto pattern

        MYALBUM_List,
        MYALBUM_Edit,
        MYALBUM_Arrange,
        MYALBUM_Play,

        SEARCH_Title,
        SEARCH_Artist,
        SEARCH_Album,

        MYINFO_MyInfo,
        MYINFO_STATE,

        STOREMUSIC_Point,
        STOREMUSIC_Gem,
        STOREMUSIC_Search,

        STOREPOINTGEM_Point,
        STOREPOINTGEM_Gem,
        STOREITEM_Music,		//Artist
        STOREITEM_Chip,		//CashItem

        INVENTORY_Music,//Artist
        INVENTORY_Ticket,//Cashitem

        OPTIMIZE_Preset,
        OPTIMIZE_Play,
        OPTIMIZE_UI

    }

    public enum MainMenus
    {
        None = 0,

        //Music List
        MUSICLIST_MusicList,
        MUSICLIST_Sort,
        MUSICLIST_MyAlbum,
        MUSICLIST_Search,

        //ART SELECT / GET
        SELECTMUSIC_Artist,
        SELECTMUSIC_AddFavorite,
        SELECTMUSIC_DetailInfo,
        SELECTMUSIC_Purchase,
        SELECTMUSIC_DelFavorite,

        //Option
        OPTION_Setup,
        OPTION_Optimize,
        OPTION_About,

        //MyInfo
        MYINFO_Inventory,
        MYINFO_Account,
        MYINFO_Recipe,

        //Store
        STORE_Cash,
        STORE_Gem,
        STORE_Item,
        STORE_Coin,
        STORE_Music,

        RESULT_Home,
        RESULT_MusicSelect,
        RESULT_Retry,
        RESULT_NextPlayRandom,

        //Mission
        MYINFO_Mission,

        /// <summary>
        /// MAX is 26, the number of members ahead of it, and it stays equal to that count only
        /// while new members are added before it.
        /// </summary>
        MAX
    }

    public enum PopupType
    {
        eMissionReward,
        eMissionClear,
        eMissionDetail,
    }

    // 2010-06-23
    public enum ProgressType
    {
        AUTO_INCREASE,
        AUTO_DECREASE,
        MANUAL_INCREASE,
        MANUAL_DECREASE
    }

    /// <summary>
    /// How the current song's play ended (NowPlayData.m_MusicResult): None before a result is set.
    /// </summary>
    public enum MusicResult
    {
        None,
        Clear,
        GameOver,
    }

    /// <summary>
    /// Currency a song is bought with (G2C purchase_type values): Coin = 1, Gem = 2.
    /// </summary>
    public enum PurchaseMusicType
    {
        Coin = 1,
        Gem = 2,
    }

    //For Market Review
    public enum ReviewType
    {
        Write,
        Later,
        ProvidedPoint,
        End
    }

    private enum TextFieldType
    {
        none,
        id,
        password,
        passwordConfirm,
        email
    }
}
