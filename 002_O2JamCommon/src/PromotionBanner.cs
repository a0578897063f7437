using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Promotion popup. It opens from a given position, flips between entries, and either opens an
/// entry's URL or starts its song.
/// </summary>
public class PromotionBanner : UnityBehaviour
{
	public ImageLoader			m_ImageLoader;
	
	public UIButton				m_CloseBtn;	// to close the banner
	public UIButton				m_PrevBtn;	// to show previous banner
	public UIButton				m_NextBtn;	// to show next banner
	public UIButton				m_PlayBtn;	// to play music infomation's music
	
	public string				m_openSoundName;
	public string				m_closeSoundName;
	public string				m_startSoundName;
	public string				m_slideSoundName;
	private bool				mIsOpen;		// is active this gameObject
	private int					mCurrentInfoIndex;	// current information index
	private bool				mBlockClicked;	// if true the action can't be performed.	
	private List<L_Promotions>	m_promotionList;
	private Vector3				mAnimPosition;	// to position when closed.
	private bool				mIsAnimation;	// to check if the animation is now playing.
	public bool IsOpen
	{
		get
		{
			return mIsOpen;
		}
	}
	
	/// <summary>
	/// to initialize
	/// </summary>
	/// <param name='promotionList'>music information list</param>
	public void Initialize(List<L_Promotions> promotionList)
	{
		// Handlers are registered only while the banner is closed. Calling this again adds the
		// delegates again.
		if (mIsOpen)
			return;
			
		this.m_CloseBtn.SetValueChangedDelegate(OnCloseClicked);
		this.m_PrevBtn.SetValueChangedDelegate(OnPrevClicked);
		this.m_NextBtn.SetValueChangedDelegate(OnNextClicked);
		this.m_PlayBtn.SetValueChangedDelegate(OnPlayClicked);
		
		UIButton bgBtn;
		bgBtn = this.gameObject.GetComponent<UIButton>();
		// The background button on this object also closes the banner.
		bgBtn.SetValueChangedDelegate(OnCloseClicked);
		
		this.m_promotionList = promotionList;
	}
	
	/// <summary>
	/// to active this gameObject.
	/// </summary>
	/// <param name='CurrentInfoIndex'>start index</param>
	/// <param name='position'>position when deactivated </param>
	public void Active(int CurrentInfoIndex, Vector3 position)
	{
		if (this.mIsAnimation)
			return;
			
		if (mIsOpen)
			return;

		// Input stays blocked from here until OnDeactiveAnimEnd, after the close animation.
		GUI_Main.Instance.BlockInput(true);
		this.gameObject.SetActiveRecursively(true);
		// Navigation buttons stay hidden until OnActiveAnimEnd, so nothing can be clicked
		// mid-animation.
		this.m_CloseBtn.gameObject.active = false;
		this.m_PrevBtn.gameObject.active = false;
		this.m_NextBtn.gameObject.active = false;
		this.m_PlayBtn.gameObject.active = false;
		PB_Audio.PlaySound(m_openSoundName);
		mIsOpen = true;
		mCurrentInfoIndex = CurrentInfoIndex;
		mIsAnimation = true;
		float zValue = this.gameObject.transform.localScale.z;
		AnimateScale.Do(
			this.gameObject
			, EZAnimation.ANIM_MODE.To
			, new Vector3(0,0,zValue)
			, new Vector3(1,1,zValue)
			, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ElasticOut)
			, 0.5f );
		
