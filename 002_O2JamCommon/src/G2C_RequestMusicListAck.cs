using System.Collections.Generic;


/// <summary>
/// ORIGINAL CS FILE : P_MusicList.cs
/// 패킷 번호 :     PID_G2C: :RequestMusicListAck 
/// 위치         :     PID_G2C.cs 의 RequestMusicListAck
/// </summary>

[BRIVONOR.Packet(PID_G2C.RequestMusicListAck)]
public class G2C_RequestMusicListAck
{
    // 곡의 리스트
    public List<_GetMusicInfo> musicList;

    
    //현재의 리스트 페이지
    public byte current_page;   

    // 최대 페이지 번호
    public int max_page;
}
