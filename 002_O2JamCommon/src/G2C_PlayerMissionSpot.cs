using System;
using System.Collections.Generic;


/// <summary>
/// ORIGINAL CS FILE : P_TicketShopPacket.cs
/// 패킷 번호 :     PID_G2C: :PlayerMissionSpot
/// 위치         :     PID_G2C.cs 의 PlayerMissionSpot
/// </summary>

[BRIVONOR.Packet(PID_G2C.PlayerMissionSpot)]
public class G2C_PlayerMissionSpot
{
    /// <summary>
    /// Tracks which missionInfo rewards have been collected.
    /// </summary>
    public byte player_step;                // missionInfo의 보상 수령 여부 상태 체크 용도
    public byte forward_count;              // 누적 플레이 횟수
    public bool isReward;                   // 해당 보상을 지급받았음.
    public int goldcard_price;              // 황금 카드 가격
    public eMissionType goldcard_price_type;// 황금 카드 가격 가격타입
    
    // ----------------
    public Reward missionInfo;              // 유저가 플레이한 횟수(히스토리) 정보
	public DateTime nextResetTime;          // 서버 시간 기준으로 초기화 되는 시간
	public bool isComplete;                 // 전체가 완료되었다.


    // ---------------
    public List<MyMissionInfo> myMissionInfo;	  // 미션 반복별 미션 정보
    /// <summary>
    /// Each DropInfo's is_Used shows whether that card reward was already given.
    /// </summary>
    public List<DropInfo> cardRewardInfo;          // 미션의 카드 보상정보    

    /// <summary>
    /// Totals after play, not amounts gained.
    /// </summary>
    public long gem;                        // 게임 플레이 후의 남은 젬
    public long point;                      // 총 보유 포인트
    public DateTime free_ticket_at;         // 무료 카드표 만료 일자
    public long exp;                        //게임 플레이 후 최종 누적 exp
    public int return_code;
}
