/*
 * Requests one page of bought songs at a single key level type.
 */
using BRIVONOR;

//signal
[PacketAttribute(PID_C2G.RequestBoughtMusicList)]
public class C2G_RequestBoughtMusicList
{
	public byte key_level_type;
	public byte page;
};
