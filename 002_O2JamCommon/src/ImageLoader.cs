/*
 * Shows one image on the required SimpleSprite, fetched by DownloadData, handed in by the caller,
 * or cut from a shared atlas material, with a loading animation, progress text and an optional
 * parent background quad while waiting or after a failure. Callers pick a mode: SetImage starts an
 * automatic download, SetImage with bManually or IsManuallyImage waits for BeginDownload or
 * SetManuallyImage, and IsAtlasMaterial waits for SetAtlasMaterial. The flags mIsDownloading,
 * mIsManualDownloadWait and mIsDownloadDone are the shared state that UpdateState turns into
 * visibility, and it runs after most transitions and once a second from Update. Close releases the
 * owned texture, releases the key in ImageCache and dequeues any pending download.
 */
using UnityEngine;

[RequireComponent(typeof(SimpleSprite))]
public class ImageLoader : UnityBehaviour
{
    public PackedSprite m_Loading;
	public FT_Text m_ProgressText;
	/// <summary>
	/// When true, every SetText call is skipped, but UpdateState still shows and hides the text
	/// object.
	/// </summary>
	public bool NoText = false;

	private SimpleSprite mSprite;
	/// <summary>
	/// Alpha reached when an image appears, by a fade when active or set directly when inactive.
	/// </summary>
	public float MaxFade = 1f;
	
	/// <summary>
	/// Cleared by Close, so download callbacks that arrive later do nothing.
	/// </summary>
	private bool mIsShow = true;
	private bool mIsInit = false;
	/// <summary>
	/// While this or mIsManualDownloadWait is set, UpdateState shows the loading visuals, and
	/// DownloadImage and BeginDownload refuse to start while downloading or done.
	/// </summary>
	private bool mIsDownloading = false;	
	/// <summary>
	/// Set on success and on failure alike; UpdateState tells the two apart by whether a texture or
	/// atlas entry exists.
	/// </summary>
	private bool mIsDownloadDone = false;
	private bool mIsManualDownloadWait = false;
	
	// download data
	private Texture2D mTexture = null;
	private string mDownloadKey = string.Empty;
	private DownloadData.DATA_TYPE mDownloadType = DownloadData.DATA_TYPE.None;                               
    /// <summary>
    /// Id returned by DownloadData.LoadImage; only positive ids are removed from the queue.
    /// </summary>
    private int mDownloadId = 0;

	// 모델 내부에서 동일한 텍스쳐를 사용하는 경우체크 합니다.
	private bool mIsSharedTexture = false;
	/// <summary>
	/// Blocks DownloadImage's automatic start; BeginDownload does not check it.
	/// </summary>
	private bool mIsManualDownload = false;
    /// <summary>
    /// Reset only by Close, so DownloadImage keeps returning early after IsAtlasMaterial until
    /// then.
    /// </summary>
    private bool mUseAtlasMaterial = false;
    private bool mExistsInAtlas = false;

    // 이미지 로딩 후 배경 Quad 출력을 위한 부모 설정
    private GameObject mParent = null;

    /// <summary>
    /// Invoked once by OnDownloadComplete, even with a null texture, then cleared; the error,
    /// manual and atlas paths never call it.
    /// </summary>
    public delegateCompleteImageLoad mCompleteImageLoad;
    public delegate void delegateCompleteImageLoad(Texture2D texture);

	/// <summary>
	/// Limits UpdateState from Update to once every mIntervale seconds.
	/// </summary>
	private float mNextCheck = 0f;
	private float mIntervale = 1f; // 1sec

    protected override void DoAwake() 
    {
		mSprite = gameObject.GetComponent<SimpleSprite>();

		// Starts fully transparent so nothing shows until ShowImage or SetAtlasMaterial raises
		// alpha.
		Color c = mSprite.color;
		c.a = 0f;
		mSprite.SetColor(c);
	}
	
	protected override void DoStart()
	{
		Init();
	}

