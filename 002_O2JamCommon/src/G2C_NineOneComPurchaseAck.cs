using System;


/// <summary>
/// ORIGINAL CS FILE : P_CashPurchase.cs
/// 패킷 번호 :     PID_G2C: :NineOneComPurchaseAck 
/// 위치         :     PID_G2C.cs 의 NineOneComPurchaseAck
/// </summary>

[BRIVONOR.Packet(PID_G2C.NineOneComPurchaseAck)]
public class G2C_NineOneComPurchaseAck
{
    /// <summary>
    /// 0 is success; any other value is a failure.
    /// </summary>
    public long point;                  //소비 후의 남은 포인트
    public long gem;                    //소비 후의 젬
    public DateTime ticket_expired_at;  //표 만료시간
    public int return_code;             //결과. 0이면 성공 0이 아니오면 실패.			
}
