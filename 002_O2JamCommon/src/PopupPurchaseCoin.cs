/*
 * Confirms a cash-to-coin purchase. Init reads the coin amount and price from mParams, so they
 * must be set before Init runs, and shows them beside the current cash. Confirming sends a
 * purchase packet when cash covers the price; otherwise it opens an alert.
 */
using UnityEngine;

public class PopupPurchaseCoin : PopupBase 
{
	public FT_Text m_PurchaseValueText;	
	public FT_Text m_WalletValueText;
	public FT_Text m_PriceValueText;
		

	
	
	public override void Init( PopupBase.delegateOnClicked handler)
	{
		
		SetTitle( GlobalData.GetString(StringDataEnum.POPUPTEXT.PURCHASE_TITLE) );
		
		
		int nCoin = (int)mParams[0];		
		int nPrice = (int)mParams[1];
		
		Debug.Log(string.Empty + GlobalData.GetString( StringDataEnum.UITEXT.COIN ));
		Debug.Log(string.Empty + nCoin.ConvertNumberTo3DigitComma());
		
		
		m_PurchaseValueText.SetText( nCoin.ConvertNumberTo3DigitComma() );	
		m_WalletValueText.SetText( ((int)BRIVONOR.Singleton<NetworkData>.Instance.Cash).ConvertNumberTo3DigitComma() );
		m_PriceValueText.SetText( string.Format("{0}{1}", "-", nPrice.ConvertNumberTo3DigitComma()) );
		
		
		base.Init(handler);
	}
	
	protected override void OnContentClicked (int index)
	{
		
		// Button 1 acts only when mParams[2] is a boxed BuyCoinType. It is then unboxed as short,
		// which works only if that enum's underlying type is short.
		if( index.Equals(1) && mParams[2].GetType().Equals(BuyCoinType.firstCoin.GetType()))
		{
			// Example: a price of 1,000 with 1,500 cash sends the packet; with 800 cash the alert
			// opens instead.
			if(BRIVONOR.Singleton<NetworkData>.Instance.Cash >= (int)mParams[1])
			{
				C2G_BuyCashToCoin cash2coin = new C2G_BuyCashToCoin();
				
		        cash2coin.coinType = (BuyCoinType)(short)mParams[2];
		        cash2coin.user_idx = BRIVONOR.Singleton<NetworkData>.Instance.UserIndex;
				
				BRIVONOR.Singleton<Network>.Instance.SendPacket(cash2coin);
			}
			else
			{
				AlertData UserData = new AlertData(GlobalData.GetString(StringDataEnum.ShopText.SHOP_COIN), string.Format("{0}", GlobalData.GetString(StringDataEnum.ShopText.SHOP_COINFailed)), GlobalData.GetString(StringDataEnum.UITEXT.OKTEXT));		
		        GUI_Main.Instance.Popup(PopupControl.Kind.Alert, ContentsControl.CONTENTS_POSITION, null, UserData);
			}
		}

		
		base.OnContentClicked(index);
	}
}
