/*
 * Ticket panel of the store. It fills its ticket buttons from the shop cash ticket list and slides
 * the ticket root in and out. Init must run before ScreenInOut, because it records mDefPosition,
 * the resting position that both the animation and OnDeactiveAnimEnd use.
 */
using UnityEngine;

public class StoreItem : ContentsPanelBase
{
	public StoreButton[] ticketItemButtons;

	public GameObject ticketRootObject;

	private GlobalEnum.StorePurchaseType m_ePurchaseType;

	private GlobalEnum.SubMenus m_currentSubMenu = GlobalEnum.SubMenus.STOREPOINTGEM_Point;

	public void Init()
	{
		mDefPosition = base.transform.position;
	}

	public void UpdateItemInfo()
	{
		// buttonIndex counts filled buttons, not list entries. Entries that are not tickets are
		// skipped without using a button.
		int buttonIndex = 0;
		for (int i = 0; i < BRIVONOR.Singleton<NetworkData>.Instance.shopCashTicketList.Count; i++)
		{
			// Stops once the buttons run out. For example, with three tickets and two buttons, the
			// third ticket is not shown. Buttons beyond the number of tickets are not touched
			// here.
			if (ticketItemButtons.Length <= buttonIndex)
			{
				break;
			}
			ShopCashItem shopCashItem = BRIVONOR.Singleton<NetworkData>.Instance.shopCashTicketList[i];
			if (shopCashItem.type == ShopCashItemType.Ticket)
			{
				ticketItemButtons[buttonIndex].UpdateInfo(shopCashItem.product_id, shopCashItem.price, shopCashItem.data, shopCashItem.event_data);
				buttonIndex++;
			}
		}
	}

	public void Close()
	{
	}

	public void ScreenInOut(bool screenIn, bool bLeft, GlobalEnum.SubMenus subMenu)
	{
		EZAnimation.CompletionDelegate onFinishDelegate = null;
		if (screenIn)
		{
			m_currentSubMenu = subMenu;
			base.gameObject.SetActiveRecursively(true);
			onFinishDelegate = OnActiveAnimEnd;
		}
		else
		{
			onFinishDelegate = OnDeactiveAnimEnd;
		}
		// Animates ticketRootObject rather than this object. The exit callback still deactivates
		// the whole object and resets this transform to mDefPosition.
		if (GlobalData.Instance.CurrentDisplay == ScreenOrientation.Portrait)
		{
			AnimateScreenInOut.Do(ticketRootObject, bLeft ? (-1f) : 1f, 0f, screenIn, mDefPosition, ContentsControl.CONTENT_SIZE * 2f, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ExponentialOut), 0.3f, 0f, null, onFinishDelegate);
		}
		else
		{
			AnimateScreenInOut.Do(ticketRootObject, 0f, bLeft ? (-1f) : 1f, screenIn, mDefPosition, ContentsControl.CONTENT_SIZE * 2f, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ExponentialOut), 0.3f, 0f, null, onFinishDelegate);
		}
	}

	private void OnDeactiveAnimEnd(EZAnimation anim)
	{
		base.gameObject.SetActiveRecursively(false);
		base.transform.position = mDefPosition;
	}

	private void OnActiveAnimEnd(EZAnimation anim)
	{
	}
}