    protected override void DoOnEnable()
    {
        UpdateState();
        // DownloadImage needs an active object, so a key set while inactive starts downloading
        // here.
        DownloadImage();
    }

    public string GetKey()
    {
        return mDownloadKey;
    }

	public DownloadData.DATA_TYPE GetImageType()
	{
		return mDownloadType;
	}

    private void Init()
    {
        // DownloadImage and ShowImage both return early before mIsInit, so a key set before Start
        // is only stored, and this first run starts it.
        if (mIsInit)
        {
            return;
        }

        mIsInit = true;

        DownloadImage();
        ShowImage();
    }

    public void SetParent(GameObject obj)
    {
        mParent = obj;
    }

    void Update()
    {
	    if( Time.time > mNextCheck )
	    {
		    UpdateState();
		    mNextCheck = Time.time + mIntervale;
	    }
    }


    public void UpdateState()
    {

	    // 활성화 되어 있지 않다면 리턴
	    if( !gameObject.active ) return;


        // if don't exist loader reference, quit.
        if (m_Loading == null) { return; }

        // 이미지가 설정되지 않았다면 보이지 않도록 한다
        if (string.IsNullOrEmpty(mDownloadKey))
        {
            gameObject.GetComponent<SimpleSprite>().Hide(true);
        }
        else
        {
            gameObject.GetComponent<SimpleSprite>().Hide(false);
        }

        // Waiting branch, covering both a running download and a manual load not yet begun.
        if (mIsDownloading || mIsManualDownloadWait)
        {
            if (m_Loading != null && !m_Loading.gameObject.active)
            {
                m_Loading.gameObject.active = true;
            }

            // Checking IsAnimating keeps the once-a-second calls from restarting the animation.
            if (!m_Loading.IsAnimating())
            {
                // play loading animation
                m_Loading.PlayAnim("Active");
            }

            if (m_ProgressText != null && !m_ProgressText.gameObject.active)
            {
                m_ProgressText.gameObject.active = true;
            }

            // 다운로드 상황에는 배경 이미지를 출력합니다.
            if (mParent != null && !mParent.renderer.enabled)
            {
                mParent.renderer.enabled = true;
            }
        }
        else if (mIsDownloadDone)
        {
            if (m_Loading == null) { return; }

            // active false loading image.
            if (m_Loading.gameObject.active)
            {
                m_Loading.StopAnim();
                m_Loading.gameObject.active = false;
            }

            // Success means a texture was loaded or the atlas held the key.
            if (mTexture != null || (mUseAtlasMaterial && mExistsInAtlas))
            {
                if (m_ProgressText != null && m_ProgressText.gameObject.active)
                {
                    m_ProgressText.gameObject.active = false;
                }

                if (!gameObject.active)
                {
                    gameObject.active = true;
                }

                // 이미지 로딩이 완료된 후에는 배경 이미지가 보이지 않도록 한다
                if (mParent != null && mParent.renderer.enabled)
                {
                    mParent.renderer.enabled = false;
                }
            }
            else
            {
                // Failure branch: the text stays up showing NOIMAGE, this object is hidden and the
                // background quad shows instead.
                if (m_ProgressText != null && !m_ProgressText.gameObject.active)
                {
                    m_ProgressText.gameObject.active = true;
                }

                if (gameObject.active)
                {
                    gameObject.active = false;
                }

                // 이미지 로딩에 실패한 경우 배경 이미지를 출력합니다.
                if (mParent != null && !mParent.renderer.enabled)
                {
                    mParent.renderer.enabled = true;
                }
            }
        }
        else
        {
            // loading image is OFF.
            m_Loading.gameObject.active = false;
        }
    }

