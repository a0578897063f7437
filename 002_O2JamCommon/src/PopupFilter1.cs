/// <summary>
/// Genre filter popup mapping ORIGINAL, CLASSIC, POPSTAGE and KPOP to indices 0 through 3. Init
/// highlights a button only when the current request type is FILTER, so after a basic, bought or
/// hidden list is chosen, no button is marked; a genre not in the switch falls back to index 0. A
/// click calls RefreshFilter before setting the request type to FILTER and storing the genre, so
/// the order matters if RefreshFilter resets those values. Indices beyond 3 change nothing but
/// still refresh the buttons, leaving none selected.
/// </summary>
public class PopupFilter1 : PopupBase
{
	public PackedSprite[] m_imgText = new PackedSprite[4];

	public UIButton[] m_Button = new UIButton[4];

	public override void Init(delegateOnClicked handler)
	{
		base.Init(handler);
		if (GlobalData.Instance.g_eRequestMusiclistType == GlobalEnum.REQUEST_MUSICLIST_TYPE.FILTER)
		{
			int index = 0;
			switch (GlobalData.Instance.g_eRequestMusiclistFilterType)
			{
			case MUSIC_LIST_FILTER_TYPE.ORIGINAL:
				index = 0;
				break;
			case MUSIC_LIST_FILTER_TYPE.CLASSIC:
				index = 1;
				break;
			case MUSIC_LIST_FILTER_TYPE.POPSTAGE:
				index = 2;
				break;
			case MUSIC_LIST_FILTER_TYPE.KPOP:
				index = 3;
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
			GlobalData.Instance.g_eRequestMusiclistType = GlobalEnum.REQUEST_MUSICLIST_TYPE.FILTER;
			GlobalData.Instance.g_eRequestMusiclistFilterType = MUSIC_LIST_FILTER_TYPE.ORIGINAL;
			break;
		case 1:
			GlobalData.Instance.g_eRequestMusiclistType = GlobalEnum.REQUEST_MUSICLIST_TYPE.FILTER;
			GlobalData.Instance.g_eRequestMusiclistFilterType = MUSIC_LIST_FILTER_TYPE.CLASSIC;
			break;
		case 2:
			GlobalData.Instance.g_eRequestMusiclistType = GlobalEnum.REQUEST_MUSICLIST_TYPE.FILTER;
			GlobalData.Instance.g_eRequestMusiclistFilterType = MUSIC_LIST_FILTER_TYPE.POPSTAGE;
			break;
		case 3:
			GlobalData.Instance.g_eRequestMusiclistType = GlobalEnum.REQUEST_MUSICLIST_TYPE.FILTER;
			GlobalData.Instance.g_eRequestMusiclistFilterType = MUSIC_LIST_FILTER_TYPE.KPOP;
			break;
		}
		UpdateSelect(index);
	}

	private void UpdateSelect(int index)
	{
		for (int i = 0; i < 4; i++)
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
