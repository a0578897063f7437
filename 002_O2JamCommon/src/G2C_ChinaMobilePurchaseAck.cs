using System;


/// <summary>
/// ORIGINAL CS FILE : P_CashPurchase.cs
/// 패킷 번호 :     PID_G2C: :ChinaMobilePurchaseAck 
/// 위치         :     PID_G2C.cs 의 ChinaMobilePurchaseAck - 구매 응답 패킷
/// </summary>

[BRIVONOR.Packet(PID_G2C.ChinaMobilePurchaseAck)]
public class G2C_ChinaMobilePurchaseAck
{
    /// <summary>
    /// Balances after spending; no return code.
    /// </summary>
    public long point;                  //소비 후의 남은 포인트
    public long gem;                    //소비 후의 젬
    public DateTime ticket_expired_at;  //표 만료시간		
}
