using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Slideshow that fades one banner in at a time and rotates through them every m_fadeTime seconds.
/// </summary>
public class PromotionBannerList : UnityBehaviour
{
	public float					m_fadeTime = 6.0f;
	public string					m_bannerPrefab;
	private bool					mPlay = false;
	private float					m_currentTime = 0;
	private List<ImageLoader>		m_ImageLoader = null;
	private int						m_currentIndex;
	private bool					m_isAnimating;
	
	public bool Play
	{
		get
		{
			return mPlay;
		}
	}
	
	public int BannerCount
	{
		get
		{
			return m_ImageLoader.Count;
		}
	}
	
	public int CurrentIndex
	{
		get
		{
			return m_currentIndex;
		}
	}
	
	protected override void DoOnEnable()
	{
		// m_ImageLoader is created in DoAwake. This loop relies on Awake having run before
		// OnEnable, as Unity does for the same object.
		for (int i = 0; i < m_ImageLoader.Count; i++)
		{
			m_ImageLoader[i].gameObject.SetActiveRecursively(false);
		}
	}
	
	protected override void DoAwake()
	{
		m_ImageLoader = new List<ImageLoader>();
	}
	
	/// <summary>
	/// Determines whether this instance is empty.
	/// </summary>
	/// <returns>
	/// true if this instance is empty; otherwise, false.
	/// </returns>
	public bool IsEmpty()
	{
		if (m_ImageLoader == null)
			return true;
		
		if (m_ImageLoader.Count == 0)
			return true;
		
		return false;
	}

	public void Init()
	{
		// init
		for (int i = 0; i < m_ImageLoader.Count; i++)
		{
			GameObject obj = m_ImageLoader[i].gameObject;
			obj.transform.localEulerAngles = Vector3.zero;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;
		}
		
		EZCamera.Sort();
		
		mPlay = true;
		m_currentIndex = 0;
		// Starting at 1 keeps the first banner up for about 1 second plus the fade, rather than
		// the full m_fadeTime.
		m_currentTime = 1;
		FadeIn();
	}
	
	/// <summary>
	/// Adds the banner from music information list.
	/// </summary>
	/// <param name='promotionList'>
	/// Music information list.
	/// </param>
	public void AddBanner(List<L_Promotions> promotionList)
	{
		GameObject bannerPrefab = LocalizeManager.PrefabLoad(m_bannerPrefab);
		
		for(int i = 0; i<promotionList.Count; i++)
		{
			// Loaders are reused by index and created only for new entries. With a shorter list,
			// extra loaders are removed after this loop.
			if(m_ImageLoader.Count <= i)
			{
				GameObject newObj = GUI_Base.InstantiateScale(this.gameObject, bannerPrefab, Vector3.zero);
				newObj.transform.localEulerAngles = Vector3.zero;
				newObj.transform.localPosition = Vector3.zero;
				newObj.transform.localScale = Vector3.one;
				ImageLoader newLoader =  newObj.GetComponent<ImageLoader>();
				newLoader.SetImage(promotionList[i].asset_idx, DownloadData.DATA_TYPE.PlayBackground,true);
				newLoader.BeginDownload(); //이미지 요청 
				m_ImageLoader.Add(newLoader);
				
			}
			else
			{
				ImageLoader _Loader = m_ImageLoader[i].GetComponent<ImageLoader>();
				_Loader.SetImage(promotionList[i].asset_idx, DownloadData.DATA_TYPE.PlayBackground,true);
				_Loader.BeginDownload(); //이미지 요청 
			}
		}
		
		for (int i = m_ImageLoader.Count - 1; i >= promotionList.Count; i--)
		{
			UnityEngine.Object.Destroy(m_ImageLoader[i].gameObject);
			m_ImageLoader.RemoveAt(i);
		}
	}
	
	protected void Update()
	{
		try
		{
			DoUpdate();
		}
		catch(System.Exception exc)
		{
			UnityBehaviour.HandleException(exc);
		}
	}
	

