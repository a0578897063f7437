
/// <summary>
/// ORIGINAL CS FILE : P_CashPurchase.cs
/// 패킷 번호 :     PID_G2C: :RequestChinaMobilePaymentAck 
/// 위치         :     PID_G2C.cs 의 RequestChinaMobilePaymentAck
/// </summary>

[BRIVONOR.Packet(PID_G2C.RequestChinaMobilePaymentAck)]
public class G2C_RequestChinaMobilePaymentAck
{
    /// <summary>
    /// Meaning of the code values is not stated here.
    /// </summary>
    public int return_code;	//결과. 
	public long point;      //소비 후의 남은 포인트
    public long gem;        //소비 후의 젬
}
