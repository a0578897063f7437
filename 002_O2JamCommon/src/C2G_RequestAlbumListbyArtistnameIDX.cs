/*
 * Requests one page of albums for an artist name index; the page is a byte.
 */
using BRIVONOR;

//toy
[PacketAttribute(PID_C2G.RequestAlbumListbyArtistnameIDX)]
public class C2G_RequestAlbumListbyArtistnameIDX
{
	public int artist_name_idx;
	public byte page;
};
