/*
 * At start, fills a level panel from NetworkData: the grade image, the level, coin and nickname
 * texts, and an experience gauge that shows progress within the current level.
 */
using UnityEngine;

public class LevelPoint : ContentsPanelBase 
{
	public SimpleSprite		m_imgGrade;
	public FT_Text			level;
	public FT_Text			percent;
	public FT_Text			coin;
	public FT_Text			userid;
	public SimpleSprite		gagebar;
	

	protected override void DoStart()
	{
		GUI_Base.LevelLoad(NetworkData.Instance.UserLevel, m_imgGrade);
		level.SetText(NetworkData.Instance.UserLevel.ToString());
		coin.SetText(NetworkData.Instance.Coin.ToString());
		userid.SetText(NetworkData.Instance.UserNickname.ToString());
		// Example: exp 150, current-level need 100 and next-level exp 300 give 50 / 200 = 0.25,
		// shown as 25%.
		expPercent(NetworkData.Instance.User_exp - NetworkData.Instance.current_level_need_exp, NetworkData.Instance.User_next_level_exp - NetworkData.Instance.current_level_need_exp);
	}

	private void expPercent(long _lNum, long _lMax)
	{
		float fPer;
		// A zero span shows "MAX" and a full bar. Otherwise the ratio is clamped to 0..1 before
		// the text and the bar are set.
		if(_lMax != 0){
			fPer = (float)_lNum/(float)_lMax;
			fPer = (fPer < 0)? 0 : fPer;
			fPer = (fPer > 1)? 1 : fPer;
			percent.SetText(string.Format("{0}%", DRATERIA_Text.ConvertNumberTo3DigitComma(fPer * 100)));
		}
		else{
			fPer = 1;
			percent.SetText("MAX");
		}
			gagebar.TruncateRight(fPer);
	}
	private void Update() 
	{
	}
}
