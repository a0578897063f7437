using System;
using System.Collections.Generic;
using System.Net;

using BRIVONOR;

/// <summary>
/// Login reply holding the account, currency, shop, notice and level data.
/// </summary>
[PacketAttribute( PID_L2C.LoginAck, PacketLogType.Detail )]
public class L2C_LoginAck
{
	public int							userIndex;
	/// <summary>
	/// The key and address for the next connection are handed over by the login server.
	/// </summary>
	public long							connectionKey;
	public IPAddress					hostIp;
	public short						port;
	public string 						nickname;

	public bool 						bCreateNew;
	public bool							bResume;

	public long							cash;
	public long							gem;
	public long							coin;
	public int 							total_play_time;
	public int							total_play_count;
	public byte							max_coin;
	public int							recharge_time;
	public long							expoint;

	public DateTime						ticket_expired_at;
	public DateTime						free_ticket_at;
	public DateTime						server_time;
	public DateTime						coin_recharge_at;

	//인앱 상품 구매 목록
	public List<ShopCashItem>			shop_cash_items;

	//게임머니 구매테이블
	public List<ShopGameMoney>			shop_game_moeny_item;

	//앨범 가격 List
	public List<int>					album_cost;

	/** 계정 인증 플래그, 0x0='Email', 0x8='Facebook', 0x16='Google', 가장 우선순위가 높은 값으로 중첩됩니다. */
	public byte							account_flag;

	/** 계정이 email일 경우만 유효한 접속 이메일 */
	public string						user_email;

	/** 선물을 수신거부 중인지 여부 */
	public bool							isNotRecieve;

	//유저 공지사항
	public List<LoginNotifycation>		notifycation;

	//강제 닉네임 변경
	public bool							isNeedNickNameChange;

	//레벨 정보
	public byte							player_level;
	/// <summary>
	/// LevelPoint uses player_exp minus current_level_exp over next_level_exp minus
	/// current_level_exp as progress within the level.
	/// </summary>
	public long							player_exp;
	public long							next_level_exp;
	public long							current_level_exp;

	//방금전 레벨업 여부
	public bool							beLadderLevelUp;
	//레벨업 리워드 리스트
	public List<LevelUpReward>			levelUpRewardInfo;
}
