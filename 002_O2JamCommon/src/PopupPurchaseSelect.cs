/*
 * Lets the user pick app or web purchase. Button 0 or 1 calls back into the StoreButton passed as
 * mParams[0]; other indexes do nothing.
 */
using UnityEngine;

public class PopupPurchaseSelect : PopupBase {
	public override void Init (PopupBase.delegateOnClicked handler)
	{
		mTitle = GlobalData.GetString(StringDataEnum.ContentsSub.Store);
		
		base.Init(handler);
	}
	
	protected override void OnContentClicked (int index)
	{
		switch (index)
		{
		case 0:
			AppPurchase();
			break;
			
		case 1:
			WebPurchase();
			break;
		}
	}
	
	private void AppPurchase()
	{
		StoreButton CallBackScripts = (StoreButton)mParams[0];
		CallBackScripts.AppPurchaseSelect();
	}
	
	private void WebPurchase()
	{
		StoreButton CallBackScripts = (StoreButton)mParams[0];
		CallBackScripts.WebPurchaseSelect();
	}
}
