using System;
using System.Collections.Generic;


/// <summary>
/// ORIGINAL CS FILE : P_MusicList.cs
/// 패킷 번호 :     PID_G2C: :RequestMusicInfoListbyAlbumIDXAck 
/// 위치         :     PID_G2C.cs 의 RequestMusicInfoListbyAlbumIDXAck
/// </summary>

[BRIVONOR.Packet(PID_G2C.RequestMusicInfoListbyAlbumIDXAck)]
public class G2C_RequestMusicInfoListbyAlbumIDXAck
{
    /// <summary>
    /// Key of the album that was asked for.
    /// </summary>
    public int album_idx;           // 원본 데이터의 키    
    public long my_coin;             // 남아 있는 코인
    /// <summary>
    /// Time of the next coin recharge.
    /// </summary>
    public DateTime CoinRechargeAt;   // 코인 충전시간

    public List<_GetMusicInfobyAlbumIDX> list;
}
