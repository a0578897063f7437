/// <summary>
/// Notice popup with a title, two message texts and a checkbox toggle. Init starts the toggle in
/// the "Unchecked" state with its check image hidden, and each value change shows the image only
/// while the state is "Checked". On a button press, base handling runs first, and a checked toggle
/// clears the global ShowInduceFormal flag whichever button was pressed. Index 0 then stops; index
/// 1 selects MyInfo as both home and contents and activates the main contents GUI.
/// </summary>
public class PopupInduceFormal : PopupBase
{
	public FT_Text m_Title;

	public FT_Text m_Text1;

	public FT_Text m_Text2;

	public UIStateToggleBtn m_tglToggle;

	public SimpleSprite m_imgToggle;

	public FT_Text m_txtToggle;

	public override void Init(delegateOnClicked handler)
	{
		base.Init(handler);
		mShowTitle = false;
		m_Title.SetText(GlobalData.GetString(StringDataEnum.UITEXT.ALERT));
		m_Text1.SetText(GlobalData.GetString(StringDataEnum.POPUPTEXT.INDUCE_FORMAL_0));
		m_Text2.SetText(GlobalData.GetString(StringDataEnum.POPUPTEXT.INDUCE_FORMAL_1));
		m_tglToggle.SetToggleState("Unchecked");
		m_imgToggle.Hide(true);
		m_tglToggle.SetValueChangedDelegate(OnClicked);
		m_txtToggle.SetText(GlobalData.GetString(StringDataEnum.TUTORIALText.CHIP_IMPORMATION));
	}

	private void OnClicked(IUIObject _Obj)
	{
		if (m_tglToggle.StateName == "Checked")
		{
			m_imgToggle.Hide(false);
		}
		else
		{
			m_imgToggle.Hide(true);
		}
	}

	protected override void OnContentClicked(int index)
	{
		base.OnContentClicked(index);
		if (m_tglToggle.StateName == "Checked")
		{
			GlobalData.Instance.ShowInduceFormal = false;
		}
		if (index == 0)
		{
			return;
		}
		if (index == 1)
		{
			GlobalData.Instance.g_SelectedHome = GlobalEnum.HomeSub.MyInfo;
			GlobalData.Instance.g_ActiveContents = GlobalEnum.ContentsSub.MyInfo;
			GUI_Main.Instance.ActiveGUI(GlobalEnum.GUIType.MainContents, true);
		}
	}
}
