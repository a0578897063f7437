/// <summary>
/// Holds one method entry: its index and name, four slot item images each with an ownership flag,
/// and a reward item image with its own flag.
/// </summary>
public class L_MyMethodInfo{
	public long							method_idx;
	public string						method_name;
	public string						slot1_item_image;
	public bool							is_have_item1;
	public string						slot2_item_image;
	public bool							is_have_item2;
	public string						slot3_item_image;
	public bool							is_have_item3;
	public string						slot4_item_image;
	public bool							is_have_item4;
	public string						reward_item_image;
	public bool							is_reward_item;
}
