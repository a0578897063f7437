using System;


/// <summary>
/// ORIGINAL CS FILE : P_Lobby.cs
/// 패킷 번호 :     PID_G2C: :RequestPlayerSimplyInfoAck 
/// 위치         :     PID_G2C.cs 의 RequestPlayerSimplyInfoAck
/// </summary>
[BRIVONOR.Packet(PID_G2C.RequestPlayerSimplyInfoAck)]
public class G2C_RequestPlayerSimplyInfoAck
{
    /// <summary>
    /// Current balances with the recharge and ticket times.
    /// </summary>
    public long cash;     // 캐쉬 수량
    public long gem;      // 젬 수량
    public long coin;     // 코인 수량
    public DateTime coin_recharge_at;       // 코인 다시받기
    public DateTime ticket_expired_at;      // 이용권 만료시간
}
