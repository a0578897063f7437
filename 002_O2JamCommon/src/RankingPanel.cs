/*
 * Shows the first-place ranker of the selected song: score, nickname, grade icon and country icon.
 * On enable it shows "Loading ..." and hides the icons until UpdateInfo fills them from the song
 * info. The more button, wired once in DoAwake, raises OnDetailInfo(true) for any listener.
 */
using UnityEngine;



public class	RankingPanel	: UnityBehaviour
{
	#region Field

	public	FT_Text		 		m_1stScore;			//< 1위 점수.
	public	SimpleSprite		m_countryIcon;		//< 1위 국가아이콘.
	public	SimpleSprite		m_classIcon;		//< 1위 등급아이콘.
	public	FT_Text				m_nickName;			//< 1위 닉네임.
	public	UIButton			m_moreButton;		//< 1위 상세화면이동 버튼.


	/// <summary>
	/// Kept so the panel holds on to the song whose ranking it last showed.
	/// </summary>
	private	_GetMusicInfobyAlbumIDX m_currentInfo;	//< 현재 선택된 곡.


	public delegate void delegateOnDetailInfo( bool active );
	public delegateOnDetailInfo OnDetailInfo;

	#endregion


	#region Unity


	protected override	void	DoAwake()
	{
		base.DoAwake();
		
		m_moreButton.SetValueChangedDelegate( OnClickMore );
	}


	protected override	void	DoOnEnable()
	{
		base.DoOnEnable();

		
		// The placeholder text stays until UpdateInfo runs; the icons are hidden so no stale icons
		// from an earlier song show.
		m_1stScore.SetText( "Loading ..." );
		m_nickName.SetText( "Loading ..." );
		m_classIcon.Hide( true );
		m_countryIcon.Hide( true );
	}

	#endregion


	#region Public

	/**
	 @brief	곡 로딩됐을 때, 정보 갱신.
	 */
	public	void	UpdateInfo( _GetMusicInfobyAlbumIDX info )
	{
		m_currentInfo = info;

		m_1stScore.SetText( DRATERIA_Text.ConvertNumberTo3DigitComma( m_currentInfo.best_ranker_score ) );
		m_nickName.SetText( m_currentInfo.best_ranker_nickname );
		m_classIcon.Hide( false );
		GUI_Base.LevelLoad( m_currentInfo.best_ranker_grade, m_classIcon );
		m_countryIcon.Hide( false );
		GUI_Base.CountryLoad( m_currentInfo.best_ranker_location, m_countryIcon );
	}

	#endregion


	#region CallBack

	public	void	OnClickMore( IUIObject obj )
	{
		Debug.Log( "*** OnClickMore" );
		// With no subscriber, the click only logs.
		if( null != OnDetailInfo )
		{
			OnDetailInfo( true );
		}
	}

	#endregion
}
