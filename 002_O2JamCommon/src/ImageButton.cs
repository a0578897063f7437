/*
 * An image button that shows one of three sprites: a placeholder, a loading sprite with an
 * indicator, or a downloaded texture. It fades between them. Initialize sizes every sprite to the
 * toggle button and builds a half-second fade-in and fade-out transition for each; a fade-out's
 * end handler then deactivates its sprite. SetImage, UnsetImage, BeginLoading and StopLoading all
 * go through ChangeState, which records the previous state so StopLoading can return to it.
 * DoOnEnable snaps the visible sprites to the current state without animation.
 */
using UnityEngine;

[RequireComponent(typeof(EZAnimate))]
[AddComponentMenu("PlatformBase/Image Button")]
public class ImageButton : ButtonControl
{
	/// <summary>
	/// Which sprite set is visible; a fresh mState is Default, the first member.
	/// </summary>
	public enum ImageState	{
		Default,
		Loading,
		Image,
	};
	
	public SimpleSprite m_Image = null;
	public SimpleSprite m_DefaultImage = null;
	public SimpleSprite m_LoadingImage = null;
	public PackedSprite m_LoadingIndicator = null;
	
	/// <summary>
	/// Button size read from the toggle control in Initialize and reused by SetImage.
	/// </summary>
	private float mWidth;
	private float mHeight;
    private Texture2D mTexture = null;
	
	private ImageState mState;
	/// <summary>
	/// The state before the last real change; StopLoading returns to it.
	/// </summary>
	private ImageState mOldState;
	
	/// <summary>
	/// When false, the outgoing sprite is hidden at once instead of faded; the incoming one still
	/// plays its fade-in.
	/// </summary>
	private bool mUseFade = true;

	/// <summary>
	/// Transition names registered on each sprite's EZAnimate in Initialize and played by name in
	/// ChangeState; each name must stay paired with its sprite.
	/// </summary>
	const string ACTIVE_IMAGE_ANIM_NAME = "_image_active";
	const string DEACTIVE_IMAGE_ANIM_NAME = "_image_deactive";

	
	const string ACTIVE_DEF_ANIM_NAME = "_default_active";
	const string DEACTIVE_DEF_ANIM_NAME = "_default_deactive";
	
	const string ACTIVE_LOAD_ANIM_NAME = "_loading_active";
	const string DEACTIVE_LOAD_ANIM_NAME = "_loading_deactive";	
	
	/// <summary>
	/// Resets visibility to match mState on enable, with no fades.
	/// </summary>
	protected override void DoOnEnable()
	{
		ActiveByState( mState );
	}
	
