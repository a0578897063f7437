
/// <summary>
/// ORIGINAL CS FILE : P_MusicPurchase.cs
/// 패킷 번호 :     PID_G2C: :PurchaseMusicAck 
/// 위치         :     PID_G2C.cs 의 PurchaseMusicAck
/// </summary>

[BRIVONOR.Packet(PID_G2C.PurchaseMusicAck)]
public class G2C_PurchaseMusicAck
{
    /// <summary>
    /// Balances after buying; 0 return code is success.
    /// </summary>
    public long now_coin;         // 소비 후 남은 코인
    public long now_gem;          // 소비 후 남은 젬
    public int return_code;       // 결과. 0이면 성공 0이 아니오면 실패.			
}
