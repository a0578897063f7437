/*
 * Shows the user's grade icon and name, the best ladder grade, the next grade icon, and a bar for
 * experience within the current level. UpdateData reads NetworkData and passes the progress within
 * the level to UpdateProgressBar.
 */
using BRIVONOR;
using UnityEngine;

public class MyAccountState : ContentsPanelBase
{
	public SimpleSprite m_imgGrade;
	public FT_Text m_txtGrade;
	public SimpleSprite m_imgNextGrade;

	public SimpleSprite m_imgLadderRecord;
	public FT_Text m_txtLadderRecord;

	public PackedSprite m_imgProgressBar;
	public FT_Text m_txtPercent;

	
	public void Init()
	{
		mDefPosition = transform.position;
	}
	
	public void UpdateData()
	{
		GUI_Base.LevelLoad(Singleton<NetworkData>.Instance.UserLevel, m_imgGrade);
		GUI_Base.LevelLoad(Singleton<NetworkData>.Instance.MaxLadderLevel, m_imgLadderRecord);
		m_txtGrade.SetText(Singleton<NetworkData>.Instance.UserLevelName);
		m_txtLadderRecord.SetText(Singleton<NetworkData>.Instance.MaxLadderLevelName);
		GUI_Base.LevelLoad( Singleton<NetworkData>.Instance.UserLevel + 1, m_imgNextGrade );

		// Progress is measured inside the current level. For example, with User_exp 1500,
		// current_level_need_exp 1000 and User_next_level_exp 2000, the bar gets 500 of 1000.
		UpdateProgressBar(Singleton<NetworkData>.Instance.User_exp - Singleton<NetworkData>.Instance.current_level_need_exp
			, Singleton<NetworkData>.Instance.User_next_level_exp - Singleton<NetworkData>.Instance.current_level_need_exp);
	}


	private void UpdateProgressBar( long _lNum, long _lMax )
	{
		float fPercent;
		// A zero span shows "MAX" and a full bar. Otherwise the ratio is clamped to 0..1, so exp
		// outside the level's range cannot overflow the bar.
		if( 0 != _lMax )
		{
			fPercent = (float)_lNum / (float)_lMax;
			fPercent = fPercent < 0 ? 0 : fPercent;
			fPercent = fPercent > 1 ? 1 : fPercent;

			// 500/1000 gives 0.5, which becomes 50 before formatting.
			m_txtPercent.SetText( string.Format( "{0}%", DRATERIA_Text.ConvertNumberTo3DigitComma(fPercent * 100)) );
		}
		else
		{
			fPercent = 1;
			m_txtPercent.SetText( "MAX" );
		}
		Debug.Log( "fPercent - : " + fPercent );
		m_imgProgressBar.TruncateRight( fPercent );
	}

}
