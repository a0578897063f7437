/*
 * Requests song information for one album at a single key level type.
 */
using BRIVONOR;

//toy
[PacketAttribute(PID_C2G.RequestMusicInfoListbyAlbumIDX)]
public class C2G_RequestMusicInfoListbyAlbumIDX
{
	public int album_idx;
	public byte key_level_type;
};
