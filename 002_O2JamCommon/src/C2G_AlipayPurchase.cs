/*
 * Alipay purchase packet: partner, seller, trade index, subject, body and price, all sent as
 * strings.
 */
using BRIVONOR;

//signal
[PacketAttribute(PID_C2G.AlipayPurchase)]
public class C2G_AlipayPurchase
{
	public string partner;
	public string seller;
	public string trade_idx;
	public string subject;
	public string body;
	public string price;
}
