/// <summary>
/// Key-mode popup mapping Key_2, Key_4 and Key_5 to indices 0, 1 and 2; any other stored key option
/// shows index 0. Unlike the difficulty popup, Init sets the highlight before base initialisation.
/// Each option has a text sprite and a selection sprite that both play frame 1 when selected, and
/// its button is disabled so the current choice cannot be pressed again. A click stores the new key
/// option globally and refreshes all three options.
/// </summary>
public class PopupKeySelect : PopupBase
{
	public PackedSprite[] m_KeyText = new PackedSprite[3];

	public PackedSprite[] m_KeySelect = new PackedSprite[3];

	public UIButton[] m_Button = new UIButton[3];

	public override void Init(delegateOnClicked handler)
	{
		mTitle = GlobalData.GetString(StringDataEnum.SubMenus.KeySelect);
		GlobalEnum.KEYSELECT optionKey = GlobalData.Instance.OptionKey;
		int index = 0;
		if (optionKey == GlobalEnum.KEYSELECT.Key_4)
		{
			index = 1;
		}
		else if (optionKey == GlobalEnum.KEYSELECT.Key_5)
		{
			index = 2;
		}
		UpdateSelect(index);
		base.Init(handler);
	}

	protected override void OnContentClicked(int index)
	{
		switch (index)
		{
		case 0:
			GlobalData.Instance.OptionKey = GlobalEnum.KEYSELECT.Key_2;
			break;
		case 1:
			GlobalData.Instance.OptionKey = GlobalEnum.KEYSELECT.Key_4;
			break;
		case 2:
			GlobalData.Instance.OptionKey = GlobalEnum.KEYSELECT.Key_5;
			break;
		}
		UpdateSelect(index);
	}

	private void UpdateSelect(int index)
	{
		for (int i = 0; i < 3; i++)
		{
			if (i == index)
			{
				m_KeyText[i].PlayAnim(1);
				m_KeySelect[i].PlayAnim(1);
				m_Button[i].SetControlState(UIButton.CONTROL_STATE.DISABLED);
			}
			else
			{
				m_KeyText[i].PlayAnim(0);
				m_KeySelect[i].PlayAnim(0);
				m_Button[i].SetControlState(UIButton.CONTROL_STATE.NORMAL);
			}
		}
	}
}
