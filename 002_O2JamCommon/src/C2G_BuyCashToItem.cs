using BRIVONOR;

//item
//_ITOTYPE_ITEM_DOUBLE
//_ITOTYPE_ITEM_3STAR
//_ITOTYPE_ITEM_REWIND
//_ITOTYPE_ITEM_COMEBACK

//_ITOTYPE_ITEM_SCANHINT
//_ITOTYPE_ITEM_3ACTIVE
//_ITOTYPE_ITEM_PATTERN2
[PacketAttribute(PID_C2G.BuyCashToItem)]
public class C2G_BuyCashToItem
{
	/// <summary>
	/// ticketType chooses which functional item to buy.
	/// </summary>
	public int user_idx;
	public BuyItemType ticketType;

    //CASH_BUY 기능 아이템 구입
};
