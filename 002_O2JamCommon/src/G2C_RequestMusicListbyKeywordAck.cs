using System.Collections.Generic;


/// <summary>
/// ORIGINAL CS FILE : P_MusicList.cs
/// 패킷 번호 :     PID_G2C: :RequestMusicListbyKeywordAck 
/// 위치         :     PID_G2C.cs 의 RequestMusicListbyKeywordAck
/// </summary>

[BRIVONOR.Packet(PID_G2C.RequestMusicListbyKeywordAck)]
public class G2C_RequestMusicListbyKeywordAck
{
    /// <summary>
    /// One page of keyword search results.
    /// </summary>
    public List<_GetMusicInfo> musicList;   // 곡의 리스트

    public byte current_page;        //현재의 리스트 페이지
}
