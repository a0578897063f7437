/*
 * Drives a popup panel that shows the songs of one album. Active plays an open sound, locks input
 * on the main and sub menus, and runs scale, position and rotation tweens on m_Panel. When the
 * rotation ends, OnActiveAnimEnd unlocks input and calls RequestMusicInfo. That request fires once
 * per open, and only after the animation and both menu activations report done; the reply arrives
 * through SetMusicList or SetMyAlbumMusicList, which fill mMusicList and call the ActiveDetail
 * hook. Close reverses the tweens, and OnDeactiveAnimEnd clears the list and hides the object.
 * SavedData snapshots the list and selection so the panel can reopen without a new request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MusicSelectBase : UnityBehaviour
{
	/// <summary>
	/// Pairs one song record with the album index it is listed under. SetMyAlbumMusicList takes
	/// that index from each record, while SetMusicList takes it from its album_idx argument.
	/// </summary>
	public class MusicInfoData
	{
		public int AlbumIndex;

		public _GetMusicInfobyAlbumIDX MusicInfo;
	}

	/// <summary>
	/// Snapshot filled by CloseWithSavedPrevData and read back by RefreshSavedData, ActiveSavedData
	/// and ActiveSavedDataAlbumList. An nMusicIndex of -1 makes MusicSelectLock.UpdateMusicInfo
	/// skip its song lookup.
	/// </summary>
	public class SavedData
	{
		public int mSavedCurrentInfoIndex;

		public int mSavedAlbumIndex;

		/// <summary>
		/// Filled with GetRange, which makes a shallow copy: the list is separate, but the
		/// MusicInfoData records are shared with the panel.
		/// </summary>
		public List<MusicInfoData> mSavedMusicList = new List<MusicInfoData>();

		public Vector3 mSavedAnimPosition = Vector3.zero;

		public bool bIsAlbum;

		public int nMusicIndex = -1;
	}

	public delegate void delegateStoreClick(IUIObject obj);

	public delegate void delegateRequestInfo(int albumIndex);

	public delegate void deleagteCloseClickedHandler();

	public delegate void delegateOnMusicPlay(SavedData saveddata);

	public delegate void deleagtePurchaseEnable(int _nAlbumIndex, int _nMusicIndex, byte _bPurchaseType);

	public string m_openSoundName;

	public string m_closeSoundName;

	public string m_startSoundName;

	public string m_slideSoundName;

	public GameObject m_Panel;

	[HideInInspector]
	public MenuContentsBase mContents;

	public PackedSprite m_LoadingDetailIndicator;

	public ImageLoader m_ImageLoader;

	protected MusicSelectBase.delegateStoreClick mStoreClick;

	protected delegateRequestInfo mRequestInfoHandler;

	protected deleagteCloseClickedHandler mOnCloseClickedHandler;

	protected deleagtePurchaseEnable mOnPurchaseEnableHandler;

	protected delegateOnMusicPlay mOnMusicPlayHandler;

	/// <summary>
	/// Position in mMusicList of the song on display. Close and each list fill reset it to 0, and
	/// DownloadImage and GetMusicInfo range-check it before reading.
	/// </summary>
	protected int mCurrentInfoIndex;

	protected List<MusicInfoData> mMusicList = new List<MusicInfoData>();

	protected int mAlbumIndex;

	protected int mMyAlbumIndex;

	protected Vector3 mAnimPosition = Vector3.zero;

	/// <summary>
	/// Home position, captured on the first Active after mbDefPosition is set. Later Active calls
	/// snap back to it, and ScreenInOut slides relative to it.
	/// </summary>
	protected Vector3 mDefPosition = Vector3.zero;

	/// <summary>
	/// Gates for RequestMusicInfo. The two menu flags start true when Active is told not to wait,
	/// mActiveAnimDone is set by the open tween, and mRequestDone limits the request to one per
	/// open. Close resets all four.
	/// </summary>
	protected bool mMainMenuDone;

	protected bool mSubMenuDone;

	protected bool mActiveAnimDone;

	protected bool mRequestDone;

	protected bool mbDefPosition;

	protected bool mIsOpen;

	protected bool m_bIsAlbum = true;

	/// <summary>
	/// -1 means no specific song was asked for; Active and the saved-data paths overwrite it.
	/// </summary>
	protected int m_nMusicIndex = -1;

	public int CurrentInfoIndex
	{
		get
		{
			return mCurrentInfoIndex;
		}
	}

	public int CurrentMyAlbumIndex
	{
		get
		{
			return mMyAlbumIndex;
		}
		set
		{
			mMyAlbumIndex = value;
		}
	}

	public int AlbumIndex
	{
		get
		{
			return mAlbumIndex;
		}
	}

	public Vector3 DefPosition
	{
		get
		{
			return mDefPosition;
		}
	}

	public virtual void Initialize()
	{
	}

	/// <summary>
	/// Paired with DoOnDisable, so the purchase-ack handler is registered only while this component
	/// is enabled.
	/// </summary>
	protected override void DoOnEnable()
	{
		base.DoOnEnable();
		BRIVONOR.Singleton<NetworkHandler>.Instance.Add_G2C_Handler<G2C_PurchaseMusicAck>(OnG2C_PurchaseMusicAck);
	}

	protected override void DoOnDisable()
	{
		base.DoOnDisable();
		BRIVONOR.Singleton<NetworkHandler>.Instance.Remove_G2C_Handler<G2C_PurchaseMusicAck>(OnG2C_PurchaseMusicAck);
	}

	/// <summary>
	/// Completion callback of the opening rotation tween. If the list has not arrived yet,
	/// DownloadImage finds the index out of range and does nothing. If a menu is still pending,
	/// RequestMusicInfo waits for the later activation callback.
	/// </summary>
	protected virtual void OnActiveAnimEnd(EZAnimation anim)
	{
		Debug.Log("C");
		mActiveAnimDone = true;
		RequestMusicInfo();
		mContents.mMainMenuInstance.EnableInputAll(true);
		mContents.mSubMenuInstance.EnableInputAll(true);
		DownloadImage();
		if (BRIVONOR.Singleton<NetworkData>.Instance.ADPopcorn)
		{
			PBN_AD_Helper.Instance.ShowAD(PBN_AD_Helper.eType.STORE);
		}
	}

	/// <summary>
	/// Loads the art for the current song. It skips when the index is out of range, and it skips
	/// when the loader already holds that album_asset_idx, so moving between songs of one album
	/// does not reload the image.
	/// </summary>
	protected void DownloadImage()
	{
		if (mCurrentInfoIndex < 0 || mCurrentInfoIndex >= mMusicList.Count)
		{
			return;
		}
		MusicInfoData musicInfoData = mMusicList[mCurrentInfoIndex];
		_GetMusicInfobyAlbumIDX musicInfo = musicInfoData.MusicInfo;
		if (m_ImageLoader.GetKey() != musicInfo.album_asset_idx)
		{
			m_ImageLoader.gameObject.SetActiveRecursively(true);
			m_ImageLoader.SetImage(musicInfo.album_asset_idx, DownloadData.DATA_TYPE.Information);
		}
	}

	public void Active(int albumIndex, Vector3 position, delegateRequestInfo requestHandler, deleagteCloseClickedHandler closeHandler, delegateOnMusicPlay playHandler, bool _bIsAlbum, int _nMusicIndex)
	{
		Active(albumIndex, position, requestHandler, closeHandler, playHandler, _bIsAlbum, _nMusicIndex, false, false);
	}

	public virtual void Active(int albumIndex, Vector3 position, delegateRequestInfo requestHandler, deleagteCloseClickedHandler closeHandler, delegateOnMusicPlay playHandler, bool _bIsAlbum, int _nMusicIndex, bool bWaitMainMenuActive, bool bWaitSubMenuActive)
	{
		PB_Audio.PlaySound(m_openSoundName);
		mContents.mMainMenuInstance.EnableInputAll(false);
		mContents.mSubMenuInstance.EnableInputAll(false);
		mIsOpen = true;
		// Passing false for a wait flag marks that menu done at once, so the info request then
		// waits only on the open animation.
		mMainMenuDone = !bWaitMainMenuActive;
		mSubMenuDone = !bWaitSubMenuActive;
		// The first call after Initialize records the scene position as home. Later calls move the
		// object back there first, because ScreenInOut may have moved it.
		if (mbDefPosition)
		{
			mbDefPosition = false;
			mDefPosition = base.transform.position;
		}
		else
		{
			base.transform.position = mDefPosition;
		}
		mAnimPosition = position;
		mAlbumIndex = albumIndex;
		m_bIsAlbum = _bIsAlbum;
		m_nMusicIndex = _nMusicIndex;
		mRequestInfoHandler = requestHandler;
		mOnCloseClickedHandler = closeHandler;
		mOnMusicPlayHandler = playHandler;
		base.gameObject.SetActiveRecursively(true);
		// Grows x and y from 0 to 1 and keeps the panel's current z scale.
		float z = m_Panel.transform.localScale.z;
		AnimateScale.Do(m_Panel, EZAnimation.ANIM_MODE.By, new Vector3(0f, 0f, z), new Vector3(1f, 1f, z), EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ExponentialOut), 0.5f, 0f, null, null);
		// The start offset takes the caller's x and y and the end offset takes 0 and 0, both
		// keeping the current local z. The panel therefore travels from the opening point to its
		// resting spot.
		Vector3 localPosition = base.transform.localPosition;
		localPosition.x = mAnimPosition.x;
		localPosition.y = mAnimPosition.y;
		Vector3 localPosition2 = base.transform.localPosition;
		localPosition2.x = 0f;
		localPosition2.y = 0f;
		AnimatePosition.Do(m_Panel, EZAnimation.ANIM_MODE.By, localPosition, localPosition2, false, false, true, true, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ExponentialOut), 0.5f, 0f, null, null);
		// Only the rotation carries the completion callback. All three tweens last 0.5 s, so its
		// end marks the whole opening.
		AnimateRotation.Do(m_Panel, EZAnimation.ANIM_MODE.By, new Vector3(-360f, 0f, 0f), Vector3.zero, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ExponentialOut), 0.5f, 0f, null, OnActiveAnimEnd);
		// The loader stays hidden and the loading indicator plays until DownloadImage and
		// ActiveDetail take over.
		m_ImageLoader.gameObject.SetActiveRecursively(false);
		m_LoadingDetailIndicator.PlayAnim("Active");
	}

	/// <summary>
	/// Called from each of the three completion points, so whichever comes last sends the single
	/// request. Example: with bWaitSubMenuActive true, OnActiveAnimEnd finds mSubMenuDone false and
	/// returns; OnSubMenuActivation then sets it and the request is sent.
	/// </summary>
	protected void RequestMusicInfo()
	{
		if (mActiveAnimDone && mMainMenuDone && mSubMenuDone && !mRequestDone)
		{
			mRequestDone = true;
			mRequestInfoHandler(mAlbumIndex);
		}
	}

	public void ClearMusicIndex()
	{
		mMusicList.Clear();
	}

	/// <summary>
	/// Removes the selected song, then sends the first ten remaining songs' music_idx values as the
	/// album's slots, with 0 for empty slots. Example: with 3 songs and index 1 removed, slots 1
	/// and 2 get the two remaining ids and slots 3 to 10 get 0. An empty list returns without
	/// sending anything.
	/// </summary>
	public void DeleteCurrentMusicIndex()
	{
		if (mMusicList.Count <= 0)
		{
			return;
		}
		for (int i = 0; i < mMusicList.Count; i++)
		{
			if (i == mCurrentInfoIndex)
			{
				mMusicList.RemoveAt(i);
			}
		}
		C2G_SetMyAlbumMusicList c2G_SetMyAlbumMusicList = new C2G_SetMyAlbumMusicList();
		c2G_SetMyAlbumMusicList.myalbum_idx = mAlbumIndex;
		c2G_SetMyAlbumMusicList.slot1_music_idx = ((mMusicList.Count < 1) ? 0 : mMusicList[0].MusicInfo.music_idx);
		c2G_SetMyAlbumMusicList.slot2_music_idx = ((mMusicList.Count < 2) ? 0 : mMusicList[1].MusicInfo.music_idx);
		c2G_SetMyAlbumMusicList.slot3_music_idx = ((mMusicList.Count < 3) ? 0 : mMusicList[2].MusicInfo.music_idx);
		c2G_SetMyAlbumMusicList.slot4_music_idx = ((mMusicList.Count < 4) ? 0 : mMusicList[3].MusicInfo.music_idx);
		c2G_SetMyAlbumMusicList.slot5_music_idx = ((mMusicList.Count < 5) ? 0 : mMusicList[4].MusicInfo.music_idx);
		c2G_SetMyAlbumMusicList.slot6_music_idx = ((mMusicList.Count < 6) ? 0 : mMusicList[5].MusicInfo.music_idx);
		c2G_SetMyAlbumMusicList.slot7_music_idx = ((mMusicList.Count < 7) ? 0 : mMusicList[6].MusicInfo.music_idx);
		c2G_SetMyAlbumMusicList.slot8_music_idx = ((mMusicList.Count < 8) ? 0 : mMusicList[7].MusicInfo.music_idx);
		c2G_SetMyAlbumMusicList.slot9_music_idx = ((mMusicList.Count < 9) ? 0 : mMusicList[8].MusicInfo.music_idx);
		c2G_SetMyAlbumMusicList.slot10_music_idx = ((mMusicList.Count < 10) ? 0 : mMusicList[9].MusicInfo.music_idx);
		BRIVONOR.Singleton<Network>.Instance.SendPacket(c2G_SetMyAlbumMusicList);
	}

	public void CloseNoAnimation()
	{
		Close(noAnimation: true);
	}

	/// <summary>
	/// The snapshot has to be taken before Close: Close resets mCurrentInfoIndex, and
	/// OnDeactiveAnimEnd clears mMusicList. The GetRange copy keeps the saved list from being
	/// emptied by that Clear.
	/// </summary>
	public SavedData CloseWithSavedPrevData()
	{
		SavedData savedData = new SavedData();
		savedData.mSavedMusicList = mMusicList.GetRange(0, mMusicList.Count);
		savedData.mSavedCurrentInfoIndex = mCurrentInfoIndex;
		savedData.mSavedAlbumIndex = mAlbumIndex;
		savedData.mSavedAnimPosition = mAnimPosition;
		savedData.bIsAlbum = m_bIsAlbum;
		savedData.nMusicIndex = m_nMusicIndex;
		Close(noAnimation: false);
		return savedData;
	}

	public void Close()
	{
		Close(noAnimation: false);
	}

	/// <summary>
	/// Does nothing when the panel is not open, so repeated calls are harmless. It resets the
	/// request gates and the selection, then either finishes at once or plays the opening tweens in
	/// reverse with ExponentialIn easing.
	/// </summary>
	public void Close(bool noAnimation)
	{
		if (mIsOpen)
		{
			Debug.Log("************************************************ Close ");
			mIsOpen = false;
			mMainMenuDone = false;
			mSubMenuDone = false;
			mActiveAnimDone = false;
			mRequestDone = false;
			mCurrentInfoIndex = 0;
			if (noAnimation)
			{
				OnDeactiveAnimEnd(null);
				return;
			}
			// Input stays locked during the closing animation and is restored in
			// OnDeactiveAnimEnd.
			mContents.mMainMenuInstance.EnableInputAll(false);
			mContents.mSubMenuInstance.EnableInputAll(false);
			float z = m_Panel.transform.localScale.z;
			AnimateScale.Do(m_Panel, EZAnimation.ANIM_MODE.By, new Vector3(1f, 1f, z), new Vector3(0f, 0f, z), EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ExponentialIn), 0.5f, 0f, null, null);
			// The start offset is the current position and the end offset is the opening point in
			// x and y, so the panel travels back toward where it came from.
			Vector3 localPosition = base.transform.localPosition;
			Vector3 localPosition2 = base.transform.localPosition;
			localPosition2.x = mAnimPosition.x;
			localPosition2.y = mAnimPosition.y;
			AnimatePosition.Do(m_Panel, EZAnimation.ANIM_MODE.By, localPosition, localPosition2, false, false, true, true, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ExponentialIn), 0.5f, 0f, null, null);
			AnimateRotation.Do(m_Panel, EZAnimation.ANIM_MODE.By, Vector3.zero, new Vector3(-360f, 0f, 0f), EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ExponentialIn), 0.5f, 0f, null, OnDeactiveAnimEnd);
		}
	}

	/// <summary>
	/// Also reached directly, with a null animation, from Close(true).
	/// </summary>
	protected virtual void OnDeactiveAnimEnd(EZAnimation anim)
	{
		mMusicList.Clear();
		m_ImageLoader.Close();
		// A failure here is caught and logged, so the input re-enable and the ad close below still
		// run.
		try
		{
			base.gameObject.SetActiveRecursively(false);
		}
		catch (Exception)
		{
			Debug.Log("MusicSelect gameObject MissingReference");
		}
		mContents.mMainMenuInstance.EnableInputAll(true);
		mContents.mSubMenuInstance.EnableInputAll(true);
		if (BRIVONOR.Singleton<NetworkData>.Instance.ADPopcorn)
		{
			PBN_AD_Helper.Instance.CloseAD(PBN_AD_Helper.eType.STORE);
		}
	}

	/// <summary>
	/// Unblocks GUI input for every ack. For the two return codes checked, it opens an alert whose
	/// texts depend on the current song's purchase_type: 1 picks the coin strings, and any other
	/// value picks the gem strings.
	/// </summary>
	protected virtual void OnG2C_PurchaseMusicAck(G2C_PurchaseMusicAck packet)
	{
		GUI_Main.Instance.BlockInput(false, false, true);
		if (packet.return_code == 90002 || packet.return_code == 90003)
		{
			string empty = string.Empty;
			string empty2 = string.Empty;
			if (mMusicList[CurrentInfoIndex].MusicInfo.purchase_type == 1)
			{
				empty = GlobalData.GetString(StringDataEnum.ShopText.SHOP_COINFailed);
				empty2 = GlobalData.GetString(StringDataEnum.ShopText.SHOP_MUSIC_COINFailed);
			}
			else
			{
				empty = GlobalData.GetString(StringDataEnum.ShopText.SHOP_GEMFailed);
				empty2 = GlobalData.GetString(StringDataEnum.ShopText.SHOP_MUSIC_GEMFailed);
			}
			PopupBackground popupBackground = GUI_Main.Instance.Popup(PopupControl.Kind.PurchaseAlert, OnPurchasePointAndGemClick);
			popupBackground.UpdateParam(2, GlobalData.GetString(StringDataEnum.UITEXT.ALERT), empty, empty2);
		}
	}

	/// <summary>
	/// Button index 1 preselects the store's coin main menu and the point or gem submenu that
	/// matches purchase_type, then raises mStoreClick if it is set. Other indices do nothing here.
	/// </summary>
	private void OnPurchasePointAndGemClick(int _nIndex, PopupControl.Kind _eKind)
	{
		if (_nIndex == 1)
		{
			GlobalData.Instance.g_eSelectedStoreMainmenu = GlobalEnum.MainMenus.STORE_Coin;
			if (mMusicList[CurrentInfoIndex].MusicInfo.purchase_type == 1)
			{
				GlobalData.Instance.g_eSelectedStoreSubmenu = GlobalEnum.SubMenus.STOREPOINTGEM_Point;
			}
			else
			{
				GlobalData.Instance.g_eSelectedStoreSubmenu = GlobalEnum.SubMenus.STOREPOINTGEM_Gem;
			}
			mStoreClick?.Invoke(null);
		}
	}

	public bool IsOpen()
	{
		return mIsOpen;
	}

	/// <summary>
	/// Slides the whole object in or out relative to mDefPosition over 0.3 s. In portrait the
	/// direction goes in the first axis argument, otherwise in the second; bLeft gives -1 and
	/// otherwise 1.
	/// </summary>
	public void ScreenInOut(bool screenIn, bool bLeft)
	{
		if (GlobalData.Instance.CurrentDisplay == ScreenOrientation.Portrait)
		{
			AnimateScreenInOut.Do(base.gameObject, bLeft ? (-1) : 1, 0f, screenIn, mDefPosition, ContentsControl.CONTENT_SIZE, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ExponentialOut), 0.3f, 0f, null, null);
		}
		else
		{
			AnimateScreenInOut.Do(base.gameObject, 0f, bLeft ? (-1) : 1, screenIn, mDefPosition, ContentsControl.CONTENT_SIZE, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ExponentialOut), 0.3f, 0f, null, null);
		}
	}

	/// <summary>
	/// Menu activation callback that may release the pending info request.
	/// </summary>
	public void OnSubMenuActivation()
	{
		Debug.Log("@@@@@@@@@@@@@@@@@@@@ OnSubMenuActivation() ");
		mSubMenuDone = true;
		RequestMusicInfo();
	}

	public void OnMainMenuActivation()
	{
		Debug.Log("@@@@@@@@@@@@@@@@@@@@ OnMainMenuActivation() ");
		mMainMenuDone = true;
		RequestMusicInfo();
	}

	/// <summary>
	/// Returns null and leaves albumIndex unchanged when the index is outside the list. Otherwise
	/// it writes the entry's album index through the ref.
	/// </summary>
	public _GetMusicInfobyAlbumIDX GetMusicInfo(ref int albumIndex)
	{
		if (mCurrentInfoIndex < 0 || mCurrentInfoIndex >= mMusicList.Count)
		{
			return null;
		}
		MusicInfoData musicInfoData = mMusicList[mCurrentInfoIndex];
		albumIndex = musicInfoData.AlbumIndex;
		Debug.Log("GetMusicInfo::albumIndex : " + albumIndex);
		return musicInfoData.MusicInfo;
	}

	/// <summary>
	/// Hook for subclasses to show details once mMusicList holds data. The base does nothing.
	/// </summary>
	public virtual void ActiveDetail()
	{
	}

	/// <summary>
	/// Restores a snapshot into the panel without animation or network request. It returns false
	/// and changes nothing when the album index is not positive, the list is empty, or the saved
	/// index falls outside the list.
	/// </summary>
	public bool RefreshSavedData(SavedData savedata)
	{
		Debug.Log("54545454 %$%$%$%$%$%$% RefreshSavedData");
		if (savedata.mSavedAlbumIndex <= 0 || savedata.mSavedMusicList.Count <= 0 || savedata.mSavedCurrentInfoIndex < 0 || savedata.mSavedCurrentInfoIndex >= savedata.mSavedMusicList.Count)
		{
			return false;
		}
		mAlbumIndex = savedata.mSavedAlbumIndex;
		// Copied again, so the caller's snapshot stays intact when this panel later clears its
		// list.
		mMusicList = savedata.mSavedMusicList.GetRange(0, savedata.mSavedMusicList.Count);
		mCurrentInfoIndex = savedata.mSavedCurrentInfoIndex;
		mAnimPosition = savedata.mSavedAnimPosition;
		m_nMusicIndex = savedata.nMusicIndex;
		m_ImageLoader.Close();
		m_ImageLoader.gameObject.SetActiveRecursively(false);
		ActiveDetail();
		return true;
	}

	/// <summary>
	/// Reopens from a snapshot after the same checks as RefreshSavedData. The list and index are
	/// set before Active, which keeps them. Setting mRequestDone stops RequestMusicInfo from asking
	/// the server again, and ActiveDetail runs while the open animation still plays.
	/// </summary>
	public void ActiveSavedData(delegateRequestInfo requestHandler, deleagteCloseClickedHandler closeHandler, delegateOnMusicPlay playHandler, deleagtePurchaseEnable handler, SavedData savedata)
	{
		if (savedata.mSavedAlbumIndex > 0 && savedata.mSavedMusicList.Count > 0 && savedata.mSavedCurrentInfoIndex >= 0 && savedata.mSavedCurrentInfoIndex < savedata.mSavedMusicList.Count)
		{
			mMusicList = savedata.mSavedMusicList.GetRange(0, savedata.mSavedMusicList.Count);
			mCurrentInfoIndex = savedata.mSavedCurrentInfoIndex;
			mOnPurchaseEnableHandler = handler;
			mRequestDone = true;
			Active(savedata.mSavedAlbumIndex, savedata.mSavedAnimPosition, requestHandler, closeHandler, playHandler, savedata.bIsAlbum, savedata.nMusicIndex, bWaitMainMenuActive: false, bWaitSubMenuActive: false);
			ActiveDetail();
		}
	}

	/// <summary>
	/// Identical to ActiveSavedData, except that it passes false for _bIsAlbum. MusicSelectLock
	/// then looks up nMusicIndex in the list.
	/// </summary>
	public void ActiveSavedDataAlbumList(delegateRequestInfo requestHandler, deleagteCloseClickedHandler closeHandler, delegateOnMusicPlay playHandler, deleagtePurchaseEnable handler, SavedData savedata)
	{
		if (savedata.mSavedAlbumIndex > 0 && savedata.mSavedMusicList.Count > 0 && savedata.mSavedCurrentInfoIndex >= 0 && savedata.mSavedCurrentInfoIndex < savedata.mSavedMusicList.Count)
		{
			mMusicList = savedata.mSavedMusicList.GetRange(0, savedata.mSavedMusicList.Count);
			mCurrentInfoIndex = savedata.mSavedCurrentInfoIndex;
			mOnPurchaseEnableHandler = handler;
			mRequestDone = true;
			Active(savedata.mSavedAlbumIndex, savedata.mSavedAnimPosition, requestHandler, closeHandler, playHandler, false, savedata.nMusicIndex, bWaitMainMenuActive: false, bWaitSubMenuActive: false);
			ActiveDetail();
		}
	}

	public int GetMusicListCount()
	{
		return mMusicList.Count;
	}

	/// <summary>
	/// Ignored when the panel closed before the reply arrived. It appends rather than replaces,
	/// tags each record with album_idx, selects entry 0 and hands off to ActiveDetail, even when
	/// the list is empty.
	/// </summary>
	public void SetMusicList(int album_idx, List<_GetMusicInfobyAlbumIDX> list, deleagtePurchaseEnable handler)
	{
		if (!mIsOpen)
		{
			return;
		}
		Debug.Log("((((((((((SetMusicList(int album_idx, List<_GetMusicInfobyAlbumIDX> list, deleagtePurchaseEnable handler) ");
		mOnPurchaseEnableHandler = handler;
		foreach (_GetMusicInfobyAlbumIDX item in list)
		{
			MusicInfoData musicInfoData = new MusicInfoData();
			musicInfoData.AlbumIndex = album_idx;
			musicInfoData.MusicInfo = item;
			mMusicList.Add(musicInfoData);
			Debug.Log("SetMusicList::data.AlbumIndex : " + album_idx);
		}
		mCurrentInfoIndex = 0;
		ActiveDetail();
	}

	public virtual void UpdateMusicInfo()
	{
	}

	/// <summary>
	/// Out-of-range indices are ignored and leave the selection unchanged.
	/// </summary>
	public void SelectAlbumList(int _nInfoIndex)
	{
		if (0 <= _nInfoIndex && _nInfoIndex < mMusicList.Count)
		{
			mCurrentInfoIndex = _nInfoIndex;
			UpdateMusicInfo();
		}
	}

	/// <summary>
	/// Same flow as SetMusicList, but each entry keeps its own album_idx, so a list with songs from
	/// several albums keeps every song's source album.
	/// </summary>
	public void SetMyAlbumMusicList(int myalbum_idx, List<_GetMusicInfobyMyAlbumIDX> list, deleagtePurchaseEnable handler)
	{
		if (!mIsOpen)
		{
			return;
		}
		Debug.Log("((((((((((SetMyAlbumMusicList(int myalbum_idx, List<_GetMusicInfobyMyAlbumIDX> list, deleagtePurchaseEnable handler)");
		mOnPurchaseEnableHandler = handler;
		foreach (_GetMusicInfobyMyAlbumIDX item in list)
		{
			MusicInfoData musicInfoData = new MusicInfoData();
			musicInfoData.AlbumIndex = item.album_idx;
			musicInfoData.MusicInfo = item;
			mMusicList.Add(musicInfoData);
			Debug.Log("SetMyAlbumMusicList::data.AlbumIndex : " + item.album_idx + " Tiltle : " + item.title + " Type : " + item.level);
		}
		mCurrentInfoIndex = 0;
		ActiveDetail();
	}
}
