/*
 * Shared game definitions. They cover the delegate types for game end, bit changes and note
 * judgements, and the item chip and note pattern codes. They also cover purchase and music list
 * options, packet codes for the login and game server channels, key and difficulty levels, and
 * note drawing data. The packet enums are backed by short, as are the login platform and purchase
 * types.
 */
using System;
using UnityEngine;

/// <summary>
/// Called with whether the game ended in a game over.
/// </summary>
public delegate void GameEnd(bool gameOver);

public enum CHIP
{
    None = 0,
	Medicine,
    JamTime,
    GemPlus,
    OneTouch,
    LiteShield,
    Explosion,
    MissCare,
    FlashBack,
    RelieveJuddge,
    LifeRecovery,
    Mirror,
    Random,
    SuperRandom,
    BigPattern,
}

public delegate void ChangeBit();

/// <summary>
/// Only keyChannel and the judgement are required; the three long-note flags default to false.
/// </summary>
public delegate void NoteEventDelegate(int keyChannel, eCHECKRESULT eResult, bool bIsLongNote = false, bool bIsFirstLongNote = false, bool _bIsLongStart = false);

/// <summary>
/// All three non-zero names also appear in CHIP with different values (Mirror is 11 in CHIP and 1
/// here), so converting between the two needs a mapping by name, not a cast.
/// </summary>
public enum PATTERN
{
    None = 0,
    Mirror,
    Random,
    SuperRandom,
};

public struct ItemInfo
{
    public long         m_nID;
    public string       m_assetIndex;
    public bool         m_bExist;
}
public enum LoginPlattform : short
{
	None = 0,
	Editor,
	Mobile,
	Facebook
}

/// <summary>
/// Coin packs number 0 to 3, while gem and item packs in the next enums step by 100.
/// </summary>
public enum BuyCoinType : short
{
	firstCoin = 0,
	secondCoin,
	thirdCoin,
	fourthCoin
}

public enum BuyGemType : short
{
	firstGem = 100,
	secondGem = 200,
	thirdGem = 300,
	fourthGem = 400
}

public enum KEYWORD_MUSIC_LIST_TYPE
{
	BY_MUSIC_TITLE = 0,
	BY_ARTIST,
	BY_ALBUM_TITLE,
};

public enum MUSIC_LIST_FILTER_TYPE
{
	NONE = 0,
	CLASSIC = 1,
	ORIGINAL = 2,
	POPSTAGE = 3,
	KPOP = 4

}

public enum MUSIC_LIST_TYPE
{
	ALL = 0,	// type null only 'ALL'
	NEW,		// hot / new
	HOT,		// hot / new
	FREE,		// hot / new / free
};

public enum IS_ASC_TYPE
{
	DESCENDING		= 0,
	ASCENDING
};

public enum BuyItemType : short
{
	firstItem = 100,
	secondItem = 200,
	thirdItem = 300,
	fourthItem = 400
}

/// <summary>
/// Login channel: these request codes and the replies in PID_L2C share the same numbers.
/// </summary>
public enum PID_C2L : short
{
	Login				= 0,
	FindPassword		= 1,
	FindAccount			= 2,
};

/// <summary>
/// Up to 24, each reply in PID_G2C has the same number as its request; from 25 they differ. For
/// example, PurchaseList 25 is answered by PurchaseListAck 26 and GameConfigSettings 34 by
/// GameConfigSettingsAck 25, so replies must be matched by name.
/// </summary>
public enum PID_C2G : short
{
	AddNewMyAlbum					= 0,
	RequestMyAlbumList				= 1,
	RequestMyAlbumMusicList			= 2,
	RequestAlbumListbyArtistnameIDX = 3,	
	SetMyAlbumMusicList				= 4,
	SetMyAlbumNewTitle              = 5,
	RequestMusicList				= 6,
	RequestMusicListbyKeyword		= 7,
	RequestMusicListbySort			= 8,
	RequestMusicDetailInfo			= 9,		
	RequestMusicInfoListbyAlbumIDX	= 10,
	SetGameplayResult				= 11,
	GetRefreshedMyInfo				= 12,
	SetMyAlbumGameplayResult		= 13,
	BuyCashItem						= 14,
	BuyCashToCoin					= 15,
	BuyCashToGem					= 16,
	BuyCashToItem					= 17,
	RequestPlayerSimplyInfo			= 18,
	AddNewMyAlbumAndAddMusic        = 19,
	TwiceAddMyAlbum                 = 20,
	RequestMusicRankingMyRanking    = 21,
	RequestPromotion                = 22,
	PlayerGameStartCostCheck        = 23,
	RequestRandomPlay               = 24,
	PurchaseList               		= 25,
	PurchaseMusic               	= 26,
	PurchaseInventory               = 27,
	PurchaseListByKeyword           = 28,
	RequestMusicListFilter          = 29,
	RequestBoughtMusicList          = 30,
	RequestHiddenMusicList          = 31,
	RequestAdditionBuyCard          = 32,
	RequestMyMissionInfo			= 33,
	GameConfigSettings				= 34,
	RequestReviewWrite				= 35,
	RequestAccountRegist			= 36,
	NineOneComPurchase				= 37,
	AlipayPurchase					= 38,
	ChinaMobilePurchase				= 39,
	ThreeSixZeroPurchase			= 40,
	ImprovePlayerGameStartCostCheck = 41,
	RequestChinaMobileCpparam		= 42,
	RequestChinaMobilePayment		= 43,

};

