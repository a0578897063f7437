using UnityEngine;

/// <summary>
/// 유료 상품의 종류
/// </summary>
public enum ShopCashItemType : byte
{
	Cash = 0,	// 캐쉬 
	Ticket,		// 수수께끼의 기계
	Coin,		// 코인
	Gem			// 젬
}

public enum ShopGameMoneyType : byte
{
	Gem = 0,	// 젬 
	Coin,		// 코인
	Ticket,		// 수수께끼의 기계
	Patten,		// 패턴
	Active = 4,	// 액티브스킬뽑기
	Passive,	// 패시브스킬뽑기
	Chip		// 칩
}

public enum PURCHASE_TYPE
{
	FREE,				// 무료
	PURCHASED_ALREADY,	// 이미 뽑은 카드
	PURCHASE_GEM_CASH,	// 젬&캐시
	PURCHASE_ONLY_CASH	// 캐시만
}
