using System.Collections.Generic;


/// <summary>
/// ORIGINAL CS FILE : P_MusicList.cs
/// 패킷 번호 :     PID_G2C: :PurchaseListByKeywordAck 
/// 위치         :     PID_G2C.cs 의 PurchaseListByKeywordAck
/// </summary>

[BRIVONOR.Packet(PID_G2C.PurchaseListByKeywordAck)]
public class G2C_PurchaseListByKeywordAck
{
	/// <summary>
	/// One page of the results of a keyword search of purchases.
	/// </summary>
	public int page;						//리스트의 페이지 번호.	
	public List<L_purchase_music_list> purchase_list;   //구매한 음악 리스트 정보.
}
