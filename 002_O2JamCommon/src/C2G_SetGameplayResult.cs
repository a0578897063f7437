using BRIVONOR;

//signal
[PacketAttribute(PID_C2G.SetGameplayResult)]
public class C2G_SetGameplayResult
{
	public int user_idx;
	public int album_idx;					///<게임플레이한 곡의 album_idx
	public int music_idx;					///<게임플레이한 곡의 music_idx
	public byte key_level_type;				///<게임플레이한 곡의 레벨
	public ScoreBoard score;				///<점수판
	public short total_note;				///< 전체 곡 노트수
	public short max_combo_count;			///< 최대 콤보수
	public short excellent_count;			///< EXCELLENT수
	public short good_count;				///< GOOD수
	public short miss_count;				///< MISS수
	/// <summary>
	/// Demo plays are still reported, and this flag tells them apart.
	/// </summary>
	public bool isDemo;						///< 데모 플레이 여부 (데모는 trans에 저장하지 않아야하기 때문에 필요)
	public CHIP used_pattern;
	public CHIP used_active;
	public CHIP used_passive;
	public int used_active_time;			///< 사용한 ACTIVE 시간
	public int used_passive_time;			///< 사용한 패시브 시간
	public int used_green_time;				///< 사용한 이펙트 시간
	/// <summary>
	/// Location values sent as strings.
	/// </summary>
	public string WGS84_my_location;
	public string LBS_pre_value;
	public byte user_level; //유저의 승급 레벨
	public byte music_level; //플레이한 곡의 key_level_type
	public long elapsed_time; //게임플레이 걸린 시간
	public long music_time; //음악 시간
	public int raisedResume_Count; //먼데이 미션용 - 명예의 전당
};
