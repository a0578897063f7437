using System.Collections.Generic;


/// <summary>
/// ORIGINAL CS FILE : P_MusicList.cs
/// 패킷 번호 :     PID_G2C: :RequestMusicListbySortAck 
/// 위치         :     PID_G2C.cs 의 RequestMusicListbySortAck
/// </summary>

[BRIVONOR.Packet(PID_G2C.RequestMusicListbySortAck)]
public class G2C_RequestMusicListbySortAck
{
    /// <summary>
    /// max_page bounds paging through the sorted list.
    /// </summary>
    public List<_GetMusicInfo> musicList;   // 곡의 리스트
    
    public byte current_page;   //현재의 리스트 페이지
    public int max_page;        // 최대 페이지 번호
}
