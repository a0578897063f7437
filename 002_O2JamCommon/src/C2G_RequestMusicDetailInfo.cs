/*
 * Requests detail for one song, identified by album index, music index and key level type.
 */
using BRIVONOR;

//signal
[PacketAttribute(PID_C2G.RequestMusicDetailInfo)]
public class C2G_RequestMusicDetailInfo
{
	public int album_idx;
	public int music_idx;
	public byte key_level_type;
};
