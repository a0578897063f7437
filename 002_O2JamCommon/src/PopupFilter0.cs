/// <summary>
/// Popup for the basic NEW (index 0) and HOT (index 1) music lists. Init highlights a button only
/// when the global Filter0 string equals the current basic type's name; a matching basic type other
/// than NEW or HOT leaves index 0. A click resets the filters through RefreshFilter first, then
/// sets the request type to BASIC with the chosen basic type, and disables the selected button
/// while re-enabling the other.
/// </summary>
public class PopupFilter0 : PopupBase
{
	public PackedSprite[] m_imgText = new PackedSprite[2];

	public UIButton[] m_Button = new UIButton[2];

	public override void Init(delegateOnClicked handler)
	{
		base.Init(handler);
		string filter = GlobalData.Instance.Filter0;
		MUSIC_LIST_TYPE g_eRequestMusiclistBasicType = GlobalData.Instance.g_eRequestMusiclistBasicType;
		if (filter.CompareTo(g_eRequestMusiclistBasicType.ToString()) == 0)
		{
			int index = 0;
			switch (g_eRequestMusiclistBasicType)
			{
			case MUSIC_LIST_TYPE.NEW:
				index = 0;
				break;
			case MUSIC_LIST_TYPE.HOT:
				index = 1;
				break;
			}
			UpdateSelect(index);
		}
	}

	protected override void OnContentClicked(int index)
	{
		GlobalData.Instance.RefreshFilter();
		switch (index)
		{
		case 0:
			GlobalData.Instance.g_eRequestMusiclistType = GlobalEnum.REQUEST_MUSICLIST_TYPE.BASIC;
			GlobalData.Instance.g_eRequestMusiclistBasicType = MUSIC_LIST_TYPE.NEW;
			break;
		case 1:
			GlobalData.Instance.g_eRequestMusiclistType = GlobalEnum.REQUEST_MUSICLIST_TYPE.BASIC;
			GlobalData.Instance.g_eRequestMusiclistBasicType = MUSIC_LIST_TYPE.HOT;
			break;
		}
		UpdateSelect(index);
	}

	private void UpdateSelect(int index)
	{
		for (int i = 0; i < 2; i++)
		{
			if (i == index)
			{
				m_imgText[i].PlayAnim(1);
				m_Button[i].SetControlState(UIButton.CONTROL_STATE.DISABLED);
			}
			else
			{
				m_imgText[i].PlayAnim(0);
				m_Button[i].SetControlState(UIButton.CONTROL_STATE.NORMAL);
			}
		}
	}
}
