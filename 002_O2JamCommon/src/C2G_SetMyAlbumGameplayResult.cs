/*
 * Sends a batch of per-song results from an album play, along with the user index and key level
 * type.
 */
using System.Collections.Generic;
using BRIVONOR;

//signal
[PacketAttribute(PID_C2G.SetMyAlbumGameplayResult)]
public class C2G_SetMyAlbumGameplayResult
{
	public int user_idx;
	public byte key_level_type;
	public List<C2G_AlbumPlayResult>resultList;
};
