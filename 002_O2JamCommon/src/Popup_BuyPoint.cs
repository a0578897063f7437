/*
 * Purchase popup that fills its store buttons with the coin products from the network shop list
 * and runs an optional callback when closed. Only the input blocker is rotated to the device
 * orientation.
 */
using UnityEngine;

public class Popup_BuyPoint : GUIBehaviour
{
	public StoreButton[] storeButton;
	public GameObject blockInput;
	public UIButton m_Close;
	private CloseDelegate m_closeHandle;
	public EZAnimate m_popupBG;
	public delegate void CloseDelegate();
	public override int GetGUIType ()
	{
		return (int)PopupControl.Kind.PurchaseCoin;
	}
	protected override void DoStart()
	{
		m_Close.SetValueChangedDelegate(this.OnClose);
	}

	protected override void DoOnEnable()
	{	
		
	}
	
	protected override void DoOnDisable()
	{
	}
	protected override void PreActivation ()
	{
		Debug.Log("PreActivation()");
		base.PreActivation ();
		this.blockInput.transform.localEulerAngles = new Vector3(0, 0, GlobalData.Instance.GetOrientationAngle());
	}
	protected override void PreDeactivation ()
	{
		base.PreDeactivation ();
	}
	
	/// <summary>
	/// Coin products fill the buttons in list order and other product types are skipped, e.g.
	/// [Coin, other, Coin] fills buttons 0 and 1. The loop stops once every button has a product.
	/// </summary>
	public void UpdateItemInfo()
	{
		int itemIndex = 0;
		ShopCashItem itemInfo = null;
		for(int i=0;i<BRIVONOR.Singleton<NetworkData>.Instance.shopCashPointList.Count;i++)
		{
			if(storeButton.Length  <= itemIndex){
				break;
			}
			itemInfo = BRIVONOR.Singleton<NetworkData>.Instance.shopCashPointList[i];
			if(itemInfo.type == ShopCashItemType.Coin){
				storeButton[itemIndex].UpdateInfo(itemInfo.product_id,itemInfo.price,itemInfo.data, itemInfo.event_data);
				itemIndex++;
			}
		}
		
	}
	/// <summary>
	/// Only stores the close callback and plays the background animation; UpdateItemInfo is a
	/// separate call.
	/// </summary>
	public void Show(CloseDelegate closeDelegate)
	{
		this.m_closeHandle = closeDelegate;
		this.m_popupBG.PlayAnim(0);
	}
	
	
	private void OnClose(IUIObject obj)
	{
		if (this.m_closeHandle != null)
		{
			this.m_closeHandle();
		}
		Destroy(this.gameObject);
	}
	
	
}