	public void Close()
	{
		mIsShow = false;

		if( mSprite != null )
		{
			Color c = mSprite.color;
			c.a = 0f;
			mSprite.SetColor(c);
		}

		// Shared textures belong to their owner and are left alone.
		if( mTexture != null )
		{
			if( !mIsSharedTexture )
				DestroyImmediate( mTexture );
		}

        mUseAtlasMaterial = false;
        mExistsInAtlas = false;
		mIsSharedTexture = false;
		mTexture = null;
        mIsDownloading = false;
        mIsDownloadDone = false;
        mIsManualDownloadWait = false;
		mIsManualDownload = false;

		// Must run before the key is cleared, since it is identified by key and type.
		ImageCache.Instance.UnUsedBytesCache( mDownloadKey, mDownloadType );
		mDownloadKey = string.Empty;
		mDownloadType = DownloadData.DATA_TYPE.None;
        if (mDownloadId > 0)
        {
            DownloadData.Instance.RemoveDownloadQueue(mDownloadId);
        }

        if (m_Loading != null)
        {
            m_Loading.gameObject.SetActiveRecursively(false);
        }

		mDownloadId = 0;
	}

	public Texture2D GetImage()
	{
		return mTexture;
	}

	/// <summary>
	/// Applies mTexture to the material only when it is not already the main texture, so repeat
	/// calls don't restart the fade.
	/// </summary>
	private void ShowImage()
	{
		// not initialized
		if( !mIsInit )
		{
			return;
		}

		// has texture && not has material
		if( mTexture != null && renderer.material.mainTexture != mTexture )
		{
			renderer.material.mainTexture = mTexture;

			// Uses the full texture as the pixel rectangle from the origin, e.g. a 256x128 texture
			// gives size (256, 128).
			mSprite.Setup( mSprite.width, mSprite.height, 
                            Vector2.zero, 
                            new Vector2( (float)mTexture.width, (float)mTexture.height ) );
			
			if( gameObject.active )
			{
				// Fades alpha over 0.5 seconds with linear easing.
				AnimateFadeAlpha.Do( gameObject, EZAnimation.ANIM_MODE.By, 0f, MaxFade, true,
									EZAnimation.GetInterpolator( EZAnimation.EASING_TYPE.Linear ), 0.5f, 0f, null, null );
			}
			else
			{
				Color c = mSprite.color;
				c.a = MaxFade;
				mSprite.SetColor(c);
			}
		}
	}

    // set image type and setting by manual
    public void IsAtlasMaterial(string key, DownloadData.DATA_TYPE type)
    {
        mIsShow = true;
        mUseAtlasMaterial = true;

        // Marked shared so Close and SetImage never destroy the atlas texture; mIsDownloading
        // shows the loading visuals until SetAtlasMaterial.
        mIsSharedTexture = true;
	    mIsDownloading = true;
        mIsDownloadDone = false;

        mDownloadKey = key;
	    mDownloadType = type;
		
        if (m_ProgressText != null && NoText == false )
		{
			m_ProgressText.SetText( GlobalData.GetString( StringDataEnum.UITEXT.LOADING_SHORT ) );
		}
	
        UpdateState();
    }

    public void SetAtlasMaterial(Material sharedMat, bool noImage, Rect uvRect)
    {
        mIsDownloading = false;
        mIsDownloadDone = true;

        // No atlas entry leaves mExistsInAtlas false, so UpdateState takes the failure branch.
        if (noImage)
        {
            mExistsInAtlas = false;

            if (m_ProgressText != null && NoText == false )
            {
                m_ProgressText.SetText(GlobalData.GetString(StringDataEnum.UITEXT.NOIMAGE));
            }
        }
        else
        {
            mExistsInAtlas = true;

            renderer.sharedMaterial = sharedMat;
            // Draws one queue slot above the parent background; this branch needs mParent set via
            // SetParent.
            renderer.sharedMaterial.renderQueue = mParent.renderer.material.renderQueue + 1;
	
            float texWidth = sharedMat.mainTexture.width;
            float texHeight = sharedMat.mainTexture.height;

            // The UV rect becomes a pixel rect with y flipped, e.g. on a 1024x1024 texture uvRect
            // (0.25, 0.75, 0.125, 0.125) gives pt (256, 256) and size (128, 128).
            Vector2 pt = new Vector2(uvRect.x * texWidth, (1f - uvRect.y) * texHeight);
            Vector2 size = new Vector2(uvRect.width * texWidth, uvRect.height * texHeight);
            mSprite.Setup(mSprite.width, mSprite.height, pt, size);

	        if( gameObject.active )
	        {
		        AnimateFadeAlpha.Do( gameObject, EZAnimation.ANIM_MODE.By, 0f, MaxFade, true,
							        EZAnimation.GetInterpolator( EZAnimation.EASING_TYPE.Linear ), 0.5f, 0f, null, null );
	        }
	        else
	        {
		        Color c = mSprite.color;
		        c.a = MaxFade;
		        mSprite.SetColor(c);
	        }
        }

        UpdateState();
    }

