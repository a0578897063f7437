using UnityEngine;

public enum eMusicType : byte
{
	NONE = 0,
	CLASSIC = 1,	// 클래식
	ORIGINAL = 2,	// 오리지널
	POPSTAGE = 3,	// 팝스테이지
	GLOBAL_ONLY = 4,// 서버별 유일한 곡
	KPOP = 5,// K-POP  
	BOTH_POP = 6,	// 팝스테이지+K-POP
	DELETED_MUSIC = 8, // 기간이 지나서 휴지통을 갔다 온 곡.(곡 리스트에 포함을 안시킴)
	HIDDEN_MUSIC = 9, //SBP 트레일러에서 선공개용 히든 곡
}
