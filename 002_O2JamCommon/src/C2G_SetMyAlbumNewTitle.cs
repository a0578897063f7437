/*
 * Renames one of the player's albums to new_myalbum_title.
 */
using BRIVONOR;

//toy
[PacketAttribute(PID_C2G.SetMyAlbumNewTitle)]
public class C2G_SetMyAlbumNewTitle
{
	public int myalbum_idx;
	public string new_myalbum_title;
};
