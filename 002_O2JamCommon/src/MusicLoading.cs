/*
 * Shows a loading screen for one song before gameplay. Active fills in the title, artist, a random
 * tip and an album image for the current orientation, then slides the panel in. When the slide-in
 * ends, the album image is downloaded, and so is the packed music data unless it is already
 * stored, with the download gauge split evenly between them. The pack is then loaded as an asset
 * bundle on a second gauge and its play data is copied into the global now-play data. After a
 * pause the panel slides out and switches to the gameplay screen; cancel, download errors and load
 * errors instead call the caller's cancel handler and slide out.
 */
using UnityEngine;
using System.Collections;

public class MusicLoading : UnityBehaviour
{
	public delegate void delegateCancel();
	
    public GameObject m_PortraitObj, m_LandscapeObj;
    /// <summary>
    /// Each two-element array holds the portrait widget at index 0 and the landscape widget at
    /// index 1; mPortraitMode picks which one every method touches.
    /// </summary>
    public PackedSprite[] m_BI = new PackedSprite[2];
    public ImageLoader[] m_ImageLoader = new ImageLoader[2];
    public FT_Text[] m_TitleText = new FT_Text[2];
    public FT_Text[] m_ArtistText = new FT_Text[2];

    public GameObject[] m_DownloadProgress = new GameObject[2];
    public SimpleSprite[] m_DownloadGage = new SimpleSprite[2];

    public GameObject[] m_MusicloadProgress = new GameObject[2];
    public SimpleSprite[] m_MusicLoadGage = new SimpleSprite[2];

    public UIButton[] m_DownloadCancelBtn = new UIButton[2];
    public FT_Text[] m_TipText = new FT_Text[2];
    public PackedSprite m_DemoIcon_LandScape;
    public PackedSprite m_DemoIcon_Portrait;
	
	delegateCancel mOnCancelHandler;

	int mAlbumIndex;
	/// <summary>
	/// Position captured in DoStart and used as the resting point for every slide-in and slide-out
	/// animation.
	/// </summary>
	Vector3 mDefPosition;
    _GetMusicInfobyAlbumIDX mMusicData;
    /// <summary>
    /// Asset index of the song's packed data, used both to check for or download the pack and to
    /// load its asset bundle.
    /// </summary>
    string mKey = string.Empty;
	
	int mDownloaderId;
    int mImageLoaderId;
    /// <summary>
    /// Number of downloads the download gauge is split across: 1 when only the album image is
    /// fetched, 2 when the pack must be downloaded too.
    /// </summary>
    int mDownloadCount = 1;

    float mDownloadGageWidth = 0;
    float mMusicloadGageWidth = 0;
    /// <summary>
    /// Share of the download gauge already earned by finished downloads, from 0 to 1; in-flight
    /// progress is added on top of it.
    /// </summary>
    float mDownloadProgress = 0;        //다운로드 진행 Rate

    bool mPortraitMode = true;

    protected override void DoStart()
    {
		mDefPosition = transform.position;
    }
	
