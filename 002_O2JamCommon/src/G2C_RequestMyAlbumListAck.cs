using System.Collections.Generic;


/// <summary>
/// ORIGINAL CS FILE : P_Lobby.cs
/// 패킷 번호 :     PID_G2C: :RequestMyAlbumListAck 
/// 위치         :     PID_G2C.cs 의 RequestMyAlbumListAck
/// </summary>

[BRIVONOR.Packet(PID_G2C.RequestMyAlbumListAck)]
public class G2C_RequestMyAlbumListAck
{
    /// <summary>
    /// All of the player's albums.
    /// </summary>
    public List<_GetMyAlbumInfo> albumList;   // 앨범의 리스트    
}
