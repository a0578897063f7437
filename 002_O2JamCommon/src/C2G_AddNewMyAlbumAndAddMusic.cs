using BRIVONOR;

//signal
[PacketAttribute(PID_C2G.AddNewMyAlbumAndAddMusic)]
public class C2G_AddNewMyAlbumAndAddMusic
{
	public int pre_album_idx;			//사용될 앞슬롯의 앨범 idx
	public string new_myalbum_title;	//나의 앨범 타이틀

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
