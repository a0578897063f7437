/*
 * Holds four text fields for a result entry's max combo and per-judgement counts, and overrides
 * the base UpdateResult hook.
 */
using UnityEngine;

public class DetailResultInfoItem : ResultInfoItemBase
{
	public FT_Text m_MaxComboValueText;
	
	public FT_Text m_ExcelentValueText;
	
	public FT_Text m_GoodValueText;
	
	public FT_Text m_MissValueText;
	
	protected override void UpdateResult (PlayMusicData playMusicData)
	{
		Debug.LogError("RecordResultInfoItem - UpdateResult");
	}
}//End of class