	public void Active(delegateCancel cancelHandler, _GetMusicInfobyAlbumIDX data, int albumIndex)
	{
		gameObject.SetActiveRecursively(true);
        Debug.Log("***STOP!");
        // Demo play is on when the player's coin is below the song's cash cost, but ticket time or
        // event ticket time forces it off.
        if (BRIVONOR.Singleton<NetworkData>.Instance.Coin < data.purchase_cash_cost )
            GlobalData.Instance.IsDemoPlay = true;
        else
            GlobalData.Instance.IsDemoPlay = false;

        if (GUI_Main.Instance.IsTicketTime == true || GUI_Main.Instance.IsEventTicketTime == true)
        {
            Debug.Log("!@#(!@*#$!(@$*!@(*$!(*@$(!*$(!*@$!");
            GlobalData.Instance.IsDemoPlay = false;
        }

        mDownloadProgress = 0;

        // Angle 설정 (3/4)
        bool demoBool = false;
        Vector3 self = transform.localEulerAngles;
        //변경한 현재 화면방향으로 Screen 적용
        if (GlobalData.Instance.CurrentDisplay == ScreenOrientation.Portrait)
        {
            self.z = GlobalData.Instance.GetOrientationAngle();
            m_PortraitObj.SetActiveRecursively(true);
            m_LandscapeObj.SetActiveRecursively(false);
            mPortraitMode = true;

            demoBool = GlobalData.Instance.IsDemoPlay;
            m_DemoIcon_Portrait.gameObject.active = demoBool;
        }
        else
        {
            self.z = GlobalData.Instance.GetOrientationAngle();
            m_PortraitObj.SetActiveRecursively(false);
            m_LandscapeObj.SetActiveRecursively(true);
            mPortraitMode = false;

            demoBool = GlobalData.Instance.IsDemoPlay;
            m_DemoIcon_LandScape.gameObject.active = demoBool;
        }
        transform.localEulerAngles = self;

        if (mPortraitMode)
        {
            // Only the cancel button of the visible orientation is wired to OnCancelClicked.
            m_DownloadCancelBtn[0].SetValueChangedDelegate(OnCancelClicked);
        }
        else
        {
            m_DownloadCancelBtn[1].SetValueChangedDelegate(OnCancelClicked);
        }
		mMusicData			= data;
		mAlbumIndex			= albumIndex;
		mKey = data.music_asset_idx;
		mOnCancelHandler	= cancelHandler;
		
        if (mPortraitMode)
        {
            mDownloadGageWidth = m_DownloadGage[0].width;
            mMusicloadGageWidth = m_MusicLoadGage[0].width;
            m_DownloadProgress[0].SetActiveRecursively(true);
            m_MusicloadProgress[0].SetActiveRecursively(false);

            //download albumImage
            m_ImageLoader[0].IsManuallyImage(mMusicData.album_asset_idx, DownloadData.DATA_TYPE.PlayBackground);

            if (FT_Manager.Language == BRIVONOR.LocalizeType.Simplified_Chinese)
            {
                m_BI[0].PlayAnim("zh_sc");
            }
            else if (FT_Manager.Language == BRIVONOR.LocalizeType.Traditional_Chinese)
            {
                m_BI[0].PlayAnim("zh_tc");
            }
            else
            {
                m_BI[0].PlayAnim("default");
            }
            m_TitleText[0].SetText(data.title);
            m_ArtistText[0].SetText(data.music_artist_name);
            string tmp = string.Empty;
            // Random.Range with int arguments excludes the upper bound, so idx runs from 1 to 21;
            // a tip whose string is empty is skipped by drawing again.
            while (tmp.Length == 0)
            {
                int idx = Random.Range(1, 22);
                tmp = GlobalData.GetString((StringDataEnum.TIPText)idx);
            }
            m_TipText[0].SetText(tmp);
        }
        else
        {
            mDownloadGageWidth = m_DownloadGage[1].width;
            mMusicloadGageWidth = m_MusicLoadGage[1].width;
            m_DownloadProgress[1].SetActiveRecursively(true);
            m_MusicloadProgress[1].SetActiveRecursively(false);

            //download albumImage
            m_ImageLoader[1].IsManuallyImage(mMusicData.album_asset_idx, DownloadData.DATA_TYPE.Information);
            
            if (FT_Manager.Language == BRIVONOR.LocalizeType.Simplified_Chinese)
            {
                m_BI[1].PlayAnim("zh_sc");
            }
            else if (FT_Manager.Language == BRIVONOR.LocalizeType.Traditional_Chinese)
            {
                m_BI[1].PlayAnim("zh_tc");
            }
            else
            {
                m_BI[1].PlayAnim("default");
            }
            m_TitleText[1].SetText(data.title);
            m_ArtistText[1].SetText(data.music_artist_name);
            string tmp = string.Empty;
            while (tmp.Length == 0)
            {
                int idx = Random.Range(1, 22);
                tmp = GlobalData.GetString((StringDataEnum.TIPText)idx);
            }
            m_TipText[1].SetText(tmp);
        }


		// Resets the download gauge to 0 before sliding in; passing no completion handler makes
		// ScreenInOut use OnActiveAnimEnd, which starts the downloads.
		SetProgress( true, 0 );
		ScreenInOut(true, false);
	}

