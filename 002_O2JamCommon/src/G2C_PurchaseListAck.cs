using System.Collections.Generic;


/// <summary>
/// ORIGINAL CS FILE : P_MusicList.cs
/// 패킷 번호 :     PID_G2C: :PurchaseListAck 
/// 위치         :     PID_G2C.cs 의 PurchaseListAck
/// </summary>

[BRIVONOR.Packet(PID_G2C.PurchaseListAck)]
public class G2C_PurchaseListAck
{
	/// <summary>
	/// One page of the purchase list.
	/// </summary>
	public int page;					//리스트의 페이지 번호.	
	public List<L_purchase_music_list> purchase_list;	// 구매한 음악 리스트 정보.
}
