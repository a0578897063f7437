
/// <summary>
/// ORIGINAL CS FILE : P_CashPurchase.cs
/// 패킷 번호 :     PID_G2C: :BuyCashToCoinAck 
/// 위치         :     PID_G2C.cs 의 BuyCashToCoinAck
/// </summary>

[BRIVONOR.Packet(PID_G2C.BuyCashToCoinAck)]            
public class G2C_BuyCashToCoinAck
{
	/// <summary>
	/// Balances after spending, not the amounts changed.
	/// </summary>
	public long cash;				//소비 후의 남은 캐쉬
    public long coin;               //소비 후의 남은 코인

    /// <summary>
    /// The meaning of the code values is not stated here.
    /// </summary>
    public int return_code;         //결과.			
}

/// <summary>
/// ORIGINAL CS FILE : P_CashPurchase.cs
/// 패킷 번호 :     PID_G2C: :BuyCashToGemAck 
/// 위치         :     PID_G2C.cs 의 BuyCashToGemAck
/// </summary>

[BRIVONOR.Packet(PID_G2C.BuyCashToGemAck)]            
public class G2C_BuyCashToGemAck
{
	/// <summary>
	/// Remaining cash and gem after the exchange.
	/// </summary>
	public long cash;				//소비 후의 남은 캐쉬
    public long gem;                //소비 후의 남은 젬

    public int return_code;         //결과.			
}
