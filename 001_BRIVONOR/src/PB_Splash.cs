/*
 * Plays a sequence of splash images through immediate-mode GUI; each image fades in, holds and
 * fades out over a background. SplashImageSet holds each image's textures and timings, and its
 * Init turns the fade times into per-second rates. PB_Splash keeps one static instance: Awake
 * hides it, Init shows it again, and BeginSplash starts playback. Update advances alpha and the
 * fade state, while OnGUI draws the current image and moves on when alpha leaves 0..1. After the
 * last image, FadeExit fires the fade-out callback and stops playback.
 */
using UnityEngine;
using System.Diagnostics;

[System.Serializable]
public class SplashImageSet
{
	public Texture2D	SplashImage  = null;
	public Texture2D	SplashImageForUpsideDown  = null;
	public Texture2D 	BackgroundImage = null;
	public Color		BackgroundColor = new Color(0,0,0);
	public float 		FadeInTime 		= 1f;
	public float 		IdleTime 		= 1f;
	public float 		FadeOutTime 	= 1f;
	
	float _FadeInDelta = 1f;
	public float FadeInDelta{
		get{return _FadeInDelta;}
	}
		
	float _FadeOutDelta = 1f;
	public float FadeOutDelta{
		get{return _FadeOutDelta;}
	}
	public void Init()
	{
		// Rates are in alpha per second: a FadeInTime of 2 gives 0.5, so alpha reaches 1 after
		// about two seconds. The deltas stay at 1 until this runs; PB_Splash.Awake calls it for
		// each set.
		_FadeInDelta = 1/FadeInTime;
		_FadeOutDelta = 1/FadeOutTime;
	}
}

public class PB_Splash : UnityEngine.MonoBehaviour
{
	enum EFadeState
	{
		FadeIn,
		FadeOut,
		FadeIdle,
		FadeWaiting,
		FadeExit,
	}
	
	public delegate void delegateFadeIn();
	public delegate void _delegateFadeIdle(int index);
	public delegate void delegateFadeOut();
	
	public bool					AllowTouchSkip =  false;	
	public SplashImageSet[]		MultipleSplashImages = new SplashImageSet[0];
	
	/// <summary>
	/// Static and shared by all instances; SetCallback adds handlers to them and the shown code
	/// never removes any.
	/// </summary>
	static private delegateFadeIn _FadeInCallback	    = null;
	static private _delegateFadeIdle _FadeIdleCallback	= null;
	static private delegateFadeOut _FadeOutCallback		= null;
		
	private static PB_Splash _Self = null;
	int _currentIndex = 0;
	
	bool		_BeginSplash = false;
	bool		_EndSplash = false;
	float		_Alpha				= 0;
	Stopwatch		_mWaitingWatch			= null;
	EFadeState		_FadeState			= EFadeState.FadeIn;
	Texture2D		_BackTexture		= null;
	Texture2D		_OwnBackTexture		= null;
	bool		isUpsideDown		= false;
	Texture2D 	splashTexture		= null;
	
	#region Life cycle of a Script
	/// <summary>
	/// Awake function from Unity's MonoBehavior
	/// </summary>
	void Awake()
	{
		try
		{
			_Self = this;			
			foreach(var info in MultipleSplashImages){
				info.Init();
			}
			// Hidden until Init reactivates it, so Update and OnGUI do nothing before then.
			gameObject.active = false;
		}
		
		catch(System.Exception ex)
		{
			UnityBehaviour.HandleException(ex);
		}
	}
	
