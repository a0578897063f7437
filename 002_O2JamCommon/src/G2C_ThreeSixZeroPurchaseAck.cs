using System;


/// <summary>
/// ORIGINAL CS FILE : P_CashPurchase.cs
/// 패킷 번호 :     PID_G2C: :ThreeSixZeroPurchaseAck 
/// 위치         :     PID_G2C.cs 의 ThreeSixZeroPurchaseAck - 구매 응답 패킷
/// </summary>

[BRIVONOR.Packet(PID_G2C.ThreeSixZeroPurchaseAck)]
public class G2C_ThreeSixZeroPurchaseAck
{
    /// <summary>
    /// Balances after spending; no return code.
    /// </summary>
    public long point;                  //소비 후의 남은 포인트
    public long gem;                    //소비 후의 젬
    public DateTime ticket_expired_at;  //표 만료시간		
}
