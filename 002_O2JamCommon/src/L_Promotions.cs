/// <summary>
/// Promotion entry from the login server.
/// </summary>
public class L_Promotions{
	/** UI list 순번입니다. */
	public int							seq;
	/** 앨범번호 */
	public int							album_idx;
	/** 곡번호, 값이 -1일 경우는 앨범을 의미합니다. */
	public int							music_idx;
	/** 프로모션 이미지의 파일이름 */
	public string						asset_idx;
	/** 클릭시 이동되는 웹사이트 url */
	public string						url_idx;
	/** 곡 title */
	public string						song_title;
	/** artist */
	public string						artist_name;
	/** 최대 1024, 중간 512, 최소 256단위로 PNG 이미지로 쪼개서 다운받아 보여질 페이지 */
	public int							page;
}
