/// <summary>
/// Plain data holder for one reward: its value, localized descriptions and destination links,
/// mission type, used flag, up to four item counts with images, a reward image and a run-time
/// value.
/// </summary>
public class Reward
{
	public int reward_value;
	public string reward_description;
	public string reward_description_kr;
	public string reward_dest_url;
	public string reward_dest_url_kr;
	public eMissionType reward_Type;
	public bool is_Used;
	public byte need_count_item1;
	public string item1_image;
	public byte need_count_item2;
	public string item2_image;
	public byte need_count_item3;
	public string item3_image;
	public byte need_count_item4;
	public string item4_image;
	public string reward_image;
	public int event_Runtime;

}
