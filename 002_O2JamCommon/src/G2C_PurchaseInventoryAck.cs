using System.Collections.Generic;


/// <summary>
/// ORIGINAL CS FILE : P_MusicList.cs
/// 패킷 번호 :     PID_G2C: :PurchaseInventoryAck 
/// 위치         :     PID_G2C.cs 의 PurchaseInventoryAck
/// </summary>

[BRIVONOR.Packet(PID_G2C.PurchaseInventoryAck)]
public class G2C_PurchaseInventoryAck
{
    /// <summary>
    /// Page number of this slice of the purchased list.
    /// </summary>
    public int page;            //리스트의 페이지 번호.    
    public List<L_MusicList_Purchase_Inventory> list; // 구매한 음악 리스트 정보.    
}
