using UnityEngine;

/// <summary>
/// @class MyBestScoreDetailItem
/// @brief 'MyInfo'ŔÇ ŔŻŔúŔÇ ŔÚĽĽÇŃ ŔĚŔüŔÎ 'ŔÚ˝ĹŔÇ şńĆ®˝şÄÚ¸§' ŔÇ ľĆŔĚĹŰ.
/// @date 2012/12/20
/// @sa DetailItemBase.cs
/// @bug ľřŔ˝.
/// @warning ľřŔ˝.
/// </summary>
public class MyBestScoreDetailItem : DetailItemBase{
	#region public membervariables
	public FT_Text m_txtMyBestScore;/// @brief MyInfo°ˇ ą«Ć÷ Áß ŔÚ˝ĹŔÇ ŔŻŔúÁ¤ş¸ Áß BestScore.
	#endregion
	#region private membervariables
	//none
	#endregion
	#region public function
	/// <summary>
	/// @brief C2G_RequestMusicDetailInfo ŔÇ packet.
	/// </summary>
	/// <param name="_Packet">packet Data.</param>
	public override void OnRequestMusicDetailInfoAck(G2C_RequestMusicDetailInfoAck _Packet){
		base.OnRequestMusicDetailInfoAck(_Packet);	
		// The base handler runs first so shared detail fields are set before the best score is
		// written; the score is shown with thousands separators.
		m_txtMyBestScore.SetText(DRATERIA_Text.ConvertNumberTo3DigitComma(_Packet.best_score));
	}
	/// <summary>
	/// @brief Á¤ş¸°ˇ ŔŻČżÇĎÁö ľĘŔş °ćżěżˇ °ŞŔ» ĽÂĆĂ.
	/// </summary>
	public override void CleanUp(){
		base.CleanUp ();
		// An empty string blanks the score so a stale value never shows for an invalid entry.
		m_txtMyBestScore.SetText(string.Empty);
	}
	#endregion
}
