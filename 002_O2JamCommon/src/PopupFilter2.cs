/// <summary>
/// Popup for the free (0), bought (1) and hidden (2) lists. Init skips highlighting for a BASIC
/// request whose basic type is not FREE, or for a FILTER request; otherwise it maps the request
/// type to an index, and any unmatched type falls back to 0. A click calls RefreshFilter first.
/// Index 0 sets both the BASIC request type and the FREE basic type, while indices 1 and 2 set only
/// the request type and leave the basic type as it was.
/// </summary>
public class PopupFilter2 : PopupBase
{
	public PackedSprite[] m_imgText = new PackedSprite[3];

	public UIButton[] m_Button = new UIButton[3];

	public override void Init(delegateOnClicked handler)
	{
		base.Init(handler);
		if (GlobalData.Instance.g_eRequestMusiclistType != GlobalEnum.REQUEST_MUSICLIST_TYPE.BASIC || GlobalData.Instance.g_eRequestMusiclistBasicType == MUSIC_LIST_TYPE.FREE)
		{
			if (GlobalData.Instance.g_eRequestMusiclistType == GlobalEnum.REQUEST_MUSICLIST_TYPE.FILTER)
			{
				return;
			}
			int index = 0;
			switch (GlobalData.Instance.g_eRequestMusiclistType)
			{
			case GlobalEnum.REQUEST_MUSICLIST_TYPE.BASIC:
				index = 0;
				break;
			case GlobalEnum.REQUEST_MUSICLIST_TYPE.BOUGHT:
				index = 1;
				break;
			case GlobalEnum.REQUEST_MUSICLIST_TYPE.HIDDEN:
				index = 2;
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
			GlobalData.Instance.g_eRequestMusiclistBasicType = MUSIC_LIST_TYPE.FREE;
			break;
		case 1:
			GlobalData.Instance.g_eRequestMusiclistType = GlobalEnum.REQUEST_MUSICLIST_TYPE.BOUGHT;
			break;
		case 2:
			GlobalData.Instance.g_eRequestMusiclistType = GlobalEnum.REQUEST_MUSICLIST_TYPE.HIDDEN;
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
