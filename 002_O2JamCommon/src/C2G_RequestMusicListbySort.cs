using BRIVONOR;

//signal
[PacketAttribute(PID_C2G.RequestMusicListbySort)]
public class C2G_RequestMusicListbySort
{
	public byte sort_music_list_type; 	// SORT_MUSICLISTTYPE
	public byte key_level_type;			// 정렬대상이 되는 곡의 레벨타입
	public byte page;					// 리스트 시작 페이지
	public bool is_asc;					// 오름차순 vs 내림차순
	/// <summary>
	/// A C# char is a 16-bit UTF-16 unit, so an initial outside the BMP cannot be sent.
	/// </summary>
	public char initial;				// (등록일자 순 아닐 경우) 정렬해볼 단어의 초성
	public byte current_page;			// 현 페이지(인덱스 계산시 필수)
}
