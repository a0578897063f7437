/// <summary>
/// A purchased song and how many of it the player holds.
/// </summary>
public class L_MusicList_Purchase_Inventory{
	/** 앨범번호 */
	public int							album_idx;
	/** 곡번호 */
	public int							music_idx;
	/** Music artist */
	public string						artist_name;
	/** 앨범 jacket_fullbody 이미지의 파일명 */
	public string						album_asset_idx;
	/** music title */
	public string						title;
	/** 보유개수 */
	public short						valid_count;
}