	public void SetImage( string key, DownloadData.DATA_TYPE type )
	{
		SetImage( key, type, false );
	}
	
	public void SetImage( string key, DownloadData.DATA_TYPE type, bool bManually )
	{		
		mIsShow = true;

		// Dequeues the previous request so its callback doesn't overwrite the new key's image.
		if( mIsDownloading )
		{
			if( mDownloadId > 0 )
				DownloadData.Instance.RemoveDownloadQueue( mDownloadId );
		}
		
		if( !mIsSharedTexture && mTexture != null )
		{
			DestroyImmediate( mTexture );
			mTexture = null;
		}

		mIsDownloading = false;
		mIsDownloadDone = false;
		mIsManualDownloadWait = false;
		mDownloadId = 0;

		mDownloadKey = key;
		mDownloadType = type;
		mIsManualDownload = bManually;

		// manual
		if( mIsManualDownload )
		{
			mIsManualDownloadWait = true;
			UpdateState();
		}		
		// auto
		else
		{
			// May return early when inactive or before Start; DoOnEnable or Init then starts it.
			DownloadImage();
		}
	}

    // download - manual
    public void IsManuallyImage(string key, DownloadData.DATA_TYPE type)
    {
        mIsShow = true;
        mIsManualDownload = true;
        mIsManualDownloadWait = true;

        mDownloadKey = key;
        mDownloadType = type;
	
		if( m_ProgressText != null && NoText == false )
		{
			m_ProgressText.SetText( GlobalData.GetString( StringDataEnum.UITEXT.LOADING_SHORT ) );
		}
	
        UpdateState();
    }

    public void SetManuallyImage(Texture2D texture, bool bShared, byte[] bytes)
    {
        mIsDownloading = false;
        mIsDownloadDone = true;
        mIsManualDownloadWait = false;

		// Uses the previous shared flag to decide ownership of the old texture before it is
		// replaced.
		if( !mIsSharedTexture && mTexture != null )
		{
			DestroyImmediate( mTexture );
			mTexture = null;
		}

        // With bShared true, this loader never destroys the texture it is given.
        mIsSharedTexture = bShared;
        if (ImageCache.Instance.UseBytesCache())
        {
			if( texture != null )
			{
				mTexture = texture;
			}
			else if( bytes != null )
			{
				// LoadImage resizes the 2x2 placeholder to the decoded image's size.
				mTexture = new Texture2D( 2, 2, TextureFormat.ARGB32, false );
				mTexture.LoadImage( bytes );
			}
        }
        else
        {
            mTexture = texture;
        }

        if (mTexture == null)
        {
			if( m_ProgressText != null && NoText == false )
			{
				m_ProgressText.SetText( GlobalData.GetString( StringDataEnum.UITEXT.NOIMAGE ) );
			}
        }
        else
        {
            ShowImage();
        }

        UpdateState();
    }

