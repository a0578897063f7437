/*
 * Requests the purchase of the song identified by music_idx.
 */
using BRIVONOR;

[PacketAttribute(PID_C2G.PurchaseMusic)]
public class C2G_PurchaseMusic
{
	public int music_idx;
};
