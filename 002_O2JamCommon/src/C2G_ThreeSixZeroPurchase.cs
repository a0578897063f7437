using BRIVONOR;

//item
[PacketAttribute(PID_C2G.ThreeSixZeroPurchase)]
public class C2G_ThreeSixZeroPurchase
{
	/// <summary>
	/// Sends the app key and private key to the game server together with the order.
	/// </summary>
	public string qhopensdk_appkey;		//qhopensdk appkey
	public string qhopensdk_privatekey;		//qhopensdk private key
	public string orderID;	//주문번호
	public string productName;		//상품명
	public string body;
	public string price;		//구매 가격
};
