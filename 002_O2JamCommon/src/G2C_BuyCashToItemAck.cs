using System;


/// <summary>
/// ORIGINAL CS FILE : P_CashPurchase.cs
/// 패킷 번호 :     PID_G2C: :BuyCashToItemAck 
/// 위치         :     PID_G2C.cs 의 BuyCashToItemAck
/// </summary>

[BRIVONOR.Packet(PID_G2C.BuyCashToItemAck)]            
public class G2C_BuyCashToItemAck
{
	/// <summary>
	/// Remaining cash after spending.
	/// </summary>
	public long cash;				//소비 후의 남은 캐쉬

    public DateTime ticket_expired_at;  // 이용권 만료시간

    public int return_code;         //결과.			
}