		// The start position is saved so that Close can animate back to the same place.
		mAnimPosition = position;
		Vector3 fromPos = this.transform.localPosition;
		fromPos.x = mAnimPosition.x;
		fromPos.y = mAnimPosition.y;
		Vector3 toPos = this.transform.localPosition;
		toPos.x = 0;
		toPos.y = 0;
		AnimatePosition.Do(
			this.gameObject
			, EZAnimation.ANIM_MODE.To
			, fromPos
			, toPos
			, false
			, false
			, true
			, true
			, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ElasticOut)
			, 0.5f );		
		
		// Only the rotation animation carries the end callback. All three animations run for 0.5s,
		// so it marks the end of the open.
		AnimateRotation.Do(
			this.gameObject
			, EZAnimation.ANIM_MODE.To
			, new Vector3(-360,0,0)
			, Vector3.zero
			, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ElasticOut)
			, 0.5f
			, 0.0f
			, null
			, OnActiveAnimEnd);
	
		
	}
	
	/// <summary>
	/// Raises the active animation end event.
	/// </summary>
	/// <param name='anim'>EZAnimation</param>
	private void OnActiveAnimEnd(EZAnimation anim)
	{
		mIsAnimation = false;
		this.DownloadImage();
		this.m_CloseBtn.gameObject.active = true;
		
		if(mCurrentInfoIndex == 0)
			this.m_PrevBtn.gameObject.active = false;
		else
			this.m_PrevBtn.gameObject.active = true;
		
		// With a single entry, both Prev and Next are hidden because index 0 is also the last
		// index.
		if(mCurrentInfoIndex == (this.m_promotionList.Count-1))
			this.m_NextBtn.gameObject.active = false;
		else
			this.m_NextBtn.gameObject.active = true;
		
		this.m_PlayBtn.gameObject.active = true;
		
	}
	
	/// <summary>
	/// Downloads the image from membership information.
	/// </summary>
	private void DownloadImage()
	{
		// The index range is checked here because Active takes any start index from the caller.
		if (mCurrentInfoIndex < 0 || mCurrentInfoIndex >= m_promotionList.Count)
		{
			return;
		}
		
		if (!mIsOpen)
			return;

		// The image is reloaded only when the loader holds a different asset key.
		if(m_ImageLoader.GetKey() != m_promotionList[mCurrentInfoIndex].asset_idx)
		{
			m_ImageLoader.gameObject.SetActiveRecursively(true);
			m_ImageLoader.SetImage(m_promotionList[mCurrentInfoIndex].asset_idx,
					DownloadData.DATA_TYPE.Information);
			
		}
		
	}
	
	/// <summary>
	/// refresh the banner with deactive and active.
	/// </summary>
	public void Refresh()
	{
		if(mIsAnimation)
			return;
		
		// This replays the flip on the current entry without changing the index. mBlockClicked
		// stays true until onFlipAnimationEnded.
		PB_Audio.PlaySound(m_slideSoundName);
		

		this.m_ImageLoader.gameObject.SetActiveRecursively(false);
		mIsAnimation = true;
		AnimateRotation.Do(
			this.gameObject
			, EZAnimation.ANIM_MODE.To
			, Vector3.zero
			, new Vector3(0,360,0)
			, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.QuadEaseInOut)
			, 0.5f
			, 0.0f
			, null
			, onFlipAnimationEnded);
	
		this.m_CloseBtn.gameObject.active = false;
		this.m_PrevBtn.gameObject.active = false;
		this.m_NextBtn.gameObject.active = false;
		this.m_PlayBtn.gameObject.active = false;
		this.mBlockClicked = true;
		
	}
	
	/// <summary>
	/// Raises the close clicked event.
	/// </summary>
	/// <param name='obj'>IUIObject</param>
	private void OnCloseClicked(IUIObject obj)
	{
		if (mBlockClicked || mIsAnimation)
			return;
		
		this.mBlockClicked = true;
		Close();
		
		PB_Audio.PlaySound(m_closeSoundName);
		return;
	}
	
	/// <summary>
	/// Raises the previous clicked event.
	/// if reach to min index not working
	/// </summary>
	/// <param name='obj'>IUIObject</param>
	private void OnPrevClicked(IUIObject obj)
	{
		// The index changes before the flip starts, so the flip-end callback sets up buttons and
		// the image for the new entry.
		if (mCurrentInfoIndex > 0)
		{
			PB_Audio.PlaySound(m_slideSoundName);
			mCurrentInfoIndex--;
			this.m_ImageLoader.gameObject.SetActiveRecursively(false);
			mIsAnimation = true;
			// Prev rotates +360 on y and Next rotates -360, so the two flip in opposite
			// directions.
			AnimateRotation.Do(
				this.gameObject
				, EZAnimation.ANIM_MODE.To
				, Vector3.zero
				, new Vector3(0,360,0)
				, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.QuadEaseInOut)
				, 0.5f
				, 0.0f
				, null
				, onFlipAnimationEnded);
		
			this.m_CloseBtn.gameObject.active = false;
			this.m_PrevBtn.gameObject.active = false;
			this.m_NextBtn.gameObject.active = false;
			this.m_PlayBtn.gameObject.active = false;
			this.mBlockClicked = true;
		
		}
	}
	
	/// <summary>
	/// Raises the next clicked event.
	/// if reach to max index not working.
	/// </summary>
	/// <param name='obj'>IUIObject</param>
	private void OnNextClicked(IUIObject obj)
	{
		if (mCurrentInfoIndex < (m_promotionList.Count-1))
		{
			PB_Audio.PlaySound(m_slideSoundName);
			mCurrentInfoIndex++;
			this.m_ImageLoader.gameObject.SetActiveRecursively(false);
			mIsAnimation = true;
			AnimateRotation.Do(
				this.gameObject
				, EZAnimation.ANIM_MODE.To
				, Vector3.zero
				, new Vector3(0,-360,0)
				, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.QuadEaseInOut)
				, 0.5f
				, 0.0f
				, null
				, onFlipAnimationEnded);
		
			this.m_CloseBtn.gameObject.active = false;
			this.m_PrevBtn.gameObject.active = false;
			this.m_NextBtn.gameObject.active = false;
			this.m_PlayBtn.gameObject.active = false;
			this.mBlockClicked = true;
		
		}
	}
	
	/// <summary>
	/// Raises the play clicked event.
	/// open the web page by URL that is written in music information.
	/// </summary>
	/// <param name='obj'>IUIObject</param>
	private void OnPlayClicked(IUIObject obj)
	{
		// Both flags are checked because mBlockClicked is still false while the open animation
		// runs.
		if (mIsAnimation)
			return;
		
		if (mBlockClicked)
			return;
		
		if (mCurrentInfoIndex < 0 || mCurrentInfoIndex >= m_promotionList.Count)
		{
			Debug.LogWarning("OnPlayClicked : invalid current music info index:" + mCurrentInfoIndex + " count:" + m_promotionList.Count);
			return;
		}
		PB_Audio.PlaySound(m_startSoundName);
		mBlockClicked = true;

		// These globals are reset before leaving, whichever branch runs.
		GlobalData.Instance.g_SavedMusicListState.Clear();
		GlobalData.Instance.g_PrevMenuIsMyAlbum = false;
		
		// A URL that is null, empty, or a single space counts as no link, and the entry is handed
		// to the main contents as a song to start.
		if(!string.IsNullOrEmpty(m_promotionList[mCurrentInfoIndex].url_idx) && m_promotionList[mCurrentInfoIndex].url_idx != " ")
		{
				Application.OpenURL(m_promotionList[mCurrentInfoIndex].url_idx);
		}
		else
		{
			GlobalData.Instance.m_promotionBanner = m_promotionList[mCurrentInfoIndex];
			GlobalData.Instance.g_SelectedHome = GlobalEnum.HomeSub.Start;
			GUI_Main.Instance.ActiveGUI(GlobalEnum.GUIType.MainContents, false);
		}
		this.Close();
		
		
	}
	
	/// <summary>
	/// close this gameObject.
	/// </summary>
	public void Close()
	{
		// This overload refuses to close during an animation. Close(bool) itself does not check
		// mIsAnimation.
		if (this.mIsAnimation)
			return;
			
		this.Close(false);
	}
	
	/// <summary>
	/// close this gameObject
	/// </summary>
	/// <param name='noAnimation'>if true, close immediately</param>
	public void Close(bool noAnimation)
	{
		// The noAnimation flag is not read. Closing always animates for 0.5s.
		if (!mIsOpen)
			return;
		
		mIsOpen = false;
		// The index resets to 0 so that the next Active call starts from whatever index the caller
		// passes.
		mCurrentInfoIndex = 0;
		mIsAnimation = true;
		float zValue = this.gameObject.transform.localScale.z;
		AnimateScale.Do(
			this.gameObject
			, EZAnimation.ANIM_MODE.To
			, new Vector3(1,1,zValue)
			, new Vector3(0,0,zValue)
			, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.QuadEaseIn)
			, 0.5f );
		
		Vector3 fromPos = this.transform.localPosition;
		Vector3 toPos = this.transform.localPosition;
		toPos.x = mAnimPosition.x;
		toPos.y = mAnimPosition.y;
		AnimatePosition.Do(
			this.gameObject
			, EZAnimation.ANIM_MODE.To
			, fromPos
			, toPos
			, false
			, false
			, true
			, true
			, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.QuadEaseIn)
			, 0.5f );		
		AnimateRotation.Do(
			this.gameObject
			, EZAnimation.ANIM_MODE.To
			, Vector3.zero
			, new Vector3(-360,0,0)
			, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.QuadEaseIn)
			, 0.5f
			, 0.0f
			, null
			, OnDeactiveAnimEnd);
	
		
	}
	
	/// <summary>
	/// Handles the on FLip animation ended event.
	/// Active animation end is executed.
	/// </summary>
	/// <param name='anim'>EZAnimation</param>
	protected void onFlipAnimationEnded(EZAnimation anim)
	{
		mIsAnimation = false;
		this.m_CloseBtn.gameObject.active = true;
		if (mCurrentInfoIndex == 0)
			this.m_PrevBtn.gameObject.active = false;
		else
			this.m_PrevBtn.gameObject.active = true;
		
		if (mCurrentInfoIndex == (m_promotionList.Count-1))
			this.m_NextBtn.gameObject.active = false;
		else
			this.m_NextBtn.gameObject.active = true;
		
		this.m_PlayBtn.gameObject.active = true;
		
		// Clicks are re-enabled only after the flip ends, pairing with the mBlockClicked = true
		// set when the flip started.
		mBlockClicked = false;
		
		DownloadImage();
	}
	
	/// <summary>
	/// Raises the deactive animation end event.
	/// </summary>
	/// <param name='anim'>EZAnimation</param>
	private void OnDeactiveAnimEnd(EZAnimation anim)
	{
		mIsAnimation = false;
		// The click block set by OnCloseClicked or OnPlayClicked is cleared here, so the banner
		// can be reopened cleanly.
		mBlockClicked = false;
		this.m_ImageLoader.Close();
		GUI_Main.Instance.BlockInput(false);
		this.gameObject.SetActiveRecursively(false);
		
		Debug.Log("$!@$!@$!@@!$@$!@!$ OnDeactiveAnimEnd    !$@$!@!@$!@$@!$");
	}
	
}
