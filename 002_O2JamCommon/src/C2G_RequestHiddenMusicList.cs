/*
 * Requests one page of hidden songs at a single key level type.
 */
using BRIVONOR;

//signal
[PacketAttribute(PID_C2G.RequestHiddenMusicList)]
public class C2G_RequestHiddenMusicList
{
	public byte key_level_type;
	public byte page;
};
