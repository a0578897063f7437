/// <summary>
/// Reward granted on reaching now_level; it carries up to two typed rewards.
/// </summary>
public class LevelUpReward{
	/** 달성 레벨 */
	public byte							now_level;
	/** 리워드 이름 */
	public string						name;
	/** 첫번째 리워드 종류 */
	public eLevelRewardType				reward1_Type;
	/** 첫번째 리워드 값 */
	public string						reward1_value;
	/** 첫번째 리워드 이미지 */
	public string						reward1_image;
	/** 두번째 리워드 종류 */
	public eLevelRewardType				reward2_Type;
	/** 두번째 리워드 값 */
	public string						reward2_value;
	/** 두번째 리워드 이미지 */
	public string						reward2_image;
}
