using BRIVONOR;

//데이터 리스트 정보(아이템, 캐쉬 구매리스트 포함)
//signal
[PacketAttribute(PID_C2G.RequestMusicList)]
public class C2G_RequestMusicList
{
	/// <summary>
	/// Values follow _MUSICLISTTYPE.
	/// </summary>
	public byte list_type;		//_MUSICLISTTYPE
	
	public byte key_level_type;
	public byte page;
};
