using BRIVONOR;

//item
[PacketAttribute(PID_C2G.PurchaseInventory)]
public class C2G_PurchaseInventory
{
	/// <summary>
	/// The same paged request serves all purchase history kinds.
	/// </summary>
	public int page;

	//remax 구매 내역, 인게임 구매 구매 내역, 캐쉬 구매 내역 등 사용처 통합
};
