/*
 * Purchase result packet: response code, error description and code, order serial, and uin.
 */
using BRIVONOR;

[PacketAttribute(PID_C2G.NineOneComPurchase)]
public class C2G_NineOneComPurchase
{
	public int responseCode;
	public string ErrDesc;
	public string ErrorCode;
	public string OrderSerial;
	public long uin;
};
