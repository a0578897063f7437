/// <summary>
/// Plain record of an item's long index and byte grade.
/// </summary>
public class serverItemInfo
{
	public long idx;
	public byte item_grade;
}
