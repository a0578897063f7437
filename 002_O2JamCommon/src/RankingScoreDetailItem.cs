/*
 * Fills a ten-row ranking table from a detail info packet, with a nickname, score, grade icon and
 * country icon per row. The more button switches to the RankingScoreMore item and hands it the
 * same packet. CleanUp hides the icons and empties the text in every row.
 */
using UnityEngine;

public class RankingScoreDetailItem : DetailItemBase
{
	public UIButton		m_btnMore;
	public FT_Text		m_txtMore;

	/// <summary>
	/// The arrays start empty, so each must be given at least ten entries before a packet with
	/// rankings 1 to 10 arrives.
	/// </summary>
	public SimpleSprite[] m_aClassCode = new SimpleSprite[ 0 ];
	
	public SimpleSprite[] m_aCountry = new SimpleSprite[ 0 ];

	public FT_Text[] m_aRankingNickname = new FT_Text[ 0 ];

	public FT_Text[] m_aRankingScore = new FT_Text[ 0 ];


	public override void	OnRequestMusicDetailInfoAck( G2C_RequestMusicDetailInfoAck _Packet )
	{
		base.OnRequestMusicDetailInfoAck( _Packet );

		if( null != m_btnMore )
		{
			// The click delegate is set again on every packet.
			m_btnMore.SetValueChangedDelegate( OnMoreClicked );
		}

		if( null != m_txtMore )
		{
			m_txtMore.SetText( GlobalData.GetString( StringDataEnum.UITEXT.DETAIL_RANKING_MORE ) );
		}


		int		i = 0;
		
		foreach( var item in _Packet.rankList )
		{
			// Rankings are 1-based: ranking 1 fills slot 0 and ranking 10 fills slot 9. Ranking 0
			// or anything above 10 is skipped.
			i = (int)( item.ranking - 1 );
			if( i < 0 )
			{
				continue;
			}
			else if( i > 9 )
			{
				//	range.
				continue;
			}

			m_aRankingNickname[ i ].SetText( item.ranker_nickname );
			m_aRankingScore[ i ].SetText( DRATERIA_Text.ConvertNumberTo3DigitComma( item.best_score ) );
			m_aClassCode[ i ].Hide( false );
			GUI_Base.LevelLoad( item.ranker_level, m_aClassCode[ i ] );
			m_aCountry[ i ].Hide( false );
			GUI_Base.CountryLoad( item.location, m_aCountry[ i ] );			
		}
	}

	public override void CleanUp()
	{
		base.CleanUp();

		foreach( var item in m_aClassCode )
		{
			item.Hide( true );
		}

		foreach( var item in m_aCountry )
		{
			item.Hide( true );
		}

		foreach( var item in m_aRankingNickname )
		{
			item.SetText(string.Empty );
		}

		foreach( var item in m_aRankingScore )
		{
			item.SetText( string.Empty );
		}
		
	}


	#region CallBacks

	private void OnMoreClicked( IUIObject _Obj )
	{
		// OnSwitchHandler returns the item for RankingScoreMore at this item's index. That item is
		// cleaned and then fed m_Packet, the packet this item last received.
		DetailItemBase _Item = OnSwitchHandler( nItemIndex, GlobalEnum.DetailInfoItems.RankingScoreMore );
		_Item.CleanUp();
		_Item.OnRequestMusicDetailInfoAck( m_Packet );
 	}

	#endregion
}
