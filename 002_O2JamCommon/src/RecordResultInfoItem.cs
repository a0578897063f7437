/*
 * Fills the result screen's record panel. It shows the player's best score, a new-best marker, the
 * top record holder, and country and class icons for that holder and for the player. UpdateResult
 * must run first: it stores the play data and score that the two ack handlers read. MusicRanking
 * and GamePlayResult apply the same display rules to two different server replies. When the
 * player's best reaches a nonzero top score, the player is shown as record holder and the song
 * info's best-ranker fields are overwritten.
 */
using UnityEngine;

public class RecordResultInfoItem : ResultInfoItemBase
{
	public	PackedSprite		m_imgBestScroeNewText;
	public	FT_Text		 m_txtBestScroeValue;
	public	FT_Text		 m_txtRecordNickname;
	public	FT_Text		 m_txtRecordValue;
	public	FT_Text		 m_playerName;

	public	SimpleSprite		m_icnRankerContry;
	public	SimpleSprite		m_UserCountryIcon;
	public	SimpleSprite		m_icnRankerClass;
	public	SimpleSprite		m_UserClassIcon;

	/// <summary>
	/// Set by UpdateResult; the ack handlers write the best-ranker fields through it.
	/// </summary>
	PlayMusicData				  mPlayMusicData;
	int							  score;

	protected override void DoOnEnable()
	{
		m_imgBestScroeNewText.Hide( true );
	}

	/// <summary>
	/// Loads a Texture2D from Resources at the given path and returns false if none is found.
	/// Otherwise it sets the texture on the icon's material and sets the icon up with its current
	/// size and the texture's pixel size.
	/// </summary>
	private bool LoadCountryIcon( string _strPath, SimpleSprite _Icon )
	{
		Texture2D _Tex = Resources.Load( _strPath ) as Texture2D;
		
		if( null == _Tex ) { return false; }

		_Icon.renderer.material.mainTexture	= _Tex;		
		_Icon.Setup( _Icon.width, _Icon.height, Vector2.zero, new Vector2( _Tex.width, _Tex.height ) );
		
		return true;
	}

	protected override void UpdateResult( PlayMusicData playMusicData )
	{
		mPlayMusicData = playMusicData;
		score = playMusicData.score;
		
		if( false == GlobalData.Instance.g_NowPlayData.is_album_play ) { return; }
	}

	protected override void MusicRanking( G2C_RequestMusicRankingMyRankingAck packet )
	{
		// The marker shows when the stored best is nonzero and at most this play's score. For
		// example, a best of 5000 with a score of 5000 shows it.
		if ( packet.best_score <= score && packet.best_score != 0 )
			m_imgBestScroeNewText.Hide( false );
		else
			m_imgBestScroeNewText.Hide( true );

		m_playerName.SetText( BRIVONOR.Singleton<NetworkData>.Instance.UserNickname );
		
		m_txtBestScroeValue.SetText( packet.best_score.ToString() );
		
		int modScore = packet.best_score;
		int topRankScore = packet.top_ranker_best_score;
		string topCountry = packet.top_ranker_country;
		int topLevel = packet.top_ranker_level;
		int modLevel = BRIVONOR.Singleton<NetworkData>.Instance.UserLevel;

		// For example, a top score of 9000 and a best of 9500 shows the player as record holder. A
		// top score of 0 always takes the else branch, which shows the top ranker's values.
		if ( modScore >= topRankScore && topRankScore != 0 )
		{			
			m_txtRecordValue.SetText( modScore.ToString() );
			m_txtRecordNickname.SetText( BRIVONOR.Singleton<NetworkData>.Instance.UserNickname );

			// topCountry is replaced with the player's own country, so the ranker country icon
			// below shows the player.
			topCountry = BRIVONOR.Singleton<NetworkData>.Instance.ownCountry;
			m_icnRankerClass.Hide( false );
			GUI_Base.LevelLoad( modLevel, m_icnRankerClass );
			
			mPlayMusicData.mMusicInfo.best_ranker_score = modScore;
			mPlayMusicData.mMusicInfo.best_ranker_nickname = BRIVONOR.Singleton<NetworkData>.Instance.UserNickname;
		}
		else
		{
			m_txtRecordValue.SetText( topRankScore.ToString() );
			m_txtRecordNickname.SetText( packet.top_ranker_nickname );

 			m_icnRankerClass.Hide( false );
			GUI_Base.LevelLoad( topLevel, m_icnRankerClass );
		}

		m_icnRankerContry.Hide( false );
		GUI_Base.CountryLoad( topCountry, m_icnRankerContry );

		m_UserCountryIcon.Hide( false );
		GUI_Base.CountryLoad( BRIVONOR.Singleton<NetworkData>.Instance.ownCountry, m_UserCountryIcon );
		m_UserClassIcon.Hide( false );
		GUI_Base.LevelLoad( modLevel, m_UserClassIcon );
	}

