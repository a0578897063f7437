/*
 * Purchase packet carrying the order, trade and pay codes, leftday and product name as strings.
 */
using BRIVONOR;

[PacketAttribute(PID_C2G.ChinaMobilePurchase)]
public class C2G_ChinaMobilePurchase
{
	public string leftday;
	public string orderid;
	public string paycode;
	public string tradeid;
	public string product_name;
};
