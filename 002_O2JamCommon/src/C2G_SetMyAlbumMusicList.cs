using BRIVONOR;

//signal
[PacketAttribute(PID_C2G.SetMyAlbumMusicList)]
public class C2G_SetMyAlbumMusicList
{
	/// <summary>
	/// Replaces the personal album's ten slots in one request.
	/// </summary>
	public int myalbum_idx;				//내 앨범 인덱스
	public int slot1_music_idx;		//연주곡 슬롯 1번
	public int slot2_music_idx;		//연주곡 슬롯 2번
	public int slot3_music_idx;		//연주곡 슬롯 3번
	public int slot4_music_idx;		//연주곡 슬롯 4번
	public int slot5_music_idx;		//연주곡 슬롯 5번
	public int slot6_music_idx;		//연주곡 슬롯 6번
	public int slot7_music_idx;		//연주곡 슬롯 7번
	public int slot8_music_idx;		//연주곡 슬롯 8번
	public int slot9_music_idx;		//연주곡 슬롯 9번
	public int slot10_music_idx;		//연주곡 슬롯 10번
};
