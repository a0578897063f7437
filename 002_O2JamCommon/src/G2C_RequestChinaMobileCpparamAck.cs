
/// <summary>
/// ORIGINAL CS FILE : P_CashPurchase.cs
/// 패킷 번호 :     PID_G2C: :RequestChinaMobileCpparamAck 
/// 위치         :     PID_G2C.cs 의 RequestChinaMobileCpparamAck
/// </summary>

[BRIVONOR.Packet(PID_G2C.RequestChinaMobileCpparamAck)]    
public class G2C_RequestChinaMobileCpparamAck
{
    // CP 번호
    public long cpParam;
}
