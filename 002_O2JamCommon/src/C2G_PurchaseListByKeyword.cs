using BRIVONOR;

//item
//구매 리스트 중 키워드와 부합하는 것들 반환
[PacketAttribute(PID_C2G.PurchaseListByKeyword)]
public class C2G_PurchaseListByKeyword
{
	/// <summary>
	/// Purchases matching the keyword, returned in pages.
	/// </summary>
	public string keyword;
	public int page;
};
