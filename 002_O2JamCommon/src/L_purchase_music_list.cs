/// <summary>
/// Purchasable song or album entry; a music_idx of -1 marks an album.
/// </summary>
public class L_purchase_music_list{
	/** 앨범번호 */
	public int							album_idx;
	/** 곡번호, 값이 -1일 경우는 앨범을 의미합니다. */
	public int							music_idx;
	/** 앨범 여부, true일 경우는 album_idx 객체가 앨범을 의미합니다. */
	public bool							is_album;
	/** 앨범명, music idx -1일 경우는 album명을 근거로 표시합니다. */
	public string						title;
	/** NONE = 0 , CASH=1, GEM=2, COOKIE=3 */
	public byte							purchase_type;
	/** 구매하기위해 필요한 젬의 수량, gem일 경우만. */
	public int							purchase_gem_cost;
	/** 구입하기 위해 필요한 캐시의 수량, cash 또는 apple일 경우만 */
	public int							purchase_origin_cost;
	/** 앨범 jacket_fullbody 이미지의 파일명 */
	public string						album_asset_idx;
	/** new */
	public bool							is_new;
	/** hot */
	public bool							is_hot;
}
