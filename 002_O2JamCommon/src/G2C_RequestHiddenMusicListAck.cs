using System.Collections.Generic;


/// <summary>
/// ORIGINAL CS FILE : P_MusicList.cs
/// 패킷 번호 :     PID_G2C: :RequestHiddenMusicListAck 
/// 위치         :     PID_G2C.cs 의 RequestHiddenMusicListAck
/// </summary>

[BRIVONOR.Packet(PID_G2C.RequestHiddenMusicListAck)]
public class G2C_RequestHiddenMusicListAck
{    
    /// <summary>
    /// One page of the hidden songs.
    /// </summary>
    public List<_GetMusicInfo> musicList;   // 곡의 리스트

    public byte current_page;  //현재의 리스트 페이지    
}