	//=======================================================
	// Method : Update
	void Update()
	{
		try
		{	
			if(_BeginSplash)
			{
				switch(_FadeState)
				{
				case EFadeState.FadeIn:
					// Alpha can overshoot 1 here; OnGUI clamps it for drawing and then switches to
					// FadeIdle.
					_Alpha += 1f * 	MultipleSplashImages[_currentIndex].FadeInDelta * Time.deltaTime;
					break;
					
				case EFadeState.FadeOut:
					_Alpha += -1f * MultipleSplashImages[_currentIndex].FadeOutDelta * Time.deltaTime;
					break;
					
				// The idle callback fires once per image, with that image's index, before the hold
				// begins.
				case EFadeState.FadeIdle:
					if(_FadeIdleCallback != null)
						_FadeIdleCallback(_currentIndex);
					_FadeState = EFadeState.FadeWaiting;
					break;
					
				case EFadeState.FadeWaiting:
					// The stopwatch is started only once per image; the check below turns it into
					// FadeOut.
					if(_mWaitingWatch == null)
						_mWaitingWatch = Stopwatch.StartNew();
					break;
					
				case EFadeState.FadeExit:
					if(_FadeOutCallback != null)
						_FadeOutCallback();
					_BeginSplash = false;
					
					break;
				}
				
				// Idle 상태에서 실제로 idle 상태로 정해진 시간만큼 유지하지 못하므로 실시간계산을 이용해 정확히 정해진 시간이 흐르면 페이드 아웃하자 .
				if(_mWaitingWatch != null && _mWaitingWatch.ElapsedMilliseconds > MultipleSplashImages[_currentIndex].IdleTime * 1000f)
				{
					_mWaitingWatch.Stop();
					_mWaitingWatch = null;
					_FadeState = EFadeState.FadeOut;
				}
				
				// A click jumps straight to the next image at alpha 0, or ends the splash after
				// the last one; _EndSplash blocks further skips after the end.
				if(AllowTouchSkip && !_EndSplash && Input.GetMouseButtonDown(0))
				{
					UnityEngine.Debug.Log("Touch skip!");
					_mWaitingWatch = null;
					if(_currentIndex < MultipleSplashImages.Length -1)
					{
						_currentIndex++;
						
						SetBackground(1f);
						_FadeState = EFadeState.FadeIn;
						_Alpha = 0f;
					}
					else
					{
						_FadeState = EFadeState.FadeExit;
						_EndSplash = true;
					}
				}
			}
		}
		
		catch(System.Exception ex)
		{
			UnityBehaviour.HandleException(ex);
		}
		
	}
	
	void OnGUI()
	{
		try
		{
			if(MultipleSplashImages.Length > 0 && MultipleSplashImages[_currentIndex] != null && _BeginSplash == true && _EndSplash != true)
			{
				GUI.DrawTexture(new Rect(0,0, Screen.width, Screen.height),
				                   _BackTexture, ScaleMode.StretchToFill, false);//배경을 그리자. (완전 검은색으로 칠함으로서 다 가려버리자.)
				
				// On non-portrait screens the GUI is rotated about the screen centre:
				// LandscapeRight by 90 degrees, any other orientation by -90.
				if(Screen.orientation != ScreenOrientation.Portrait){
					float rot = -90;
					if(Screen.orientation == ScreenOrientation.LandscapeRight){
						rot = 90;
					}
					Vector2 orgPos = new Vector2((int) Screen.width/2, (int)Screen.height/2);
					GUIUtility.RotateAroundPivot(rot, orgPos);
				}
				
				if(isUpsideDown)
				{
					splashTexture = MultipleSplashImages[_currentIndex].SplashImageForUpsideDown;
				}
				else
				{
					splashTexture = MultipleSplashImages[_currentIndex].SplashImage;
				}
				
				// A missing image ends the splash through FadeExit, which calls the fade-out
				// callback once and then stops the splash.
				if(splashTexture == null)
				{
					_FadeState = EFadeState.FadeExit;
					return;
				}
				// The image is scaled by the display scale and centred: a 480x320 texture with
				// cameraScale 2 draws as 960x640 at (Screen.width - 960) / 2.
				float nativeSplashW		= splashTexture.width * PB_Display2D.cameraScale;
				float nativeSplashH		= splashTexture.height * PB_Display2D.cameraScale;
				float nativeSplashX		= Screen.width*0.5f -nativeSplashW*0.5f;
				float nativeSplashY		= Screen.height*0.5f -nativeSplashH*0.5f;
				
				GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, Mathf.Clamp01(_Alpha));
				GUI.DrawTexture( new Rect (nativeSplashX, nativeSplashY,	nativeSplashW, nativeSplashH), splashTexture, ScaleMode.StretchToFill);
				
				// Leaving 0..1 ends a fade: above 1 starts the hold, below 0 starts the next image
				// at alpha 0, or FadeExit after the last image.
				if(_Alpha > 1f)
				{
					_FadeState = EFadeState.FadeIdle;
					_Alpha = 1f;
				}
				if(_Alpha < 0)
				{
					if(_currentIndex < MultipleSplashImages.Length -1)
					{
						_currentIndex++;
						
						SetBackground(1f);
						_FadeState = EFadeState.FadeIn;
						_Alpha = 0f;
					}
					else
					{
						_FadeState = EFadeState.FadeExit;
						_EndSplash = true;
					}
					
				}
			}
		}
		
