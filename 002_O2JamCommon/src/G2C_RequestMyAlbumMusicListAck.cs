using System.Collections.Generic;


/// <summary>
/// ORIGINAL CS FILE : P_Lobby.cs
/// 패킷 번호 :     PID_G2C: :RequestMyAlbumMusicListAck 
/// 위치         :     PID_G2C.cs 의 RequestMyAlbumMusicListAck
/// </summary>

[BRIVONOR.Packet(PID_G2C.RequestMyAlbumMusicListAck)]
public class G2C_RequestMyAlbumMusicListAck
{
    /// <summary>
    /// Key of the album whose songs are listed.
    /// </summary>
    public int myalbum_idx;       // 원본 데이터의 키    
    public List<_GetMusicInfobyMyAlbumIDX> musicList;   // 곡의 리스트    
}
