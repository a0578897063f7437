/*
 * Popup that switches the screen between landscape and portrait; Init plays the "EN" icon
 * animation for English and "KR" for every other language. A click first clears the global
 * ChangeDisplay flag, then maps index 0 to LandscapeLeft and any other index to Portrait. It
 * requests a change only when that orientation differs from the current one.
 */
using UnityEngine;

public class PopupDisplayMode : PopupBase
{
	public PackedSprite m_icnDefault;

	public override void Init(delegateOnClicked handler)
	{
		mTitle = GlobalData.GetString(StringDataEnum.POPUPTEXT.Title_ChangeDisplayMode);
		if (FT_Manager.Language == BRIVONOR.LocalizeType.English)
		{
			m_icnDefault.PlayAnim("EN");
		}
		else
		{
			m_icnDefault.PlayAnim("KR");
		}
		base.Init(handler);
	}

	protected override void OnContentClicked(int index)
	{
		GlobalData.Instance.ChangeDisplay = false;
		if (index == 0)
		{
			if (GlobalData.Instance.CurrentDisplay != ScreenOrientation.LandscapeLeft)
			{
				GlobalData.Instance.DisplayChange(ScreenOrientation.LandscapeLeft, false);
			}
		}
		else if (GlobalData.Instance.CurrentDisplay != ScreenOrientation.Portrait)
		{
			GlobalData.Instance.DisplayChange(ScreenOrientation.Portrait, false);
		}
	}
}