		catch(System.Exception ex)
		{
			UnityBehaviour.HandleException(ex);
		}
	}
	
	public static void Init()
	{
		_Self.gameObject.active = true;
	}
	
	public static void UnInit()
	{
		DestroyObject(_Self.gameObject);
	}

	/// <summary>
	/// Null arguments are skipped, and each call adds to the existing handlers, so calling twice
	/// with the same method runs it twice.
	/// </summary>
	public static void SetCallback(delegateFadeIn _fadeIn, _delegateFadeIdle _fadeIdle, delegateFadeOut _fadeOut)
	{
		if(_fadeIn != null)
			_FadeInCallback += _fadeIn;
		
		if(_fadeIdle != null)
			_FadeIdleCallback += _fadeIdle;
		
		if(_fadeOut != null)
			_FadeOutCallback += _fadeOut;		
	}
	
	void SetBackground(float alpha)
	{
		// A fresh 1x1 texture is made for a plain colour background, replacing the previous one.
		if(_OwnBackTexture != null)
			Destroy(_OwnBackTexture);
		_OwnBackTexture = null;
		if(MultipleSplashImages[_currentIndex].BackgroundImage == null)
		{
			// A plain colour background is a 1x1 texture stretched over the screen; the alpha
			// argument is written into the set's BackgroundColor first.
			_OwnBackTexture = new Texture2D(1,1, TextureFormat.ARGB32, false);
			_BackTexture = _OwnBackTexture;
			Color c = MultipleSplashImages[_currentIndex].BackgroundColor;
			c = new Color(c.r, c.g, c.b, alpha);
			MultipleSplashImages[_currentIndex].BackgroundColor = c;
			for(int i = 1; i <= _BackTexture.width; ++i)
				for(int j = 1; j <= _BackTexture.height; ++j)
					_BackTexture.SetPixel(i, j, MultipleSplashImages[_currentIndex].BackgroundColor);
			
			// The second argument makes the texture no longer readable after upload, dropping its
			// CPU-side copy.
			_BackTexture.Apply(false, true);
		}
		else
		{
			_BackTexture = MultipleSplashImages[_currentIndex].BackgroundImage;
		}
	}
	
	void OnDestroy()
	{
		// Only the texture created by SetBackground is destroyed; a BackgroundImage belongs to its
		// SplashImageSet.
		if(_OwnBackTexture != null)
			Destroy(_OwnBackTexture);
	}
	
	/// <summary>
	/// Needs _Self from Awake. The fade-in callback fires once here, not once per image.
	/// </summary>
	public static void BeginSplash()
	{
		_Self._BeginSplash = true;
		_Self.SetBackground(1f);
		if(_FadeInCallback != null)
			_FadeInCallback();
	}
	
	#endregion
	
}
