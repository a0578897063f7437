/// <summary>
/// Difficulty popup that maps Easy, Normal and Hard to button indices 0, 1 and 2. Init sets the
/// title before base initialisation and highlights the current difficulty; any value other than
/// Easy or Hard shows index 1. A click writes the chosen difficulty into the global options and
/// refreshes the highlight. UpdateSelect plays frame 1 on the selected text and disables its button
/// so it cannot be pressed again, and resets the others to frame 0 and normal. An index outside 0–2
/// leaves the option unchanged and shows nothing selected.
/// </summary>
public class PopupDifficultySelect : PopupBase
{
	public PackedSprite[] m_DiffText = new PackedSprite[3];

	public UIButton[] m_Button = new UIButton[3];

	public override void Init(delegateOnClicked handler)
	{
		mTitle = GlobalData.GetString(StringDataEnum.SubMenus.DifficultySelect);
		base.Init(handler);
		int index = 1;
		if (GlobalData.Instance.OptionDifficulty == GlobalEnum.DIFFICULTY.Easy)
		{
			index = 0;
		}
		else if (GlobalData.Instance.OptionDifficulty == GlobalEnum.DIFFICULTY.Hard)
		{
			index = 2;
		}
		UpdateSelect(index);
	}

	protected override void OnContentClicked(int index)
	{
		switch (index)
		{
		case 0:
			GlobalData.Instance.OptionDifficulty = GlobalEnum.DIFFICULTY.Easy;
			break;
		case 1:
			GlobalData.Instance.OptionDifficulty = GlobalEnum.DIFFICULTY.Normal;
			break;
		case 2:
			GlobalData.Instance.OptionDifficulty = GlobalEnum.DIFFICULTY.Hard;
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
				m_DiffText[i].PlayAnim(1);
				m_Button[i].SetControlState(UIButton.CONTROL_STATE.DISABLED);
			}
			else
			{
				m_DiffText[i].PlayAnim(0);
				m_Button[i].SetControlState(UIButton.CONTROL_STATE.NORMAL);
			}
		}
	}
}
