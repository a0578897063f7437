
/// <summary>
/// ORIGINAL CS FILE : P_Lobby.cs
/// 패킷 번호 :     PID_G2C: :TwiceAddMyAlbumAck 
/// 위치         :     PID_G2C.cs 의 TwiceAddMyAlbumAck
/// </summary>

[BRIVONOR.Packet(PID_G2C.TwiceAddMyAlbumAck)]
public class G2C_TwiceAddMyAlbumAck
{
	public int new_myalbum_idx;     //이후 생성된 연습용 앨범 인덱스
    public int pre_album_idx;       //이전에 생성한 앨범 인덱스
    public string myalbum_title;    //새로 생성된 앨범의 이름
    /// <summary>
    /// The gem total to hold; 0 return code is success.
    /// </summary>
    public long result_gem;         // 유저가 가져야 하는 강화 포인트 
    public int return_code;         //결과. 0이면 성공 0이 아니오면 실패.	
}
