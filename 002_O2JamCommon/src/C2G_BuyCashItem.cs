using BRIVONOR;

//애플에서 발생한 영수증을 보내줌
[PacketAttribute(PID_C2G.BuyCashItem)]
public class C2G_BuyCashItem
{
	public string receipt_data;
	//Cash 아이템에 해당되는 기능 아이템 또는 보석/코인을 반환받기 위해(PACKAGE일 경우는 무시)
	public string product_id;	//product key
	public bool post_process;
};
