
/// <summary>
/// ORIGINAL CS FILE : P_MusicList.cs
/// 패킷 번호 :     PID_G2C: :RequestReviewWriteAck 
/// 위치         :     PID_G2C.cs 의 RequestReviewWriteAck
/// </summary>

[BRIVONOR.Packet(PID_G2C.RequestReviewWriteAck)]
public class G2C_RequestReviewWriteAck
{
    /// <summary>
    /// When false, no points were given.
    /// </summary>
    public bool is_give;    // true 면 지급됨.    
    public long point;      // 총 지급된 포인트
}
