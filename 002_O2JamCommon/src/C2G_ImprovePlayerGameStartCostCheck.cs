using BRIVONOR;

//request
[PacketAttribute(PID_C2G.ImprovePlayerGameStartCostCheck)]
public class C2G_ImprovePlayerGameStartCostCheck
{
	public int album_idx;
	public int music_idx;
	public byte key_level_type;	//각 앨범의 레벨 3단계

	public string random;	//각 버튼의 문양
	public string item1;	//선택 아이템 주문서
	public string item2;	//선택 아이템  PEACH
	
	public bool isDemo;		//데모 여부
	public bool isLandscape;
	public string free_chip_item;		//FreeChip 아이템
};