public enum PID_G2C : short
{
	AddNewMyAlbumAck					= 0,
	RequestMyAlbumListAck				= 1,
	RequestMyAlbumMusicListAck			= 2,
	RequestAlbumListbyArtistnameIDXAck	= 3,
	SetMyAlbumMusicListAck				= 4,
	SetMyAlbumNewTitleAck               = 5,
	RequestMusicListAck					= 6,
	RequestMusicListbyKeywordAck		= 7,
	RequestMusicListbySortAck			= 8,
	RequestMusicDetailInfoAck			= 9,		
	RequestMusicInfoListbyAlbumIDXAck	= 10,
	SetGameplayResultAck				= 11,
	GetRefreshedMyInfoAck				= 12,
	SetMyAlbumGameplayResultAck			= 13,
	BuyCashItemAck						= 14,
	BuyCashToCoinAck					= 15,
	BuyCashToGemAck						= 16,
	BuyCashToItemAck					= 17,
	RequestPlayerSimplyInfoAck			= 18,
	AddNewMyAlbumAndAddMusicAck         = 19,
	TwiceAddMyAlbumAck                  = 20,
	RequestMusicRankingMyRankingAck     = 21,
	RequestPromotionAck                 = 22,
	PlayerGameStartCostCheckAck         = 23,
	RequestRandomPlayAck                = 24,
	GameConfigSettingsAck               = 25,
	PurchaseListAck               		= 26,
	PurchaseMusicAck               		= 27,
	PurchaseInventoryAck                = 28,
	PurchaseListByKeywordAck            = 29,
	RequestMusicListFilterAck           = 30,
	RequestBoughtMusicListAck           = 31,
	RequestHiddenMusicListAck           = 32,
	/// <summary>
	/// A server code with no request of the same name in PID_C2G.
	/// </summary>
	PlayerMissionSpot					= 33,
	RequestAdditionBuyCardAck           = 34,
	RequestMyMissionInfoAck				= 35,
	RequestReviewWriteAck				= 36,
	RequestAccountRegistAck				= 37,
	NineOneComPurchaseAck				= 38,
	AlipayPurchaseAck					= 39,
	ChinaMobilePurchaseAck				= 40,
	ThreeSixZeroPurchaseAck				= 41,
	RequestChinaMobileCpparamAck		= 42,
	RequestChinaMobilePaymentAck		= 43,
};

public enum PID_L2C : short
{
	LoginAck = 0,
	FindPasswordAck		= 1,
	FindAccountAck		= 2,
};

/// <summary>
/// Grouped by key count with three difficulties each: 2, 4 and 5 keys take 1 to 9, and 1 key takes
/// 10 to 12. Within each group, easy, normal and hard run in order, so KEY4_HARD is 6.
/// </summary>
public enum KEY_LEVEL_TYPE
{	
	KEY2_EASY			= 1,
	KEY2_NORMAL			= 2,
	KEY2_HARD			= 3,

	KEY4_EASY			= 4,
	KEY4_NORMAL			= 5,
	KEY4_HARD			= 6,

	KEY5_EASY			= 7,
	KEY5_NORMAL			= 8,
	KEY5_HARD			= 9,

	KEY1_EASY			= 10,
	KEY1_NORMAL			= 11,
	KEY1_HARD			= 12
}

public struct DrawInfo
{
	// 채널 번호.
	public int nChannel;
	// 키(노트) 타입.
	public int nType;
	// 그리드 값.
	public float fGrid;
	// 노트의 높이.
	public float fHeight;
	// 노트 그룹의 ObstacleManager에 보관되어 있는 위치값을 전달해줌.
	public int nIndex;
}

public enum ApplicationIdentifier
{
    Editor,
    ChinaMobileWithMRoad,     // 중국 모바일 + MRoad
    /// <summary>
    /// Max follows the real entries, so its value, 2, equals their count.
    /// </summary>
    Max,
}