	protected override void GamePlayResult( G2C_SetGameplayResultAck packet )
	{
		// Unlike MusicRanking, there is no nonzero check here, so a best of 0 with a score of 0
		// still shows the marker.
		if ( packet.best_score <= score )
			m_imgBestScroeNewText.Hide( false );
		else
			m_imgBestScroeNewText.Hide( true );

		// The level is updated before modLevel is read, so both class icons use the level from
		// this packet.
		BRIVONOR.Singleton<NetworkData>.Instance.UserLevel = packet.now_level;
		m_playerName.SetText( BRIVONOR.Singleton<NetworkData>.Instance.UserNickname );
		m_txtBestScroeValue.SetText( packet.best_score.ToString() );

		int modScore = packet.best_score;
		int topRankScore = packet.top_ranker_best_score;
		string topCountry = packet.top_ranker_country;
		int topLevel = packet.top_ranker_level;
		int modLevel = BRIVONOR.Singleton<NetworkData>.Instance.UserLevel;

		if ( modScore >= topRankScore && topRankScore != 0 )
		{			
			m_txtRecordValue.SetText( modScore.ToString() );
			m_txtRecordNickname.SetText( BRIVONOR.Singleton<NetworkData>.Instance.UserNickname );

			topCountry = BRIVONOR.Singleton<NetworkData>.Instance.ownCountry;
			m_icnRankerClass.Hide( false );
			GUI_Base.LevelLoad( modLevel, m_icnRankerClass );
			
			mPlayMusicData.mMusicInfo.best_ranker_score = modScore;
			mPlayMusicData.mMusicInfo.best_ranker_nickname = BRIVONOR.Singleton<NetworkData>.Instance.UserNickname;
		}
		else
		{
			m_txtRecordValue.SetText( topRankScore.ToString() );
			m_txtRecordNickname.SetText( packet.top_ranker_nickname );

 			m_icnRankerClass.Hide( false );
			GUI_Base.LevelLoad( topLevel, m_icnRankerClass );
		}

		m_icnRankerContry.Hide( false );
		GUI_Base.CountryLoad( topCountry, m_icnRankerContry );

		m_UserCountryIcon.Hide( false );
		GUI_Base.CountryLoad( BRIVONOR.Singleton<NetworkData>.Instance.ownCountry, m_UserCountryIcon );
		m_UserClassIcon.Hide( false );
		GUI_Base.LevelLoad( modLevel, m_UserClassIcon );

		BRIVONOR.Singleton<NetworkData>.Instance.UserLevel = packet.now_level;
	}

	private void AnimationEnd()
	{
	}

	/// <summary>
	/// Empties every text and hides the marker and all four icons.
	/// </summary>
	public override void	Clear()
	{
		base.Clear();
		
		m_imgBestScroeNewText.Hide( true );
		m_txtBestScroeValue.SetText( string.Empty );
		m_txtRecordNickname.SetText( string.Empty );
		m_txtRecordValue.SetText( string.Empty );
		m_playerName.SetText( string.Empty );

		m_icnRankerContry.Hide( true );
		m_UserCountryIcon.Hide( true );
		m_icnRankerClass.Hide( true );
		m_UserClassIcon.Hide( true );
	}
}
