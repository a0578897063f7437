using System.Collections.Generic;


/// <summary>
/// ORIGINAL CS FILE : P_Lobby.cs
/// 패킷 번호 :     PID_G2C: :RequestPromotionAck 
/// 위치         :     PID_G2C.cs 의 RequestPromotionAck
/// </summary>

[BRIVONOR.Packet(PID_G2C.RequestPromotionAck)]
public class G2C_RequestPromotionAck
{
    /// <summary>
    /// Promotion images to show.
    /// </summary>
    public List<L_Promotions> promotion_list;      // 프로모션이미지 리스트  
}
