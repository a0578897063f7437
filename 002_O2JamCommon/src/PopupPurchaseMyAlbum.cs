/*
 * Confirms buying an album slot. Init shows the slot label, the user's gem balance and the price
 * from mParams[0], so mParams must be set before Init. Clicks go straight to the base handler.
 */
using UnityEngine;


public class PopupPurchaseMyAlbum : PopupBase 
{
	public FT_Text m_PurchaseValueText;	
	public FT_Text m_WalletValueText;
	public FT_Text m_PriceValueText;
	
	public override void Init( PopupBase.delegateOnClicked handler)
	{
		
		SetTitle( GlobalData.GetString(StringDataEnum.POPUPTEXT.PURCHASE_TITLE) );
		
		m_PurchaseValueText.SetText( GlobalData.GetString( StringDataEnum.UITEXT.ALBUM_SLOT ));		
		m_WalletValueText.SetText( ((int)BRIVONOR.Singleton<NetworkData>.Instance.GEM).ConvertNumberTo3DigitComma() );
		m_PriceValueText.SetText( string.Format("{0}", ((int) mParams[0]).ConvertNumberTo3DigitComma() ) );

		
		base.Init(handler);
	}
	
	protected override void OnContentClicked (int index)
	{
		base.OnContentClicked(index);
	}	
}
