using BRIVONOR;

//signal
[PacketAttribute(PID_C2G.TwiceAddMyAlbum)]
public class C2G_TwiceAddMyAlbum
{
	public int pre_album_idx;					//사용될 앞슬롯의 앨범 idx
	public string firstAlbum_title;			//앞선 앨범 타이틀
	public string myalbum_title;	//나의 앨범 타이틀
};
