
/// <summary>
/// ORIGINAL CS FILE : P_Lobby.cs
/// 패킷 번호 :     PID_G2C: :AddNewMyAlbumAndAddMusicAck 
/// 위치         :     PID_G2C.cs 의 AddNewMyAlbumAndAddMusicAck
/// </summary>

[BRIVONOR.Packet(PID_G2C.AddNewMyAlbumAndAddMusicAck)]
public class G2C_AddNewMyAlbumAndAddMusicAck
{
    /// <summary>
    /// Album indexes returned after the server creates an album and adds music.
    /// </summary>
    public int new_myalbum_idx;     //새로 생성된 앨범 인덱스
    public int pre_album_idx;       //이전에 레슨용으로 생성한 앨범 인덱스

    public string new_myalbum_title;//새로 생성된 앨범 이름

    public long result_gem;         // 유저가 가져야 하는 강화 포인트 

    /// <summary>
    /// 0 is success; any other value is a failure.
    /// </summary>
    public int return_code;         //결과. 0이면 성공 0이 아니오면 실패.	
}
