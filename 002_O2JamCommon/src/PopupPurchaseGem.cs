/*
 * Confirms a cash-to-gem purchase. Init shows the gem amount with the gem label, the current cash
 * and the price, all read from mParams, which must be filled before Init. Button 1 sends the
 * purchase packet if cash covers the price, or else opens an alert.
 */
using UnityEngine;

public class PopupPurchaseGem : PopupBase 
{
	public FT_Text m_PurchaseValueText;	
	public FT_Text m_WalletValueText;
	public FT_Text m_PriceValueText;
		

	
	
	public override void Init( PopupBase.delegateOnClicked handler)
	{
		SetTitle( GlobalData.GetString(StringDataEnum.POPUPTEXT.PURCHASE_TITLE) );
		
		int nGem = (int)mParams[0];		
		int nPrice = (int)mParams[1];
		
		m_PurchaseValueText.SetText( string.Format("{0} {1}", nGem.ConvertNumberTo3DigitComma(), GlobalData.GetString( StringDataEnum.UITEXT.GEM )));
		m_WalletValueText.SetText( ((int)BRIVONOR.Singleton<NetworkData>.Instance.Cash).ConvertNumberTo3DigitComma() );
		m_PriceValueText.SetText( nPrice.ConvertNumberTo3DigitComma() );

		
		base.Init(handler);
	}
	
	protected override void OnContentClicked (int index)
	{
		
		// mParams[2] must be a boxed BuyGemType for the purchase to run; base.OnContentClicked
		// below runs for every button either way.
		if( index.Equals(1) && mParams[2].GetType().Equals(BuyGemType.firstGem.GetType()))
		{
			// Cash is compared to the price before sending, so the request is only sent when the
			// wallet is large enough.
			if(BRIVONOR.Singleton<NetworkData>.Instance.Cash >= (int)mParams[1])
			{
				C2G_BuyCashToGem cash2gem = new C2G_BuyCashToGem();
				
		        cash2gem.gemType = (BuyGemType)(short)mParams[2];
		        cash2gem.user_idx = BRIVONOR.Singleton<NetworkData>.Instance.UserIndex;

				
				BRIVONOR.Singleton<Network>.Instance.SendPacket(cash2gem);
			}
			else
			{
				AlertData UserData = new AlertData(GlobalData.GetString(StringDataEnum.ShopText.SHOP_GEM), string.Format("{0}", GlobalData.GetString(StringDataEnum.ShopText.SHOP_GEMFailed)), GlobalData.GetString(StringDataEnum.UITEXT.OKTEXT));		
		        GUI_Main.Instance.Popup(PopupControl.Kind.Alert, ContentsControl.CONTENTS_POSITION, null, UserData);
			}
		}

		
		base.OnContentClicked(index);
	}
}
