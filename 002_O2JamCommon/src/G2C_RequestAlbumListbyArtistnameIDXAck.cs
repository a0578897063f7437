using System.Collections.Generic;


/// <summary>
/// ORIGINAL CS FILE : P_MusicList.cs
/// 패킷 번호 :     PID_G2C: :RequestAlbumListbyArtistnameIDXAck 
/// 위치         :     PID_G2C.cs 의 RequestAlbumListbyArtistnameIDXAck
/// </summary>

[BRIVONOR.Packet(PID_G2C.RequestAlbumListbyArtistnameIDXAck)]
public class G2C_RequestAlbumListbyArtistnameIDXAck
{
    /// <summary>
    /// Key of the artist that was asked for.
    /// </summary>
    public int artist_name_idx;       // 원본 데이터의 키. 
    public List<_GetMusicInfo> musicList;   // 곡의 리스트

    public byte current_page;        //현재의 리스트 페이지   
}