	protected override void Initialize()
	{
		// Runs once; when mStart is already set, later calls return early.
		if( mStart )
		{
			return;
		}
		
		UIStateToggleBtn uiCtrl = gameObject.GetComponent<UIStateToggleBtn>();
		mUIObject = uiCtrl;
		
		// A disabled button gets no click handler, so OnClicked is never called for it.
		if( !ButtonDisabled )
		{
			uiCtrl.SetValueChangedDelegate( OnClicked );
		}

		// 各種Spriteの設定		
		mWidth  = uiCtrl.width;
		mHeight = uiCtrl.height;

		m_Image.width = mWidth;
		m_Image.height = mHeight;
		m_Image.CalcSize();
		
		m_DefaultImage.width = mWidth;
		m_DefaultImage.height = mHeight;
		m_DefaultImage.CalcSize();
		
		m_LoadingImage.width = mWidth;
		m_LoadingImage.height = mHeight;
		m_LoadingImage.CalcSize();
		
		// Starts with only the placeholder visible, matching mState's default of Default.
		SetActive(m_DefaultImage, true );
		SetActive(m_Image, false );
		SetActive(m_LoadingImage, false );
		SetActive(m_LoadingIndicator, false );
		
		SetEnable( true );
		
		// アニメーション作成
		for( int i=0; i<3; ++i )
		{
			// Passes 0, 1 and 2 map to the image, placeholder and loading sprites, each with its
			// own transition names and fade-out end handler.
			string active_name = string.Empty;
			string deactive_name = string.Empty;
			GameObject obj = null;
			EZTransition.OnTransitionEndDelegate end_handler = null;

			if( i == 0 )
			{
				active_name = ACTIVE_IMAGE_ANIM_NAME;
				deactive_name = DEACTIVE_IMAGE_ANIM_NAME;
				obj = m_Image.gameObject;
				end_handler = OnImageDeactiveEnd;
			}
			else if( i == 1 )
			{
				active_name = ACTIVE_DEF_ANIM_NAME;
				deactive_name = DEACTIVE_DEF_ANIM_NAME;
				obj = m_DefaultImage.gameObject;
				end_handler = OnDefaultDeactiveEnd;
			}
			else // 2
			{
				active_name = ACTIVE_LOAD_ANIM_NAME;
				deactive_name = DEACTIVE_LOAD_ANIM_NAME;
				obj = m_LoadingImage.gameObject;
				end_handler = OnLoadingDeactiveEnd;
			}
			
			// Animation ComponentがつくObjectはあらかじめ指定しておく
			EZAnimate anim = obj.GetComponent<EZAnimate>();
			if( anim == null )
			{
				anim = obj.AddComponent<EZAnimate>();
			}
			
			// Fade-in: color goes from grey at alpha 0 to alpha 1, linearly over 0.5 s, applied to
			// the sprite and all its children.
			EZTransition active = new EZTransition( active_name );
			active.AddSubSubjectChildrenRecursive( obj );
			AnimParams param = active.AddElement( EZAnimation.ANIM_TYPE.COLOR );
			param.duration = 0.5f;
			param.easing = EZAnimation.EASING_TYPE.LINEAR;
			param.mode = EZAnimation.ANIM_MODE.TO_FROM;
			param.color = new Color( 0.5f, 0.5f, 0.5f, 0.0f );
			param.color2 = new Color( 0.5f, 0.5f, 0.5f, 1.0f );
			anim.AddTransition( active );
	
			// Fade-out is the reverse, and its end delegate deactivates the sprite once it is
			// transparent.
			EZTransition deactive = new EZTransition( deactive_name );
			deactive.AddSubSubjectChildrenRecursive( obj );
			AnimParams param2 = deactive.AddElement( EZAnimation.ANIM_TYPE.COLOR );
			param2.duration = 0.5f;
			param2.easing = EZAnimation.EASING_TYPE.LINEAR;
			param2.mode = EZAnimation.ANIM_MODE.TO_FROM;
			param2.color = new Color( 0.5f, 0.5f, 0.5f, 1.0f );
			param2.color2 = new Color( 0.5f, 0.5f, 0.5f, 0.0f );
			deactive.AddTransitionEndDelegate( end_handler );
			anim.AddTransition( deactive );
		}
		
		base.Initialize();
	}
	
	/// <summary>
	/// Ignored while disabled. The toggle's new state decides the action: active selects and normal
	/// unselects.
	/// </summary>
	void OnClicked( IUIObject obj )
	{
		if( mEnable )
		{
			UIStateToggleBtn btn = (UIStateToggleBtn)obj;
			if( btn.StateName == BTN_STATE_ACTIVE )
			{
				Select();
			}
			else if( btn.StateName == BTN_STATE_NORMAL )
			{
				Unselect();			
			}
		}
	}	

	// フェードを使うか
	public void SetUseFace( bool useFade )
	{
		mUseFade = useFade;	
	}
	
	/// <summary>
	/// Fade-out end handlers hide the sprite so that a fully transparent sprite does not stay
	/// active.
	/// </summary>
	void OnImageDeactiveEnd( EZTransition trans )
	{
		SetActive( m_Image, false );
	}
	
	void OnDefaultDeactiveEnd( EZTransition trans )
	{
		SetActive( m_DefaultImage, false );
	}
	
	void OnLoadingDeactiveEnd( EZTransition trans )
	{
		SetActive( m_LoadingImage, false );
	}

	public void BeginLoading()
	{
		ChangeState( ImageState.Loading );
	}
	
	/// <summary>
	/// Returns to the state before the last change; for example, Image, then BeginLoading, then
	/// StopLoading gives Image again. If BeginLoading runs while already Loading, mOldState keeps
	/// its earlier value.
	/// </summary>
	public void StopLoading()
	{
		ChangeState( mOldState );
	}
	
	/// <summary>
	/// A null texture is ignored and the state stays as it is. Otherwise the texture becomes the
	/// sprite's material texture, and its full width and height are mapped onto the button-sized
	/// sprite.
	/// </summary>
	public void SetImage( Texture2D texture )
	{
        if(texture == null)
        {
            return;
        }
        mTexture = texture;
		m_Image.renderer.material.mainTexture = texture;

		m_Image.Setup(mWidth, mHeight, new Vector2(0, texture.height), new Vector2(texture.width, texture.height));
		
		ChangeState( ImageState.Image );
	}
    
