/*
 * Panel variant for a locked song. It shows the artist and unlock condition of the selected entry,
 * and disables the main menu's add-favorite button while open, re-enabling it when this component
 * is disabled. Opening goes through the base Active with the detail area hidden until ActiveDetail
 * stops the loading indicator and fills the texts.
 */
using UnityEngine;

public class MusicSelectLock : MusicSelectBase
{
	public FT_Text m_txtArtist;

	public FT_Text m_txtUnlockTerm;

	public GameObject m_DetailInfo;

	public UIButton m_btnClose;

	private MainMenuButton m_addFavorite;

	protected override void DoOnEnable()
	{
		base.DoOnEnable();
	}

	protected override void DoOnDisable()
	{
		base.DoOnDisable();
		if (m_addFavorite != null)
		{
			m_addFavorite.ButtonDisabled = false;
		}
	}

	/// <summary>
	/// Must run before the first Active: it makes that call record the home position. It also wires
	/// both this object's button and the close button to OnCloseClicked.
	/// </summary>
	public override void Initialize()
	{
		mbDefPosition = true;
		UIButton component = base.gameObject.GetComponent<UIButton>();
		component.SetValueChangedDelegate(OnCloseClicked);
		m_btnClose.SetValueChangedDelegate(OnCloseClicked);
	}

	/// <summary>
	/// Ignored while already open, so a second call cannot restart the opening or rebind the
	/// handlers.
	/// </summary>
	public override void Active(int albumIndex, Vector3 position, delegateRequestInfo requestHandler, deleagteCloseClickedHandler closeHandler, delegateOnMusicPlay playHandler, bool _bIsAlbum, int _nMusicIndex, bool bWaitMainMenuActive, bool bWaitSubMenuActive)
	{
		if (!mIsOpen)
		{
			m_addFavorite = mContents.mMainMenuInstance.GetButton(GlobalEnum.MainMenus.SELECTMUSIC_AddFavorite);
			m_addFavorite.ButtonDisabled = true;
			base.Active(albumIndex, position, requestHandler, closeHandler, playHandler, _bIsAlbum, _nMusicIndex, bWaitMainMenuActive, bWaitSubMenuActive);
			m_DetailInfo.SetActiveRecursively(false);
		}
	}

	public override void UpdateMusicInfo()
	{
		if (mCurrentInfoIndex < 0 || mCurrentInfoIndex >= mMusicList.Count)
		{
			return;
		}
		// When opened for a single song rather than an album, selects the entry whose music_idx
		// matches. With no match, the current index stays as it was.
		if (!m_bIsAlbum && m_nMusicIndex != -1)
		{
			int count = mMusicList.Count;
			for (int i = 0; i < count; i++)
			{
				if (mMusicList[i].MusicInfo.music_idx == m_nMusicIndex)
				{
					mCurrentInfoIndex = i;
					break;
				}
			}
		}
		MusicInfoData musicInfoData = mMusicList[mCurrentInfoIndex];
		_GetMusicInfobyAlbumIDX musicInfo = musicInfoData.MusicInfo;
		m_txtArtist.SetText(musicInfo.music_artist_name);
		m_txtUnlockTerm.SetText(musicInfo.unlockCondition);
		DownloadImage();
	}

	public override void ActiveDetail()
	{
		Debug.LogError("MusicSelectLock _ ActiveDatail");
		m_LoadingDetailIndicator.StopAnim();
		m_LoadingDetailIndicator.gameObject.active = false;
		UpdateMusicInfo();
		m_DetailInfo.SetActiveRecursively(true);
	}

	/// <summary>
	/// Accepted only after both menus have reported activation and while the panel is open, so
	/// clicks during opening are dropped.
	/// </summary>
	private void OnCloseClicked(IUIObject obj)
	{
		if (mMainMenuDone && mSubMenuDone && mIsOpen)
		{
			Close();
			PB_Audio.PlaySound(m_closeSoundName);
			mOnCloseClickedHandler?.Invoke();
		}
	}
}
