using BRIVONOR;

//item
//_ITOTYPE_GEM_50
//_ITOTYPE_GEM_110
//_ITOTYPE_GEM_200
//_ITOTYPE_GEM_520
[PacketAttribute(PID_C2G.BuyCashToGem)]
public class C2G_BuyCashToGem
{
	/// <summary>
	/// gemType chooses one of the fixed gem bundles.
	/// </summary>
	public int user_idx;
	public BuyGemType gemType;

    //CASH_INSERT_GEM(코인 =>보석)
};
