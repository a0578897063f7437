using BRIVONOR;

/// <summary>
/// The player's state for one recipe item.
/// </summary>
public class L_user_item{
	/** 아이템 고유 시퀀스 */
	public long						recipy_item_idx;
	/** 아이템 상태 0은 수집불가상태, 1은 수집가능, 2는수집완료 */
	public byte						item_state;
	/** 아이템 이미지 */
	public string					item_image;
}
