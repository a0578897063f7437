using BRIVONOR;

//item
//_ITOTYPE_COIN_50
//_ITOTYPE_COIN_100
//_ITOTYPE_COIN_200
//_ITOTYPE_COIN_500
[PacketAttribute(PID_C2G.BuyCashToCoin)]
public class C2G_BuyCashToCoin
{
	/// <summary>
	/// coinType chooses one of the fixed coin bundles.
	/// </summary>
	public int user_idx;
	public BuyCoinType coinType;
    //CASH_INSERT_COIN(보석 => 코인)
};
