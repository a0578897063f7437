using System;


/// <summary>
/// ORIGINAL CS FILE : P_StageStart.cs
/// 패킷 번호 :     PID_G2C: :PlayerGameStartCostCheckAck 
/// 위치         :     PID_G2C.cs 의 PlayerGameStartCostCheckAck
/// </summary>

[BRIVONOR.Packet(PID_G2C.PlayerGameStartCostCheckAck)]            
public class G2C_PlayerGameStartCostCheckAck
{
    /// <summary>
    /// Balances after the start cost is checked.
    /// </summary>
    public long coin;                       // 남아 잇는 코인
    public long gem;                        // 남아 잇는 젬
    public DateTime coinRechargedAt;        // 코인 충전시간.
    public int return_code;                 // 결과. 0이면 성공 0이 아니오면 실패.
    /// <summary>
    /// Used only in the popcorn add mode.
    /// </summary>
    public short music_bpm;                 // addPopcorn 일경우 해당
}
