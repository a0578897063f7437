/// <summary>
/// Sort music list data.
/// </summary>
public enum SORT_MUSIC_LIST_TYPE
{
	DIFFICULT = 0,
	ARTIST = 1,
	TITLE = 2,
	INVENTORY = 3,
}
