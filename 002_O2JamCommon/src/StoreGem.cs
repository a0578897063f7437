/*
 * Gem page of the store's coin area, which slides itself in and out of view. ScreenInOut records
 * the current position on entry, activates the object and starts the slide. On exit,
 * OnDeactiveAnimEnd deactivates the object and puts it back at the recorded position, so the next
 * entry starts from the same place. The axis that carries the slide direction depends on screen
 * orientation.
 */
using UnityEngine;

public class StoreGem : ContentsPanelBase
{
	public StoreButton m_GemBtn1;

	public StoreButton m_GemBtn2;

	public StoreButton m_GemBtn3;

	public StoreButton m_GemBtn4;

	/// <summary>
	/// Sub-menu that ScreenInOut stores on each screen-in.
	/// </summary>
	private GlobalEnum.SubMenus m_currentSubMenu = GlobalEnum.SubMenus.STOREPOINTGEM_Gem;

	public void UpdateGemInfo()
	{
		Debug.Log(" ?? / " + BRIVONOR.Singleton<NetworkData>.Instance.ShopGameMoneyDataList.Count);
		// Walks ShopGameMoneyDataList and picks out the entries of type Gem.
		foreach (ShopGameMoney shopGameMoneyData in BRIVONOR.Singleton<NetworkData>.Instance.ShopGameMoneyDataList)
		{
			if (shopGameMoneyData.type.Equals(ShopGameMoneyType.Gem))
			{
			}
		}
	}

	public void Close()
	{
	}

	public void RequestPurchaseType(GlobalEnum.StorePurchaseType _ePurchaseType)
	{
	}

	public void ScreenInOut(bool screenIn, bool bLeft, GlobalEnum.SubMenus subMenu)
	{
		EZAnimation.CompletionDelegate onFinishDelegate = null;
		if (screenIn)
		{
			m_currentSubMenu = subMenu;
			// Captured before every slide-in so OnDeactiveAnimEnd can restore it.
			mDefPosition = base.transform.position;
			base.gameObject.SetActiveRecursively(true);
			onFinishDelegate = OnActiveAnimEnd;
			switch (m_currentSubMenu)
			{
			case GlobalEnum.SubMenus.STOREPOINTGEM_Point:
                {
                    break;
                }
			case GlobalEnum.SubMenus.STOREPOINTGEM_Gem:
				break;
			}
		}
		else
		{
			onFinishDelegate = OnDeactiveAnimEnd;
		}
		// In portrait, the ±1 direction (-1 when bLeft) goes in the first axis argument. In other
		// orientations it goes in the second. Both slide twice CONTENT_SIZE over 0.3 seconds.
		if (GlobalData.Instance.CurrentDisplay == ScreenOrientation.Portrait)
		{
			AnimateScreenInOut.Do(base.gameObject, bLeft ? (-1f) : 1f, 0f, screenIn, mDefPosition, ContentsControl.CONTENT_SIZE * 2f, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ExponentialOut), 0.3f, 0f, null, onFinishDelegate);
		}
		else
		{
			AnimateScreenInOut.Do(base.gameObject, 0f, bLeft ? (-1f) : 1f, screenIn, mDefPosition, ContentsControl.CONTENT_SIZE * 2f, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ExponentialOut), 0.3f, 0f, null, onFinishDelegate);
		}
	}

	private void OnDeactiveAnimEnd(EZAnimation anim)
	{
		// Deactivates first, then snaps back to the resting position.
		base.gameObject.SetActiveRecursively(false);
		base.transform.position = mDefPosition;
	}

	private void OnActiveAnimEnd(EZAnimation anim)
	{
	}
}
