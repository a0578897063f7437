
/// <summary>
/// ORIGINAL CS FILE : P_MusicList.cs
/// 패킷 번호 :     PID_G2C: :RequestRandomPlayAck 
/// 위치         :     PID_G2C.cs 의 RequestRandomPlayAck
/// </summary>

[BRIVONOR.Packet(PID_G2C.RequestRandomPlayAck)]
public class G2C_RequestRandomPlayAck
{	
    /// <summary>
    /// Chosen song; the strings are used to find its assets.
    /// </summary>
    public int album_idx;
	public int music_idx;

    public string album_asset_idx;                                                
    public string music_asset_idx;                                                
    public string title;    //음악 명 (랜덤재생 성공 시 곡제목 어필)
    public string music_artist_name;    //가수 명 (랜덤재생 성공 시 곡제목 어필)

    /// <summary>
    /// Cash price, so the client can offer a purchase.
    /// </summary>
    public int purchase_cash_cost;    //구매 캐시금액 (해당곡캐시로 구매가능 상태 어필)
    public string music_key;
}
