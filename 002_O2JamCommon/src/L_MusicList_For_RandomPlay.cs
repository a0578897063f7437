/// <summary>
/// A song offered for random play.
/// </summary>
public class L_MusicList_For_RandomPlay{
	/** 앨범번호 */
	public int							album_idx;
	/** 곡번호 */
	public int							music_idx;
	/** 앨범 jacket_fullbody 이미지의 파일명 */
	public string						album_asset_idx;
	/** 곡의 jacket_fullbody 이미지의 파일명 */
	public string						music_asset_idx;
	/** music title */
	public string						title;
	/** Music artist */
	public string						music_artist_name;
	/** Cash가격 */
	public int							purchase_cash_cost;
	/** music_key */
	public string						music_key;
}
