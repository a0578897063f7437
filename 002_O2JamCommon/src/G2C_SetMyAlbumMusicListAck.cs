
/// <summary>
/// ORIGINAL CS FILE : P_Lobby.cs
/// 패킷 번호 :     PID_G2C: :SetMyAlbumMusicListAck 
/// 위치         :     PID_G2C.cs 의 SetMyAlbumMusicListAck
/// </summary>

[BRIVONOR.Packet(PID_G2C.SetMyAlbumMusicListAck)]
public class G2C_SetMyAlbumMusicListAck
{    
    /// <summary>
    /// 0 is success; any other value is a failure.
    /// </summary>
    public int return_code;      // 결과. 0이면 성공 0이 아니오면 실패.
}
