using System;
using System.Collections.Generic;


/// <summary>
/// ORIGINAL CS FILE : P_TicketShopPacket.cs
/// 패킷 번호 :     PID_G2C: :RequestAdditionBuyCardAck 
/// 위치         :     PID_G2C.cs 의 RequestAdditionBuyCardAck
/// </summary>
[BRIVONOR.Packet(PID_G2C.RequestAdditionBuyCardAck)]
public class G2C_RequestAdditionBuyCardAck
{
    /// <summary>
    /// The card reward that was granted.
    /// </summary>
    public DropInfo reward_info;
	public Reward missionInfo;		// 유저가 플레이한 횟수(히스토리) 정보
	public bool is_Compelte;		// 해당 미션까지 게임 플레이를 완료한 경우 true 
	public DateTime nextResetTime;	// 서버 시간 기준으로 초기화 되는 시간
	public List<MyMissionInfo> myMissionInfo;	// 미션 반복별 미션 정보

    /// <summary>
    /// Totals after play, not changes.
    /// </summary>
    public long gem;                // 게임 플레이 후의 남은 젬
    public long point;              // 총 보유 포인트
    public DateTime free_ticket_at; // 무료 카드표 만료 일자
    public long exp;                //게임 플레이 후 최종 누적 exp

    public int return_code;
}
