using System;


/// <summary>
/// ORIGINAL CS FILE : P_CashPurchase.cs
/// 패킷 번호 :     PID_G2C: :AlipayPurchaseAck 
/// 위치         :     PID_G2C.cs 의 AlipayPurchaseAck
/// </summary>

[BRIVONOR.Packet(PID_G2C.AlipayPurchaseAck)]
public class G2C_AlipayPurchaseAck
{
    /// <summary>
    /// Balances after spending; no return code is sent.
    /// </summary>
    public long point;                  //소비 후의 남은 포인트
    public long gem;                    //소비 후의 젬
    public DateTime ticket_expired_at;  //표 만료시간
}
