using System.Collections.Generic;


/// <summary>
/// ORIGINAL CS FILE : P_MusicList.cs
/// 패킷 번호 :     PID_G2C: :RequestMusicListFilterAck 
/// 위치         :     PID_G2C.cs 의 RequestMusicListFilterAck
/// </summary>

[BRIVONOR.Packet(PID_G2C.RequestMusicListFilterAck)]
public class G2C_RequestMusicListFilterAck
{    
    /// <summary>
    /// One page of filtered songs; max_page bounds paging.
    /// </summary>
    public List<_GetMusicInfo> musicList;   // 곡의 리스트
    public byte current_page;   //현재의 리스트 페이지
    public int max_page;        // 최대 페이지 번호
}