	/// <summary>
	/// Drops the reference only; the texture object is not destroyed here.
	/// </summary>
	public void UnsetImage()
	{
        mTexture = null;
		ChangeState( ImageState.Default );
	}

	/// <summary>
	/// Assumes obj carries an EZAnimate, which Initialize ensures for the three sprites.
	/// </summary>
	void PlayAnim( GameObject obj, string name )
	{
		EZAnimate anim = obj.GetComponent<EZAnimate>();
		anim.PlayAnim( name );
	}
	
	void SetActive( Component comp, bool active )
	{
		comp.gameObject.SetActiveRecursively( active );
	}
	
	/// <summary>
	/// Hides everything, then shows the sprites for the given state, with no animation and no
	/// change to mState.
	/// </summary>
	void ActiveByState( ImageState state )
	{
		SetActive( m_DefaultImage, false );
		SetActive( m_Image, false );
		SetActive( m_LoadingImage, false );
		SetActive( m_LoadingIndicator, false );

		switch( state )
		{
		case ImageState.Default:
			SetActive( m_DefaultImage, true );	
			break;
			
		case ImageState.Image:
			SetActive( m_Image, true );
			break;
			
		case ImageState.Loading:
			SetActive( m_LoadingImage, true );
			SetActive( m_LoadingIndicator, true );
			break;
		}
	}
	
	/// <summary>
	/// A same-state call returns before anything changes, including mOldState. The new sprite is
	/// shown and fades in first; the old one then fades out or is hidden. The loading indicator's
	/// animation is stopped whenever Loading is left.
	/// </summary>
	void ChangeState( ImageState state )
	{
		if( mState == state )
		{
			return;
		}

		if( state == ImageState.Default )
		{
			SetActive( m_DefaultImage, true );
			PlayAnim( m_DefaultImage.gameObject, ACTIVE_DEF_ANIM_NAME );
			if( mState == ImageState.Image )
			{
				if( mUseFade )
					PlayAnim( m_Image.gameObject, DEACTIVE_IMAGE_ANIM_NAME );
				else
					SetActive( m_Image, false );
			}
			else if( mState == ImageState.Loading )
			{
				m_LoadingIndicator.StopAnim();
				SetActive( m_LoadingIndicator, false );
				if( mUseFade )
					PlayAnim( m_LoadingImage.gameObject, DEACTIVE_LOAD_ANIM_NAME );
				else
					SetActive( m_LoadingImage, false );
			}
		}
		else if( state == ImageState.Image )
		{
			SetActive( m_Image, true );
			PlayAnim( m_Image.gameObject, ACTIVE_IMAGE_ANIM_NAME );
			if( mState == ImageState.Default )
			{
				if( mUseFade )
					PlayAnim( m_DefaultImage.gameObject, DEACTIVE_DEF_ANIM_NAME );
				else
					SetActive( m_DefaultImage, false );
			}
			else if( mState == ImageState.Loading )
			{
				m_LoadingIndicator.StopAnim();
				SetActive( m_LoadingIndicator, false );
				if( mUseFade )
					PlayAnim( m_LoadingImage.gameObject, DEACTIVE_LOAD_ANIM_NAME );
				else
					SetActive( m_LoadingImage, false );
			}

		}
		else if( state == ImageState.Loading )
		{
			SetActive( m_LoadingImage, true );
			SetActive( m_LoadingIndicator, true );
			PlayAnim( m_LoadingImage.gameObject, ACTIVE_LOAD_ANIM_NAME );
			// The indicator runs its Active animation only while in Loading.
			m_LoadingIndicator.PlayAnim( "Active" );
			
			if( mState == ImageState.Image )
			{
				if( mUseFade )
					PlayAnim( m_Image.gameObject, DEACTIVE_IMAGE_ANIM_NAME );
				else
					SetActive( m_Image, false );
				
			}
			else if( mState == ImageState.Default )
			{
				if( mUseFade )
					PlayAnim( m_DefaultImage.gameObject, DEACTIVE_DEF_ANIM_NAME );
				else
					SetActive( m_DefaultImage, false );
			}
		}
		
		mOldState = mState;
		mState = state;
	}
}