	/// <summary>
	/// Starts the downloads once the slide-in finishes. If the pack already exists locally, only
	/// the image is downloaded and mDownloadCount is 1; otherwise both downloads run at once and
	/// each counts for half of the gauge.
	/// </summary>
	void OnActiveAnimEnd(EZAnimation anim)
	{
        if(BRIVONOR.Singleton<DownloadData>.Instance.Exists(mKey, DownloadData.DATA_TYPE.PackedData) == true )
        {
            mDownloadCount = 1;
        }
        else
        {
            mDownloadCount = 2;
        }
        //download album image
        mImageLoaderId = BRIVONOR.Singleton<DownloadData>.Instance.LoadImage(mMusicData.album_asset_idx, DownloadData.DATA_TYPE.PlayBackground, OnDownloadProgress, OnDownloadComplete, OnDownloadError);

        if (mDownloadCount == 2)
        {
            //download packData
            mDownloaderId = BRIVONOR.Singleton<DownloadData>.Instance.LoadData(mKey, DownloadData.DATA_TYPE.PackedData, OnDownloadProgress, OnDownloadComplete, OnDownloadError);
        }

	}

    private void LoadPackData()
    {
        LoadPackData(null);
    }

    /// <summary>
    /// With null bytes the asset bundle is loaded by key alone; bytes from a pack download that has
    /// just finished are passed straight to LoadAssetBundle.
    /// </summary>
    private void LoadPackData( byte[] bytes)
    {
        StartCoroutine(WaitDownloadProgressEnd(bytes));
        
    }
    IEnumerator WaitDownloadProgressEnd(byte[] bytes)
    {
        // Waits for the end of the frame and then 0.3 seconds, so the full download gauge is seen
        // before it is swapped for the music load gauge, which restarts at 0.
        yield return new WaitForEndOfFrame();

        //다음 진행이 바가 바뀌는 동안 약간의 텀을 줌
        yield return new WaitForSeconds(0.3f);

        if (mPortraitMode)
        {
            m_DownloadProgress[0].SetActiveRecursively(false);
            m_MusicloadProgress[0].SetActiveRecursively(true);
        }
        else
        {
            m_DownloadProgress[1].SetActiveRecursively(false);
            m_MusicloadProgress[1].SetActiveRecursively(true);
        }
        SetProgress(false, 0);
        if (null == bytes)
        {
            BRIVONOR.Singleton<DownloadData>.Instance.LoadAssetBundle(mKey, mMusicData.music_key, OnPackloadProgress, OnPackloadComplete, OnPackloadError);
        }
        else
        {
             BRIVONOR.Singleton<DownloadData>.Instance.LoadAssetBundle(mKey, mMusicData.music_key, bytes, OnPackloadProgress, OnPackloadComplete, OnPackloadError);
        }
    }

	
	void OnCancelClicked( IUIObject obj )
	{
        // mDownloadProgress moves only when a download completes or fails. With two downloads, the
        // image finishing (0.5) still allows cancel, but once the pack finishes and the share is
        // 1, cancel is ignored.
        if (mDownloadProgress > 0.9f) return;		//다운로드가 90% 이상일 경우 취소 버튼을 사용하지 못하게 함 (일단 막아봄....)

		Debug.Log("DownLoadProgress CancelClicked");
		
		// Only the pack download id is passed here; the image load id is not.
		BRIVONOR.Singleton<DownloadData>.Instance.CancelDownload(mDownloaderId);

		if( mOnCancelHandler != null )
		{
			mOnCancelHandler();
		}

		Deactive();
	}
	
	/// <summary>
	/// Completion callback of the failure alert popups: the button index and popup kind are ignored
	/// and the screen closes as it does on cancel.
	/// </summary>
	void OnLoadFailed( int btnIndex, PopupControl.Kind popupKind )
	{
		if( mOnCancelHandler != null )
		{
			mOnCancelHandler();
		}

		Deactive();
	}

    public void Deactive()
	{
		ScreenInOut(false, false);
	}
	
	void OnDeactiveAnimEnd( EZAnimation anim )
	{
        m_ImageLoader[0].Close();
        m_ImageLoader[1].Close();
		gameObject.SetActiveRecursively( false );
	}

	public void ScreenInOut(bool screenIn, bool bLeft)    
	{
		ScreenInOut(screenIn, bLeft, null);
	}

