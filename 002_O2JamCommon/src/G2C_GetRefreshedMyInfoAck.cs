using System;


/// <summary>
/// ORIGINAL CS FILE : P_Lobby.cs
/// 패킷 번호 :     PID_G2C: :GetRefreshedMyInfoAck 
/// 위치         :     PID_G2C.cs 의 GetRefreshedMyInfoAck
/// </summary>

[BRIVONOR.Packet(PID_G2C.GetRefreshedMyInfoAck)]
public class G2C_GetRefreshedMyInfoAck
{
    /// <summary>
    /// Full current amounts, not changes.
    /// </summary>
    public long gem;          // 젬 수량
    public long coin;         // 코인 수량
    public long expoint;      // 엑스포인트 수량

    public DateTime rechargeAt;           // 코인다시받는시간
    public DateTime ticket_expired_at;    // 이용권 만료시간
    public DateTime free_ticket_at;       // 무료표 만료시간
    /// <summary>
    /// Server time, used for the location check.
    /// </summary>
    public DateTime server_time;          // 서버시간 - LBS 체크에 사용.

    public byte account_state;          // 계정상태

	public string email_address;		// 이메일 주소		 
    public string player_nickname;      // 닉네임

    public long pre_value_a;     // 공통 프리벨류1 
    public long pre_value_b;     // 공통 프리벨류2 
    public long pre_value_c;     // 공통 프리벨류3 
    /// <summary>
    /// 0 is success; any other value is a failure.
    /// </summary>
    public int return_code;      // 결과. 0이면 성공 0이 아니오면 실패.

    public byte player_level;      // 현재 레벨    
    public byte player_maxLadderLevel; // 도달한 최대 레벨
    public long player_exp;       // 현재 플레이어가 가진 경험치
    /// <summary>
    /// Total experience for the current level; the progress bar runs from this to next_level_exp.
    /// </summary>
    public long current_level_need_exp; // 현재 레벨에서의 경험치 합계
    public long next_level_exp;
    /// <summary>
    /// Level names shown in place of the number part of the nickname.
    /// </summary>
    public string level_name;     //  유저 닉네임 숫자부분 대신 적용됨    
    public string maxLadder_name; //  유저 닉네임 숫자부분 대신 적용됨    
}
