using BRIVONOR;

//signal
[PacketAttribute(PID_C2G.AddNewMyAlbum)]
public class C2G_AddNewMyAlbum
{
	public int pre_album_idx;			//사용될 앞슬롯의 앨범 idx
	public string new_myalbum_title;	//나의 앨범 타이틀
};
