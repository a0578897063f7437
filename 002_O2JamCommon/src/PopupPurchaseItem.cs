/*
 * Confirms a cash-to-item purchase with the same flow as the coin and gem popups. Init shows the
 * item count, the cash and the price from mParams. Button 1 either sends a C2G_BuyCashToItem
 * packet or opens an alert.
 */
using UnityEngine;


public class PopupPurchaseItem : PopupBase 
{
	public FT_Text m_PurchaseValueText;	
	public FT_Text m_WalletValueText;
	public FT_Text m_PriceValueText;
		

	
	public override void Init( PopupBase.delegateOnClicked handler)
	{
		SetTitle( GlobalData.GetString(StringDataEnum.POPUPTEXT.PURCHASE_TITLE) );
		
		int nItem = (int)mParams[0];		
		int nPrice = (int)mParams[1];
		
		Debug.Log(string.Empty + GlobalData.GetString( StringDataEnum.UITEXT.ITEM ));
		Debug.Log(string.Empty + nItem.ConvertNumberTo3DigitComma());

		m_PurchaseValueText.SetText( string.Format("{0} {1}", nItem.ConvertNumberTo3DigitComma(), GlobalData.GetString( StringDataEnum.UITEXT.ITEM ) ));		
		m_WalletValueText.SetText( ((int)BRIVONOR.Singleton<NetworkData>.Instance.Cash).ConvertNumberTo3DigitComma() );
		m_PriceValueText.SetText( nPrice.ConvertNumberTo3DigitComma() );
		
		base.Init(handler);
	}
	
	protected override void OnContentClicked (int index)
	{
		
		if( index.Equals(1))
		{
			// Only a boxed BuyItemType in mParams[2] proceeds; it is unboxed as short to fill
			// ticketType.
			if(mParams[2].GetType().Equals(BuyItemType.firstItem.GetType()))
			{
				if(BRIVONOR.Singleton<NetworkData>.Instance.Cash >= (int)mParams[1])
				{
					C2G_BuyCashToItem item = new C2G_BuyCashToItem();
					
			        item.ticketType = (BuyItemType)(short)mParams[2];
			        item.user_idx = BRIVONOR.Singleton<NetworkData>.Instance.UserIndex;
					
	
					BRIVONOR.Singleton<Network>.Instance.SendPacket(item);
				}
				else
				{
					// Reached when cash is below mParams[1], e.g. 300 cash against a 500 price.
					// The alert is a separate popup, and this popup's base click handling still
					// follows.
					AlertData UserData = new AlertData(GlobalData.GetString(StringDataEnum.ShopText.SHOP_ITEM), string.Format("{0}", GlobalData.GetString(StringDataEnum.ShopText.SHOP_ITEMFailed)), GlobalData.GetString(StringDataEnum.UITEXT.OKTEXT));		
			        GUI_Main.Instance.Popup(PopupControl.Kind.Alert, ContentsControl.CONTENTS_POSITION, null, UserData);
				}
			}
		}

		
		base.OnContentClicked(index);
	}
}
