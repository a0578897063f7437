using BRIVONOR;

/// <summary>
/// One song's result in a personal album play; it has no packet attribute and is sent inside
/// C2G_SetMyAlbumGameplayResult.
/// </summary>
public class C2G_AlbumPlayResult
{
	public int album_idx;					
	public int music_idx;					
	public ScoreBoard score;			
	public short total_note;				///< 전체 곡 노트수
	public short max_combo_count;			
	public short excellent_count;
	public short good_count;
	public short miss_count;
	/// <summary>
	/// Demo plays are sent too, and this flag marks them.
	/// </summary>
	public bool isDemo;						///< 데모 플레이 여부 (데모는 trans에 저장하지 않아야하기 때문에 필요)
	public CHIP used_pattern;
	public CHIP used_active;
	public CHIP used_passive;
	public int used_active_time;			
	public int used_passive_time;			
	public int used_green_time;				
	public byte user_level;					//유저의 승급 레벨
	public byte music_level;				//플레이한 곡의 key_level_type
	public long elapsed_time;				//게임플레이 걸린 시간
	public long music_time;					//음악 시간
	public int raisedResume_Count;			//먼데이 미션용 - 명예의 전당
};
