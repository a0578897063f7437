
/// <summary>
/// ORIGINAL CS FILE : P_Lobby.cs
/// 패킷 번호 :     PID_G2C: :AddNewMyAlbumAck 
/// 위치         :     PID_G2C.cs 의 AddNewMyAlbumAck
/// </summary>

[BRIVONOR.Packet(PID_G2C.AddNewMyAlbumAck)]
public class G2C_AddNewMyAlbumAck
{
	/// <summary>
	/// return_code 0 means success; any other value is a failure.
	/// </summary>
	public int pre_album_idx;       //이전 앨범의 index
	public int new_myalbum_idx;     //새로추가된 앨범의 index
	public string new_myalbum_title;
    /// <summary>
    /// The gem total the player should now hold, not a change.
    /// </summary>
    public long result_gem;         // 유저가 가져야 하는 강화 포인트 
    public int return_code;         //결과. 0이면 성공 0이 아니오면 실패.
}
