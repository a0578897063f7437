/*
 * Fills the play detail view from a detail info ack.
 */
using UnityEngine;

public class PlayInfoDetailItem : DetailItemBase
{
	public GameObject m_imgClear;
	public PackedSprite m_imgGrade;
	public GameObject m_imgPerfect;
	public PackedSprite m_imgRank;


	public override void OnRequestMusicDetailInfoAck( G2C_RequestMusicDetailInfoAck _Packet ) 
	{
		base.OnRequestMusicDetailInfoAck( _Packet );

		// The clear mark appears only for grades above 90.
		if ( _Packet.grade > 90 )
			m_imgClear.active = true;
		else
			m_imgClear.active = false;

		// The grade sprite is hidden for any rank string containing "F". Otherwise the rank string
		// is used as the animation name.
		string sRank = GlobalData.Instance.GetRankTabel( _Packet.grade );

		if( !sRank.Contains( "F" ))
		{
			m_imgGrade.PlayAnim( sRank );
			m_imgGrade.gameObject.active = true;
		}
		else
			m_imgGrade.gameObject.active = false;


		m_imgPerfect.active = _Packet.isPerfect;


		m_imgRank.gameObject.active = false;
		// i is the position in rankList and is used as the rank sprite frame. If the user's name
		// appears more than once, the last match sets the frame.
		int i = 0;
		foreach( _GetRankInfo RankInfo in _Packet.rankList )
		{
			if( RankInfo.ranker_nickname == GlobalData.Instance.UserName )
			{
				m_imgRank.gameObject.active = true;
				m_imgRank.PlayAnim( i );
			}
			++i;
		}
	}

	public override void CleanUp() 
	{
		base.CleanUp();
	}

}
