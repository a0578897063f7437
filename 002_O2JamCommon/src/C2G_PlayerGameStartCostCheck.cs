using BRIVONOR;

//signal
[PacketAttribute(PID_C2G.PlayerGameStartCostCheck)]
public class C2G_PlayerGameStartCostCheck
{
	public int album_idx;
	public int music_idx;
	public byte key_level_type;	//각 앨범의 레벨 3단계

	public CHIP random;	//각 버튼의 문양
	public CHIP item1;	//선택 아이템 주문서
	public CHIP item2;	//선택 아이템  PEACH

	public bool isDemo;		//데모 여부
	public bool isLandscape;
	public CHIP free_chip_item;		//FreeChip 아이템
};
