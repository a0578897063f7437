using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The songs chosen for play (GlobalData.g_NowPlayData): the list the play was started from with
/// one PlayMusicData per song, the current song, the order in which songs were played (album play
/// walks the list), and the loaded song's chart, sounds and background until they are handed to
/// the game (PlayClear). DownloadData.LoadAssetBundle makes one holding only the loaded song, which
/// PlayClone copies in.
/// </summary>
public class NowPlayData
{
	public bool		is_album_play = false;			// the album's songs are played one after another
	public bool		is_album_play_stop = false;		// the album play was left: go to its result
	public bool		is_play_random = false;			// a song the server picked at random
	public bool		is_album_play_random = false;	// the album's songs in random order
	public int		album_idx = 0;
	public string	album_title = string.Empty;
	public int		mission_step = -1;
	public int		mission_forward = 0;
	public GlobalEnum.MusicResult m_MusicResult = GlobalEnum.MusicResult.None;

	private List<PlayMusicData>	mPlayMusicDataList = new List<PlayMusicData>();
	private List<int>			mPlayedMusicIndexList = new List<int>();
	private int					mCurrentIndex = -1;

	// loaded song
	private string							mNoteData = null;
	private Dictionary<string, AudioClip>	mAudioClipData = null;
	private Texture2D						mBackground = null;

	public NowPlayData()
	{
	}

	/// <summary>
	/// A loaded song: its JamXML chart text and its sounds by the chart's file names.
	/// </summary>
	public NowPlayData( string noteData, Dictionary<string, AudioClip> audioClipData )
	{
		mNoteData = noteData;
		mAudioClipData = audioClipData;
	}

	/// <summary>
	/// Keeps the list the play starts from, one PlayMusicData per song, and makes playIndex the
	/// current song. The played order is kept (AddPlayMusic may come first).
	/// </summary>
	public void SavePlayData( List<_GetMusicInfobyAlbumIDX> musicList, int playIndex, int albumIndex )
	{
		mPlayMusicDataList.Clear();
		for( int i = 0; i < musicList.Count; ++i )
		{
			PlayMusicData data = new PlayMusicData();
			data.mMusicInfo = musicList[i];
			mPlayMusicDataList.Add( data );
		}

		mCurrentIndex = playIndex;
		album_idx = albumIndex;
	}

	/// <summary>
	/// Records a song index as played, once.
	/// </summary>
	public void AddPlayMusic( int index )
	{
		if( !mPlayedMusicIndexList.Contains( index ) )
		{
			mPlayedMusicIndexList.Add( index );
		}
	}

	public PlayMusicData GetCurrentMusicData()
	{
		return GetCurrentMusicData( false );
	}

	/// <summary>
	/// The current song's data, or null when there is none. With bAddPlayed the current song is
	/// recorded as played (a reload of the same song).
	/// </summary>
	public PlayMusicData GetCurrentMusicData( bool bAddPlayed )
	{
		if( mCurrentIndex < 0 || mCurrentIndex >= mPlayMusicDataList.Count )
		{
			return null;
		}

		if( bAddPlayed )
		{
			AddPlayMusic( mCurrentIndex );
		}

		return mPlayMusicDataList[mCurrentIndex];
	}

	/// <summary>
	/// True while a song of the list has not been played.
	/// </summary>
	public bool HasNextMusic()
	{
		return mPlayedMusicIndexList.Count < mPlayMusicDataList.Count;
	}

	/// <summary>
	/// Moves to the next song not yet played, in list order or, in album random play, at random,
	/// records it as played and returns it; null when all were played.
	/// </summary>
	public PlayMusicData GetNextMusic()
	{
		List<int> remain = new List<int>();
		for( int i = 0; i < mPlayMusicDataList.Count; ++i )
		{
			if( !mPlayedMusicIndexList.Contains( i ) )
			{
				remain.Add( i );
			}
		}

		if( remain.Count == 0 )
		{
			return null;
		}

		int next = remain[0];
		if( is_album_play_random )
		{
			next = remain[ BRIVONOR.Random.Instance.NextRange( 0, remain.Count - 1 ) ];
		}

		mCurrentIndex = next;
		AddPlayMusic( next );

		return mPlayMusicDataList[mCurrentIndex];
	}