	protected override void DoUpdate()
	{
		// if this object can't play or there is no banner, do nothing.
		if (!mPlay)
			return;
		
		if (m_ImageLoader.Count == 0)
			return;
		
		// The countdown pauses while a fade runs, so each banner shows for m_fadeTime plus the
		// 0.5s fades.
		if(m_isAnimating)
			return;
		
		m_currentTime -= Time.deltaTime;
		if(m_currentTime < 0)
		{
			m_currentTime = m_fadeTime;
			FadeOut();
		}
	}

	private void FadeIn()
	{
		if (!mPlay)
			return;
		
		if (m_isAnimating)
			return;
		
		//All disable
		for(int i=0; i<m_ImageLoader.Count; ++i)
		{
			m_ImageLoader[i].gameObject.SetActiveRecursively(false);
		}
		
		
		// All banners are turned off before this count check, so an empty list still ends up fully
		// hidden.
		if (m_ImageLoader.Count == 0)
			return;
		
		m_isAnimating = true;
		m_ImageLoader[m_currentIndex].gameObject.SetActiveRecursively(true);

		//이미지 요청 
		m_ImageLoader[m_currentIndex].BeginDownload();
		
		AnimateFadeAlpha.Do(
			m_ImageLoader[m_currentIndex].gameObject
			,EZAnimation.ANIM_MODE.To
			, 0
			, 1
			, false
			, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear)
			, 0.5f //Every time you change the time
			, 0.0f
			, null
			, OnFadeInAnimEnd
		);
				
	}
	
	private void FadeOut()
	{
		// if this object can't play or there is no banner, do nothing.
		if (!mPlay)
			return;
		
		if (m_isAnimating)
			return;
		
		if (m_ImageLoader.Count == 0)
			return;
		
		m_isAnimating = true;
		AnimateFadeAlpha.Do(m_ImageLoader[m_currentIndex].gameObject
			, EZAnimation.ANIM_MODE.To
			, 1
			, 0
			, false
			, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear)
			, 0.5f //Every time you change the time
			, 0.0f
			, null
			, OnFadeOutAnimEnd
		);		
	}
	
	/// <summary>
	/// Raises the fade in animation end event.
	/// </summary>
	/// <param name='anim'>EZAnimation</param>
	private void OnFadeInAnimEnd(EZAnimation anim)
	{
		m_isAnimating = false;
		
		// If Close ran during the fade-in, the banner it just showed is hidden again.
		if (!mPlay)
		{
			try
			{
				m_ImageLoader[m_currentIndex].gameObject.SetActiveRecursively(false);	
			}
			catch(System.Exception)
			{
				Debug.Log("ImageLoader gameObject MissingReference");
			}		
		}
	}	
	
	/// <summary>
	/// Raises the fade out animation end event.
	/// </summary>
	/// <param name='anim'>EZAnimation</param>
	private void OnFadeOutAnimEnd(EZAnimation anim)
	{
		m_isAnimating = false;
		
		try
		{
			m_ImageLoader[m_currentIndex].gameObject.SetActiveRecursively(false);	
		}
		catch(System.Exception)
		{
			Debug.Log("ImageLoader gameObject MissingReference");
		}		
		
		if (!mPlay)
			return;
		m_currentIndex++;
		// The index wraps to 0 after the last banner. For example, with 3 banners the order is 0,
		// 1, 2, 0.
		if (m_ImageLoader.Count <= m_currentIndex)
			m_currentIndex = 0;
		FadeIn();
	}
	
	/// <summary>
	/// Close this instance.
	/// </summary>
	public void Close()
	{
		if (m_ImageLoader.Count == 0)
			return;
		
		if (!mPlay)
			return;
		
		if (m_ImageLoader == null)
			return;
		
		for(int i=0; i< m_ImageLoader.Count; i++)
		{
			if(m_ImageLoader[i] != null)
			{
				if(m_ImageLoader[i].gameObject != null)
				{
					m_ImageLoader[i].gameObject.SetActiveRecursively(false);
				}
			}
		}
		
		// With mPlay false, fades still in flight end without moving on to the next banner.
		mPlay = false;
		
		this.gameObject.SetActiveRecursively(false);
	}
}
