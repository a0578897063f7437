using BRIVONOR;

/// <summary>
/// Recipe item definition; item_type selects how item_key and the cost fields are read.
/// </summary>
public class L_recipy_item_info{
	/** 아이템 고유 시퀀스 */
	public long						item_idx;
	/** 아이템 종류 1 일때는 칩, 2일때는 재료, 3일때는 결과(복합)아이템 ,4번은 레시피인데 클라이언트에서는 없습니다.*/
	public byte						item_type;
	/** type :1 1칩, 2:2칩, 3:4칩, 4:12칩 | type :2 1:item1, 2:item2, 3:item3, 4:item4 | type :3 1:item1+item2, 2:item2+3, 3:item3+item4, 4:item1+item2+item3+item4 | type 4 레시피 아이템 아이디 */
	public byte						item_key;
	/** 초기 지급시 보유개수-클라이언트에서는 type 4일때만 사용 */
	public long						item_value;
	/** 구매 시 구매할 수 있는 형태 설정 1:포인트구매, 2:젬구매, 3:포인트 & 젬 구매 */
	public byte						item_purchase_type;
	/** type 1:포인트, 2:젬 */
	public int						item_purchase_cost;
	/** 아이템 이미지 */
	public string					item_image;
	/** 아이템 이름 */
	public string					itemname;
	/** 아이템 설명 */
	public string					item_description;
}