	/// <summary>
	/// The index of the song played last, or the current index before any was recorded.
	/// </summary>
	public int LastPlayIndex()
	{
		if( mPlayedMusicIndexList.Count > 0 )
		{
			return mPlayedMusicIndexList[mPlayedMusicIndexList.Count - 1];
		}

		return mCurrentIndex;
	}

	public List<PlayMusicData> GetPlayMusicData()
	{
		return mPlayMusicDataList;
	}

	/// <summary>
	/// Indices into GetPlayMusicData() in the order the songs were played.
	/// </summary>
	public List<int> GetPlayedMusicIndexWithOrder()
	{
		return mPlayedMusicIndexList;
	}

	public void ClearPlayedMusicIndex()
	{
		mPlayedMusicIndexList.Clear();
	}

	/// <summary>
	/// Stores the finished play in the current song's data. Besides the counts and the score board
	/// it takes the play's stopwatch time, the length of the song's sounds (NoteManager) and the
	/// resumes counted during the play, all sent with the result; the resume count starts again
	/// for the next play.
	/// </summary>
	public void SetPlayResultCurrent( int total, int score, int maxCombo, int excellent, int good, int miss, bool gameOver, ScoreBoard scoreBoard )
	{
		m_MusicResult = gameOver ? GlobalEnum.MusicResult.GameOver : GlobalEnum.MusicResult.Clear;

		PlayMusicData data = GetCurrentMusicData( false );
		if( data == null )
		{
			return;
		}

		data.total_note = total;
		data.score = score;
		data.max_combo_count = maxCombo;
		data.excellent_count = excellent;
		data.good_count = good;
		data.miss_count = miss;
		data.is_gameover = gameOver;
		data.is_played = !gameOver;
		data.m_nScoreBoard = scoreBoard;

		data.elapsedTime = (long)TimeData.Instance.GetElapsedTimeSpan().TotalMilliseconds;
		data.musicTime = (long)O2Singleton<NoteManager>.Ptr.GetAllMusicPlayTimeSpan().TotalMilliseconds;
		data.raisedResume_Count = GlobalData.Instance.raisedResume_Count;
		GlobalData.Instance.raisedResume_Count = 0;
	}

	/// <summary>
	/// Clears every song's result for playing the list again (the album stop is lifted).
	/// </summary>
	public void PlayDataReset()
	{
		for( int i = 0; i < mPlayMusicDataList.Count; ++i )
		{
			mPlayMusicDataList[i].Reset();
		}

		is_album_play_stop = false;
		m_MusicResult = GlobalEnum.MusicResult.None;
	}

	#region Loaded song
	public string GetNoteData()
	{
		return mNoteData;
	}

	public Dictionary<string, AudioClip> GetAudioClipData()
	{
		return mAudioClipData;
	}

	public Texture2D GetBackground()
	{
		return mBackground;
	}

	public void SetBackground( Texture2D background )
	{
		mBackground = background;
	}

	/// <summary>
	/// Takes over another's loaded song (chart, sounds, background).
	/// </summary>
	public void PlayClone( NowPlayData playData )
	{
		mNoteData = playData.mNoteData;
		mAudioClipData = playData.mAudioClipData;
		mBackground = playData.mBackground;
	}

	/// <summary>
	/// Lets go of the loaded song; whoever it was handed to keeps it.
	/// </summary>
	public void PlayClear()
	{
		mNoteData = null;
		mAudioClipData = null;
		mBackground = null;
	}
	#endregion

	/// <summary>
	/// Forgets the list, the played order, the album and mission state and the loaded song.
	/// </summary>
	public void Clear()
	{
		PlayClear();

		mPlayMusicDataList.Clear();
		mPlayedMusicIndexList.Clear();
		mCurrentIndex = -1;

		is_album_play = false;
		is_album_play_stop = false;
		is_play_random = false;
		is_album_play_random = false;
		album_idx = 0;
		album_title = string.Empty;
		mission_step = -1;
		mission_forward = 0;
		m_MusicResult = GlobalEnum.MusicResult.None;
	}
}