    public void DownloadImage()
	{
		// Only one download at a time, and only for an active, initialized loader with a key and
		// type outside manual and atlas modes.
		if( !gameObject.active || !mIsInit || mIsDownloadDone || mIsDownloading 
            || string.IsNullOrEmpty(mDownloadKey)
            || mDownloadType == DownloadData.DATA_TYPE.None 
            || mIsManualDownload
            || mUseAtlasMaterial)
        {
			return;
		}
		
		mIsDownloading = true;
        mDownloadId = DownloadData.Instance.LoadImage(mDownloadKey,
                                                      mDownloadType,
                                                      null,
                                                      new DownloadData.delegateComplete( OnDownloadComplete ), 
                                                      new DownloadData.delegateError( OnDownloadError ) );		
		
		if( m_ProgressText != null && NoText == false )
		{
			m_ProgressText.SetText( GlobalData.GetString( StringDataEnum.UITEXT.LOADING_SHORT ) );
		}
		
		UpdateState();
	}

	/// <summary>
	/// Starts the fetch for a manual loader and doesn't check key, type, activity or init; with no
	/// UpdateState call here, the visuals refresh on the next Update tick.
	/// </summary>
	public void BeginDownload()
	{
		if( mIsDownloading || mIsDownloadDone )
		{
			return;
		}
		
		mIsDownloading = true;

		mIsManualDownloadWait = false;
		mDownloadId = DownloadData.Instance.LoadImage(mDownloadKey,
                                                      mDownloadType,
                                                      null,
                                                      new DownloadData.delegateComplete( OnDownloadComplete ), 
                                                      new DownloadData.delegateError( OnDownloadError ) );

		if( m_ProgressText != null && NoText == false )
		{
			m_ProgressText.SetText( GlobalData.GetString( StringDataEnum.UITEXT.LOADING_SHORT ) );
		}
	}

	private void OnDownloadProgress(int id, string key, DownloadData.DATA_TYPE type, float progress )
	{
	}
	
	private void OnDownloadError( int id, string key, DownloadData.DATA_TYPE type, int error, string error_msg )
	{
        if (!mIsShow) { return; }

		Debug.Log( string.Format( "** OnDownloadError {0} / {1} / {2} / {3}", id, key, error, error_msg ) );

		// Done with no texture, so UpdateState shows the failure state.
		mIsDownloadDone = true;
		mIsDownloading = false;
		
		if( m_ProgressText != null && NoText == false )
		{
			m_ProgressText.SetText( GlobalData.GetString( StringDataEnum.UITEXT.NOIMAGE ) );
		}
		
		UpdateState();
	}
	
	private void OnDownloadComplete( int id, string key, DownloadData.DATA_TYPE type, Texture2D texture, string filepath, byte[] bytes )
	{
		// After Close, a delivered texture is destroyed so it is not left without an owner.
		if( !mIsShow )
		{
			if( texture != null )
			{
				DestroyImmediate(texture);
			}

			return;
		}
		
		mIsDownloadDone = true;
		mIsDownloading = false;


		if( !mIsSharedTexture && mTexture != null )
		{
			DestroyImmediate( mTexture );
			mTexture = null;
		}

		// A downloaded texture is owned by this loader and is destroyed on replace or Close.
		mIsSharedTexture = false;

		if( ImageCache.Instance.UseBytesCache() )
		{
			if( texture != null )
			{
				mTexture = texture;
			}
			else if( bytes != null )
			{
				mTexture = new Texture2D( 2, 2, TextureFormat.ARGB32, false );
				mTexture.LoadImage( bytes );
			}
		}
		else
		{
			mTexture = texture;
		}

		if( mTexture == null )
		{
			if( m_ProgressText != null && NoText == false )
			{
				m_ProgressText.SetText( GlobalData.GetString( StringDataEnum.UITEXT.NOIMAGE ) );
			}
		}
		// Resets any rotation so the new image shows upright.
		gameObject.transform.localEulerAngles = new Vector3(0,0,0);
        ShowImage();
		UpdateState();

        if (mCompleteImageLoad != null)
        {
            mCompleteImageLoad(mTexture);
        }
        mCompleteImageLoad = null;
	}

    protected override void DoOnDestroy()
    {
        base.DoOnDestroy();
        // Releases the texture, cache entry and queued download when the object is destroyed.
        Close();
    }
}
