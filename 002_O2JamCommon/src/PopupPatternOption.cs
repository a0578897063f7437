/*
 * Declares a pattern-selection popup with four pattern sprites paired with four radio buttons, and
 * three gem images with matching cost labels, as public arrays sized four and three.
 */
using UnityEngine;
/// <summary>
/// 게임패턴 선택 및 옵션
/// </summary>
public class PopupPatternOption : PopupBase 
{
	public PackedSprite[] m_SelectedPattern = new PackedSprite[4];
	public UIRadioBtn[] m_RadioButton = new UIRadioBtn[4];
	
	public PackedSprite[] m_GemImg = new PackedSprite[3];
	public FT_Text[] m_GemCost = new FT_Text[3];
	
	void InitButton( UIRadioBtn RadioButton, PackedSprite Pannel, FT_Text Text, int Gem )
	{
		
	}	
	
	void UpdateSelect(int index)
	{
	}		
	
	void OnClickedRadioButton( ref POINTER_INFO ptr )
	{
		
	}	
	public override void Init( PopupBase.delegateOnClicked handler)
	{
		
	}

	protected override void OnContentClicked (int index)
	{

	}
}
