using UnityEngine;

/// <summary>
/// Inspector slots for the buy-again controls on the result screen; it holds no logic of its own.
/// </summary>
public class PurchaseResultInfoItem : ResultInfoItemBase
{
	public UIButton		m_btnPurchaseMusic;			//< 곡구매하기버튼.
	public FT_Text		m_txtPurchaseCost;			//< 재구매가격.
	public FT_Text		m_txtPurchaseSaleCost;		//< 정상가격.
	public PackedSprite	m_icnPurchaseCost;			//< 재구매화폐종류.
	public PackedSprite	m_icnPurchaseSaleCost;		//< 정상화폐종류.
	public PackedSprite	m_imgPurchaseArrow;			//> 화살표모양.
	public PackedSprite	m_imgPurchaseLine;			//< 정상가격을 사용하여 Show / Height의 크기를 변경한다.
}