	public void ScreenInOut(bool screenIn, bool bLeft, EZAnimation.CompletionDelegate completeHandler)
	{
		// A handler from the caller replaces the defaults; otherwise sliding in ends in
		// OnActiveAnimEnd and sliding out ends in OnDeactiveAnimEnd.
		EZAnimation.CompletionDelegate del = null;
		if( completeHandler == null )
		{
			if( screenIn == true )
			{
				del = OnActiveAnimEnd;
			}
			else
			{
				del = OnDeactiveAnimEnd;
			}
		}
		else
		{
			del = completeHandler;
		}

	    // Angle 설정 (3/4)
		if( GlobalData.Instance.CurrentDisplay == ScreenOrientation.Portrait ) 
		{
			AnimateScreenInOut.Do( gameObject, bLeft ? -1 : 1, 0, screenIn, mDefPosition, new Vector3(Screen.width, Screen.height)*2, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ExponentialOut), 0.5f, 0, null, del );
		}
		else
		{
			AnimateScreenInOut.Do( gameObject, 0, bLeft ? -1 : 1, screenIn, mDefPosition, new Vector3(Screen.width, Screen.height)*2, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ExponentialOut), 0.5f, 0, null, del );
		}
	}

	void SetProgress( bool isDownload, float progress )
	{
		// isDownload picks the download gauge or the music load gauge of the current orientation;
		// only the music load gauges are null-checked.
		if( isDownload == true )
		{
            if (mPortraitMode)
            {
                m_DownloadGage[0].TruncateRight(progress);
            }
            else
            {
                m_DownloadGage[1].TruncateRight(progress);
            }
		}
		else
		{
            if (mPortraitMode)
            {
                if (m_MusicLoadGage[0] != null)
                {
                    m_MusicLoadGage[0].TruncateRight(progress);
                }
            }
            else
            {
                if (m_MusicLoadGage[1] != null)
                {
                    m_MusicLoadGage[1].TruncateRight(progress);
                }
            }
		}
	}

    #region LoadData
    /// <summary>
    /// These asset bundle handlers mirror the pack load handlers below; onAssetBundleComplete
    /// differs only in not stopping the playing music.
    /// </summary>
    private void onAssetBundleProgress(int id, string key, float progress)
    {
        SetProgress(false, progress);
    }

    private void onAssetBundleError(int id, string key, string errorMessage)
	{
        
	}

	private void onAssetBundleComplete(int id, string key, NowPlayData playData)
	{
		GlobalData.Instance.g_NowPlayData.PlayClear();
		GlobalData.Instance.g_NowPlayData.PlayClone( playData );
		GlobalData.Instance.g_ActiveContents = GlobalEnum.ContentsSub.MusicSelect;
		

		//No result....
		StartCoroutine(WaitUIEnd());
	}
    #endregion

    #region DownLoad
    private void OnPackloadProgress(int id, string key, float progress)
    {
        SetProgress(false, progress);
    }

    private void OnPackloadError(int id, string key, string error_msg)
    {
        Debug.Log(string.Format("** OnDownloadError {0} / {1} / {2}", id, key, error_msg));

        AlertData data = new AlertData(
            GlobalData.GetString(StringDataEnum.AlertMsg.MUSICLOADING),
            GlobalData.GetString(StringDataEnum.AlertMsg.MusicloadFailed),
            GlobalData.GetString(StringDataEnum.UITEXT.OK));
        // OnLoadFailed runs when the alert is closed, so a pack load failure ends the same way as
        // a cancel.
        GUI_Main.Instance.Popup(PopupControl.Kind.Alert, transform.position, OnLoadFailed, data);
    }

    private void OnPackloadComplete(int id, string key, NowPlayData playData)
    {
        Debug.Log("-- OnPackloadComplete:" + key + "/" + playData.GetNoteData().Length);

        // Stops all music before the global play data is replaced, first by clearing it and then
        // by cloning the loaded data into it.
        PB_Audio.AllMusicStop(false);

        GlobalData.Instance.g_NowPlayData.PlayClear();
        GlobalData.Instance.g_NowPlayData.PlayClone(playData);
        GlobalData.Instance.g_ActiveContents = GlobalEnum.ContentsSub.MusicSelect;

        //No result....
        StartCoroutine(WaitUIEnd());
    }
    #endregion

    /// <summary>
    /// Keeps the loading screen up for 3 seconds after the pack loads, then slides it out with
    /// OnLoadGamePlay in place of the usual hide handler.
    /// </summary>
    IEnumerator WaitUIEnd()
    {
        yield return new WaitForEndOfFrame();

        yield return new WaitForSeconds(3.0f);
        ScreenInOut(false, false, OnLoadGamePlay);
    }
	
	
	void OnLoadGamePlay(EZAnimation anim)
	{
        // The downloaded album image becomes the gameplay background only when the image option is
        // on; otherwise the background is set to null.
        if (GlobalData.Instance.OptionImage)
        {
            if (mPortraitMode)
            {
                //set background
                GlobalData.Instance.g_NowPlayData.SetBackground(m_ImageLoader[0].GetImage());    
            }
            else
            {
                GlobalData.Instance.g_NowPlayData.SetBackground(m_ImageLoader[1].GetImage());
            }
        }
        else
        {
            GlobalData.Instance.g_NowPlayData.SetBackground(null);
        }


        // The image loaders are closed only after their image has been handed to the play data;
        // then the panel hides and the gameplay screen opens.
        m_ImageLoader[0].Close();
        m_ImageLoader[1].Close();
		
		gameObject.SetActiveRecursively(false);
		GUI_Main.Instance.ActiveGUI( GlobalEnum.GUIType.GamePlay, false );
	}

    //------------
    //Download
    private void OnDownloadProgress(int id, string key, DownloadData.DATA_TYPE type, float progress)
    {
        // Adds the current download's share to what finished downloads have earned. Example with
        // two downloads: the image is done, giving 0.5, and the pack at 40% shows 0.5 + 0.4 / 2 =
        // 0.7.
        float value = mDownloadProgress + (progress / mDownloadCount);
        SetProgress(true, value);
    }

    private void OnDownloadError(int id, string key, DownloadData.DATA_TYPE type, int error, string error_msg )
    {
        Debug.Log(string.Format("** OnDownloadError {0} / {1} / {2} / {3} / {4}", id, key, type, error, error_msg  ));


        // An image failure does not stop loading. The loader is cleared, the image's share is
        // counted as done, and when there is no pack to download, the pack load starts at once.
        if (id == mImageLoaderId)
        {
            if (mPortraitMode)
            {
                m_ImageLoader[0].SetManuallyImage(null, false, null);
            }
            else
            {
                m_ImageLoader[1].SetManuallyImage(null, false, null);
            }
            
            //image파일 다운로드에 실패할 경우 기본 배경을 적용
            mDownloadProgress = Mathf.Max(mDownloadProgress, 1f / mDownloadCount);
            SetProgress(true, mDownloadProgress);
            

            if (mDownloadCount == 1)
            {
                LoadPackData();
            }
            return;
        }

        // Any other failure with error code 0 is dropped silently; a nonzero code shows the
        // download-failed alert, which closes the screen through OnLoadFailed.
        if (error == 0)
		{
			return;
		}
       
        AlertData data = new AlertData(
            GlobalData.GetString(StringDataEnum.AlertMsg.MUSICLOADING),
            GlobalData.GetString(StringDataEnum.AlertMsg.DownloadFailed),
            GlobalData.GetString(StringDataEnum.UITEXT.OK));
        GUI_Main.Instance.Popup( PopupControl.Kind.Alert, transform.position, OnLoadFailed, data );
    }

    private void OnDownloadComplete(int id, string key, DownloadData.DATA_TYPE type, Texture2D texture, string filepath, byte[] bytes)
    {
        if (id == mImageLoaderId)
        {
            // Max keeps the image's share from lowering progress. With one download the share is
            // 1, so the gauge is full and the pack load starts straight away.
            mDownloadProgress = Mathf.Max(mDownloadProgress, 1f / mDownloadCount);

            if (mPortraitMode)
            {
                m_ImageLoader[0].SetManuallyImage(texture, true, bytes);
            }
            else
            {
                m_ImageLoader[1].SetManuallyImage(texture, true, bytes);
            }
            
            SetProgress(true, mDownloadProgress);

            if (mDownloadCount == 1)
            {
                LoadPackData();
            }
        }
        else if (id == mDownloaderId)
        {
            mDownloadProgress = 1;
            SetProgress(true, mDownloadProgress);
            LoadPackData(bytes);
        }
    }

    protected override void DoOnDisable()
    {
        base.DoOnDisable();

        Debug.Log("Stop All Coroutine");
        // Stopping coroutines on disable keeps a pending WaitUIEnd or WaitDownloadProgressEnd from
        // acting on the panel after it is hidden.
        StopAllCoroutines();
    }
}
