/*
 * Requests one page of the purchase list for a single purchase type byte.
 */
using BRIVONOR;

//item
[PacketAttribute(PID_C2G.PurchaseList)]
public class C2G_PurchaseList
{
	public byte purchase_type;	//_STOCK_TYPE
	public int page;
};
