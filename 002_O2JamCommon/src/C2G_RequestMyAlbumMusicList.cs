/*
 * Requests the songs of one of the player's albums at a single key level type.
 */
using BRIVONOR;

//toy
[PacketAttribute(PID_C2G.RequestMyAlbumMusicList)]
public class C2G_RequestMyAlbumMusicList
{
	public int myalbum_idx;
	public byte key_level_type;
};
