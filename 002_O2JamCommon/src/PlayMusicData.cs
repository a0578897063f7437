using UnityEngine;

/// <summary>
/// Per-song play statistics for the result screen.
/// </summary>
public class PlayMusicData {
	public ScoreBoard m_nScoreBoard = default(ScoreBoard);

	public int			score;			//점수
	public int			total_note;		//전체 노트 수
	public int			max_combo_count;//최대 콤보
	public int			excellent_count;//excellent 수
	public int			good_count;		//good 수
	public int			miss_count;		//miss 수
	public bool			is_played;		//한 곡 이상 피해오거나 미사일 게임오버는 false
	public bool			is_gameover;	//게임오버시 true

	public _GetMusicInfobyAlbumIDX mMusicInfo;
	public long			musicTime = 0;
	public long			elapsedTime = 0;
	public int			raisedResume_Count = 0;
	/// <summary>
	/// Timing fields and resume count are not reset here.
	/// </summary>
	public void Reset()
	{
		score = 0;
		total_note = 0;
		max_combo_count = 0;
		excellent_count = 0;
		good_count = 0;
		miss_count = 0;
		is_played = false;
		is_gameover = false;
		m_nScoreBoard.Clear();
	}
}
