/*
 * Shows a paged, scrolling music list that keeps at most three consecutive pages of Music2 items
 * loaded, and swaps pages in and out as the user scrolls past either end. Initialize stores the
 * request callbacks. Update and the Active and Refresh variants call them, and the answers come
 * back through AddMusicList, AddMyalbumList, EmptyMusicList and the RequestEndPage setter.
 * GlobalData.Instance.ReqestCount counts the page answers still expected in a batch. Pages are
 * buffered in m_musicInfoList until that count reaches zero, then laid out together and scrolled
 * to the position saved by UpdateContainerPosition. Removed items are parked under the pool
 * transform in m_sleepObj and reinserted before any new item is created from the prefab.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class MusicList2 : UnityBehaviour
{
	/// <summary>
	/// Callbacks supplied once through Initialize. The list never builds requests itself; it only
	/// calls these with page, album or container indexes and waits for the matching Add or
	/// RequestEndPage call.
	/// </summary>
	public delegate void delegateTitleClick();
	public delegate void delegateFirstRequest();
	public delegate void delegateRequestList(int currentIndex);
	public delegate void delegateRequestAlbumList(int albumIndex, int nContainer);
	public delegate void delegateOnAlbumSelected(int albumIndex, Vector3 position, bool _bIsAlbum, int _nMusicIndex);

	
	/// <summary>
	/// Prefab path, loaded once in Initialize into m_prefab; every new list item is created from
	/// it.
	/// </summary>
	public string m_strMusicPrefab;
	public MusicListContents m_MusicListContents;
	private GameObject m_prefab;
	private UIScrollList m_list;
	public PackedSprite m_Loading;
	public FT_Text m_InfoMusicListText;
	/// <summary>
	/// Container to restore on the next Refresh. A value above 0 makes OnRefreshFadeAnimEnd request
	/// three pages around it. OnRefreshFadeAnimEnd resets it to -1 after use, and -1 also makes the
	/// next first request reset the saved selection.
	/// </summary>
	private int mSavedContainerIndex;

	/// <summary>
	/// -1 means no album is open. Any other value makes AddMusicList insert a header item and show
	/// m_albumTitle, and makes UpdateContainerPosition skip saving the scroll position.
	/// </summary>
	private int m_selectAlbumIndex = -1;

    public int SelectAlbumIndex
    {
        get			{ return m_selectAlbumIndex;				}
        set			{ 
				Debug.Log( ">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>111 m_selectAlbumIndex - " + m_selectAlbumIndex );
				m_selectAlbumIndex = value; 
			}
    }


	/// <summary>
	/// True while the list fades out. Update and all three Refresh methods return early until the
	/// fade callback clears it.
	/// </summary>
	private bool mIsAnimating;

	private delegateFirstRequest mFirstRequestHandler;
	private delegateRequestList mRequestListHander;
	private delegateRequestAlbumList mRequestAlbumListHandler;
	private delegateOnAlbumSelected mOnAlbumSelectedHandler;
	private delegateTitleClick mTitleClickHandler;
	/// <summary>
	/// Buffered pages keyed by page number. Being sorted, layout walks them from the lowest page
	/// up; the buffer is emptied after each layout and by ClearList.
	/// </summary>
	private SortedDictionary<int, List<_GetMusicInfo>> m_musicInfoList;
	
	/// <summary>
	/// Bounds of the loaded page window. The values 999 and -1 mark an empty window, so the first
	/// page added becomes both start and end.
	/// </summary>
	private int m_nStartIndex = -1;
	private int m_nEndIndex = -1;
	
	
	/// <summary>
	/// Parent transform for items parked in m_sleepObj while they are out of the list.
	/// </summary>
	private Transform m_listPool;
	
	
	/// <summary>
	/// Position captured on the first activation. ScreenInOut slides relative to it, and later
	/// activations move the list back to it.
	/// </summary>
	private Vector3 mDefPosition;
	private bool mbDefPosition;
	
	
	/// <summary>
	/// Page number mapped to the number of items that page put in the list; used for insert
	/// offsets, for how many items an evicted page removes, and for the scroll restore.
	/// </summary>
	private Dictionary<int, int> m_container;
	
	/// <summary>
	/// Recycled list items. Every place that fills the list dequeues from here before creating a
	/// new item.
	/// </summary>
	private Queue<UIListItem> m_sleepObj;
	public GameObject m_albumTitle;
	
	private bool mRefreshWithSearchRequest;

	/// <summary>
	/// Set through RequestEndPage; while true, scrolling past the bottom requests no further page.
	/// </summary>
	private bool m_bRequestEndPage;
	/// <summary>
	/// Sort order of the last AddMusicList call; false lays each page out in reverse item order.
	/// </summary>
	private bool m_bSortIsASC;

	private _GetMusicInfo mMusicInfo;
    public _GetMusicInfo MusicInfo
    {
        get { return mMusicInfo; }
        set { mMusicInfo = value; }
    }

	
	public bool RequestEndPage
	{
		// Answers a page request that returned no page. It hides the loading sprite, re-enables
		// scrolling, stores the end flag and counts this answer toward the current batch.
		set
		{
			EndLoading();
			
			SetControlEnable( true );
			m_bRequestEndPage = value;
			
			
			// bInBatch is read before the decrement. Example: with ReqestCount 1 it becomes 0 and
			// the pages already buffered are laid out; with ReqestCount 0 the clamp keeps it at 0
			// and nothing is laid out.
			bool bInBatch = GlobalData.Instance.ReqestCount > 0;
			GlobalData.Instance.ReqestCount--;
			if(GlobalData.Instance.ReqestCount < 0)
			{
				GlobalData.Instance.ReqestCount = 0;
			}
			
			if( bInBatch && GlobalData.Instance.ReqestCount == 0 )
			{
				AddMusicList(true);
			}
		}
	}




	protected override void DoAwake()
	{
		// The album title bar stays hidden until an album header is laid out.
		m_albumTitle.SetActiveRecursively( false );
		
		base.DoAwake();
	}
	
	/// <summary>
	/// Must run before any other member: it creates m_container, m_sleepObj and m_musicInfoList and
	/// fetches m_list, all of which the other methods use without null checks.
	/// </summary>
	public void Initialize( delegateFirstRequest firstRequestHandler, delegateRequestList requestlistHandler, delegateOnAlbumSelected albumSelectedHandler, delegateRequestAlbumList requestAlbumListHandler, delegateTitleClick titleClickHandler )
	{
		m_listPool = GUI_Main.Instance.m_musicPool.transform;
		
		
		m_musicInfoList = new SortedDictionary<int, List<_GetMusicInfo>>();
		mTitleClickHandler = titleClickHandler;
		mRequestAlbumListHandler = requestAlbumListHandler;
		mFirstRequestHandler = firstRequestHandler;
		mRequestListHander = requestlistHandler;
		mOnAlbumSelectedHandler = albumSelectedHandler;	
		
		if (m_prefab == null) 
		{
			m_prefab = GUI_Base.PrefabLoad( m_strMusicPrefab );	
		}
		
		
		m_list = GetComponent< UIScrollList >();
		


		m_nStartIndex = 999;
		m_nEndIndex = -1;
		
		// Makes the next activation capture the current position as the default instead of
		// restoring it.
		mbDefPosition = true;
		
		if( m_container == null )
		{
			m_container = new Dictionary<int, int>();
		}
		m_container.Clear();
		
		if( m_sleepObj == null )
		{
			
			m_sleepObj = new Queue<UIListItem>();
		}
	}



	/// <summary>
    /// album list에 대한 정보를 가져오기 위한 처리
	/// </summary>
	/// <param name="musicInfo"></param>
	/// <param name="nContainer"></param>
	public void ActiveAlbumList( _GetMusicInfo musicInfo, int nContainer )
	{		
		// Opens an album by calling the album request directly. Unlike RequestAlbumList there is
		// no fade and no ClearList here.
		m_nStartIndex = 999;
		m_nEndIndex = -1;
		
		m_albumTitle.SetActiveRecursively( false );

		m_bRequestEndPage = false;
		gameObject.active = true;
		
		
		m_selectAlbumIndex = musicInfo.album_idx;
		Debug.Log( "zzzzzzzzzzzzzzz m_selectAlbumIndex - " + m_selectAlbumIndex );
		mMusicInfo = musicInfo;
		

		
		// The first activation records the position; later ones move the list back to it.
		if ( mbDefPosition )
		{
			mbDefPosition = false;
			
			mDefPosition = transform.position;	
		}
		else
		{
			transform.position = mDefPosition;
		}
		
		
		
		GlobalData.Instance.CurrentContainerIndex = 0;
		m_InfoMusicListText.gameObject.active = false;
		
		BeginLoading();
		
		mRequestAlbumListHandler( m_selectAlbumIndex, nContainer );
	}
	
	
	
	
	
	/// <summary>
	/// Shows the list. With bRequest it also starts a fresh two-answer batch from the first page,
	/// after clearing the album and the saved selection.
	/// </summary>
	public void Active( bool bRequest = false )
	{
		m_nStartIndex = 999;
		m_nEndIndex = -1;
		
		m_bRequestEndPage = false;
		
		gameObject.active = true;
		m_albumTitle.SetActiveRecursively(false);

		
		if ( mbDefPosition )
		{
			mbDefPosition = false;
			
			mDefPosition = transform.position;	
		}
		else
		{
			
			transform.position = mDefPosition;
		}
		
		m_InfoMusicListText.gameObject.active = false;
		
		if( bRequest )
		{
			
			
			GlobalData.Instance.CurrentContainerIndex = 0;
			m_selectAlbumIndex = -1;
			
			BeginLoading();
			
			
			GlobalData.Instance.g_SavedMusicListState.mSelectMusicIndex = 0;
			
			// Layout waits for two answers, counted down by AddMusicList and RequestEndPage.
			GlobalData.Instance.ReqestCount = 2;
			mFirstRequestHandler();
		}
	}
	
	/// <summary>
	/// 마이 섹션에 사용
    /// 마이섹션의 경우는 자동 리스트 요청을 하지 않기 때문에 
	/// 컨테이너 위치 값을 지정을 해줌.
	/// </summary>
	public void Active( int nContainerIndex )
	{
		// Captures the default position only on first use and never restores it.
		// Refresh(nContainerIndex) then chooses between a three-page restore and a first request.
		Debug.Log( "ZZZZZZZZZZZZZZZZZZZZZZZZZZZZ - Active(int nContainerIndex) " + nContainerIndex );
		
		m_nStartIndex = 999;
		m_nEndIndex = -1;
		
		m_bRequestEndPage = false;
		
		
		if ( mbDefPosition )
		{
			mbDefPosition = false;
			
			mDefPosition = transform.position;	
		}
		
		m_albumTitle.SetActiveRecursively( false );
		m_selectAlbumIndex = -1;

		GlobalData.Instance.CurrentContainerIndex = nContainerIndex;
		m_InfoMusicListText.gameObject.active = false;
		gameObject.active = true;
		Refresh( nContainerIndex );
	}
	
	/// <summary>
	/// Hides the list and parks all items for reuse; the window resets to empty.
	/// </summary>
	public void Deactive()
	{
		EndLoading();
		
		gameObject.active = false;

		m_InfoMusicListText.gameObject.active = false;
		ClearList();

		
		m_nStartIndex = 999;
		m_nEndIndex = -1;
	}
	
	
	protected override void DoOnDestroy()
	{
		
		// Drops the references to parked items; the pooled objects themselves are left in place.
		m_sleepObj.Clear();
		
		
		base.DoOnDestroy();
	}
	
	public void BeginLoading()
	{
		
		
		m_Loading.gameObject.active = true;
		m_Loading.PlayAnim( "Active" );
	}
	
	public void EndLoading()
	{
		
		m_Loading.StopAnim();
		m_Loading.gameObject.active = false;
	}
	
	
	
	public void HideText()
	{
		m_InfoMusicListText.gameObject.active = false;
	}
	
	/// <summary>
	/// Update only pages while control is enabled, so disabling it here blocks a second request
	/// until the answer arrives.
	/// </summary>
	public void SetControlEnable( bool bEnable )
	{
		m_list.controlIsEnabled = bEnable;
	}

	
	
	/// <summary>
	/// Switches to an album's songs. The current items fade out first, or the request is made at
	/// once when the list is empty.
	/// </summary>
	public void RequestAlbumList( int albumIndex )
	{
		m_bRequestEndPage = false;
		
		Debug.Log( "zzzzzzzzzzzzzzz m_selectAlbumIndex - " + m_selectAlbumIndex );
		m_selectAlbumIndex = albumIndex;
		
		// Set before starting the fade so Update and the Refresh methods stay idle until
		// OnAlbumSelectFadeAnimEnd runs.
		mIsAnimating = true;
		
		
		if( m_list.Count > 0 )
		{
			AnimateFadeAlpha.Do( m_list.gameObject, EZAnimation.ANIM_MODE.To, 1.0f, 0f, false, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear), 0.5f, 0, null, OnAlbumSelectFadeAnimEnd );
		}
		else
		{
			OnAlbumSelectFadeAnimEnd( null );
		}
	}
	
	private void OnAlbumSelectFadeAnimEnd( EZAnimation anim )
	{
		mIsAnimating = false;
		
		// Read before clearing so the album request is sent with the container the user was on.
		int nCurrentContainderIndex = GlobalData.Instance.CurrentContainerIndex;
		ClearList();
		
		
		if( mRequestAlbumListHandler != null )
		{
			mRequestAlbumListHandler( m_selectAlbumIndex, nCurrentContainderIndex );
		}
	}
	
	/// <summary>
	/// Slides the list horizontally in portrait and vertically otherwise, over 0.3 seconds,
	/// relative to mDefPosition; bLeft picks the negative direction.
	/// </summary>
	public void ScreenInOut( bool screenIn, bool bLeft )
	{
		if( GlobalData.Instance.CurrentDisplay == ScreenOrientation.Portrait )
		{
			AnimateScreenInOut.Do( gameObject, (bLeft ? -1 : 1), 0, screenIn, mDefPosition, ContentsControl.CONTENT_SIZE, EZAnimation.GetInterpolator( EZAnimation.EASING_TYPE.QuartEaseOut ), 0.3f, 0, null, null );
		}
		else
		{
			AnimateScreenInOut.Do( gameObject, 0, (bLeft ? -1 : 1), screenIn, mDefPosition, ContentsControl.CONTENT_SIZE, EZAnimation.GetInterpolator( EZAnimation.EASING_TYPE.QuartEaseOut ), 0.3f, 0, null, null );
		}
	}
	
	/// <summary>
	/// Stores the container to restore, then runs the common Refresh, which may still return early.
	/// </summary>
	public void Refresh( int savedContainerIndex )
	{
		
		
		m_nStartIndex = 999;
		m_nEndIndex = -1;
		
		m_bRequestEndPage = false;
		
		
		Debug.Log( "!!!!!!!   mSavedContainerIndex = savedContainerIndex; " );
		mSavedContainerIndex = savedContainerIndex;

		Refresh();
	}
	
	
	/// <summary>
	/// Reloads the open album. The current items fade out unless the list is empty or
	/// CurrentContainerIndex falls outside 0 to m_list.Count - 1, in which case the list is cleared
	/// at once.
	/// </summary>
	public void RefreshAlbum()
	{
		if( mIsAnimating )
		{
			return;
		}
		
		m_nStartIndex = 999;
		m_nEndIndex = -1;
		
		m_albumTitle.SetActiveRecursively(false);
		
		m_bRequestEndPage = false;
		m_InfoMusicListText.gameObject.active = false;
		int nCurrentContainderIndex = GlobalData.Instance.CurrentContainerIndex;
		if( m_list.Count > 0 )
		{
			if( nCurrentContainderIndex < 0 || nCurrentContainderIndex >= m_list.Count )
			{
				Debug.LogWarning( "!! Invalid mCurrentContainerIndex : " + nCurrentContainderIndex );
			}
			else
			{
				AnimateFadeAlpha.Do( m_list.gameObject, EZAnimation.ANIM_MODE.To, 1.0f, 0f, false, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear), 0.5f, 0, null, OnRefreshAlbumFadeAnimEnd );
				
				mIsAnimating = true;
				return;
			}
		}
		
		OnRefreshAlbumFadeAnimEnd( null );
	}
	
	private void OnRefreshAlbumFadeAnimEnd( EZAnimation anim )
	{
		ClearList();
		
		mIsAnimating = false;

		Debug.Log( ">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>> m_selectAlbumIndex - " + m_selectAlbumIndex );
		if( mRequestAlbumListHandler != null )
		{
			// The reload always passes -1 as the container.
			mRequestAlbumListHandler( m_selectAlbumIndex, -1 );
		}
	}

	public void Refresh( int savedContainerIndex, bool _bMusicIsOpen )
	{
		
		m_bRequestEndPage = false;

		mSavedContainerIndex = savedContainerIndex;
		Refresh();
	}
	
	
	/// <summary>
	/// Clears the list with a fade and starts a new load, either the three-page restore or the
	/// first request.
	/// </summary>
	public void Refresh()
	{

		Debug.Log( " Refresh() " );

		if( mIsAnimating )
		{
			return;
		}
		
		Debug.Log( "GlobalData.Instance.ReqestCount - " + GlobalData.Instance.ReqestCount );
		// A batch is still outstanding, so the refresh is ignored rather than mixing two batches.
		if( GlobalData.Instance.ReqestCount != 0 )
		{
			return;
		}
		
		
		BeginLoading();
		
		Debug.Log( " Refresh() b" );


		m_nStartIndex = 999;
		m_nEndIndex = -1;

		m_albumTitle.SetActiveRecursively(false);
		
		m_bRequestEndPage = false;
		m_InfoMusicListText.gameObject.active = false;
		int nCurrentContainderIndex = GlobalData.Instance.CurrentContainerIndex;
		if( m_list.Count > 0 )
		{
			if( nCurrentContainderIndex < 0 || nCurrentContainderIndex >= m_list.Count )
			{
				Debug.LogWarning( "!! Invalid mCurrentContainerIndex : " + nCurrentContainderIndex );
			}
			else
			{
				AnimateFadeAlpha.Do( m_list.gameObject, EZAnimation.ANIM_MODE.To, 1.0f, 0f, false, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear), 0.5f, 0, null, OnRefreshFadeAnimEnd );
				
				mIsAnimating = true;
				return;
			}
		}
		
		OnRefreshFadeAnimEnd( null );
	}

	
	/// <summary>
	/// Clears the list for a new search and leaves the album. With withRequest it also starts a
	/// first request; without it the search prompt text stays shown.
	/// </summary>
	public void RefreshForSearch( bool withRequest )
	{
		Debug.Log( "RefreshForSearch @#!#!@#!#" );
		
		if( mIsAnimating )
		{
			return;
		}

		Debug.Log( "EEEEEEEEEEEEEEEEEEEEEEEEEEEEEEEEEEEEEEEEEEEEEEE" );
		
		m_nStartIndex = 999;
		m_nEndIndex = -1;
		
		m_albumTitle.SetActiveRecursively(false);
		
		m_bRequestEndPage = false;
		
		mRefreshWithSearchRequest = withRequest;
		
		
		m_selectAlbumIndex = -1;
		mMusicInfo = null;
		m_InfoMusicListText.gameObject.active = false;
		int nCurrentContainderIndex = GlobalData.Instance.CurrentContainerIndex;
		if( m_list.Count > 0 )
		{
			if( nCurrentContainderIndex < 0 || nCurrentContainderIndex >= m_list.Count )
			{
				Debug.LogWarning( "!! Invalid mCurrentContainerIndex : " + nCurrentContainderIndex );
			}
			else
			{
				AnimateFadeAlpha.Do( m_list.gameObject, EZAnimation.ANIM_MODE.To, 1.0f, 0f, false, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear), 0.5f, 0, null, OnRefreshFadeAnimEndForSearch );
				
				mIsAnimating = true;
				return;
			}
		}
		
		OnRefreshFadeAnimEndForSearch( null );
	}
	
	private void OnRefreshFadeAnimEndForSearch( EZAnimation anim )
	{
		mIsAnimating = false;
		
		m_InfoMusicListText.gameObject.active = true;
		m_InfoMusicListText.SetText( GlobalData.GetString( StringDataEnum.UITEXT.SEARCH ) );
		
		ClearList();
		
		
		if( mRefreshWithSearchRequest )
		{
			m_InfoMusicListText.gameObject.active = false;
			
			BeginLoading();
			
			
			GlobalData.Instance.g_SavedMusicListState.mSelectMusicIndex = 0;
			
			GlobalData.Instance.ReqestCount = 2;
			mFirstRequestHandler();
		}
	}
	
	/// <summary>
	/// Example: mSavedContainerIndex 5 requests 4, 5 and 6, expects three answers and sets
	/// CurrentContainerIndex to 5; the -1 reset then sends the next refresh to the first request.
	/// </summary>
	private void OnRefreshFadeAnimEnd( EZAnimation anim )
	{
		ClearList();
		
		m_selectAlbumIndex = -1;
		mIsAnimating = false;
		
		BeginLoading();
		
		if( mSavedContainerIndex > 0 )
		{
			GlobalData.Instance.ReqestCount = 3;
			Debug.Log( "~~~~~~~~ mSavedContainerIndex " + mSavedContainerIndex );
			GlobalData.Instance.CurrentContainerIndex = mSavedContainerIndex;
			mRequestListHander( mSavedContainerIndex-1 );
			mRequestListHander( mSavedContainerIndex );
			mRequestListHander( mSavedContainerIndex+1 );
			mSavedContainerIndex = -1;
		}
		else
		{
			Debug.Log( "))))))))))))))))))))))))) m_requestCount = 2 " );
			GlobalData.Instance.ReqestCount = 2;
			mFirstRequestHandler();
			
			// Only -1 resets the saved selection; 0, the initial value, keeps it.
			if( mSavedContainerIndex == -1 )
			{
				GlobalData.Instance.g_SavedMusicListState.mSelectMusicIndex = 0;
			}
		}
	}
	





	public void AddMyalbumList( int myAlbumIndex, List<_GetMusicInfobyMyAlbumIDX> albumList )
	{
		// Lays out one custom album in a single pass: a header item, then one item per song
		// converted to _GetMusicInfo with album_idx set to myAlbumIndex.
		if( m_Loading.gameObject.active )
		{
			EndLoading();
		}

		        
		// Equal bounds make Update's start-to-end test fail, so no paging happens while this list
		// is shown; m_container is not filled.
		m_nStartIndex = 0;
        m_nEndIndex = 0;

		
		Music2 music;
		UIListItem item;
		
		List<GameObject> objs = new List<GameObject>();
			int nMusicContainerIndex = 0;
        if (m_sleepObj.Count > 0)
        {
            item = m_sleepObj.Dequeue();
            m_list.InsertItem(item, nMusicContainerIndex);

        }
        else
        {
            item = (UIListItem)m_list.CreateItem(m_prefab, nMusicContainerIndex);

            objs.Clear();
            EZCamera.GetAllGUIObject(item.gameObject, ref objs, false);
            EZCamera.Rescale(ref objs);
            item.CalcSize();
        }

        item.gameObject.SetActiveRecursively(true);


        music = item.gameObject.GetComponent<Music2>();
		// The header item gets no music info; only the real songs get the selection callback.
		music.Init( null, null );


		m_albumTitle.SetActiveRecursively(true);
		nMusicContainerIndex++;
		
		
		AlbumTitleBar albumTitle = m_albumTitle.GetComponent<AlbumTitleBar>();
		albumTitle.Init( mMusicInfo, new AlbumTitleBar.BackButtonClickHandler( OnTitleSelected ) );
		FadeBack( m_albumTitle );
		
		
		for( int i = 0; i < albumList.Count; i++ )
		{
            if (m_sleepObj.Count > 0)
            {
                item = m_sleepObj.Dequeue();
                m_list.InsertItem(item, nMusicContainerIndex);

            }
            else
            {
                item = (UIListItem)m_list.CreateItem(m_prefab, nMusicContainerIndex);


                objs.Clear();
                EZCamera.GetAllGUIObject(item.gameObject, ref objs, false);
                EZCamera.Rescale(ref objs);
                item.CalcSize();

            }

            for( int j = 0; j < item.transform.GetChildCount(); j++ )
            {
                FadeBack(item.transform.GetChild(j).gameObject);
            }

            _GetMusicInfobyMyAlbumIDX aIByMyAlbumb = albumList[i];
            _GetMusicInfo musicAlbumInfo = new _GetMusicInfo();

            musicAlbumInfo.album_artist_name = aIByMyAlbumb.music_artist_name;
            musicAlbumInfo.album_asset_idx = aIByMyAlbumb.album_asset_idx;
            musicAlbumInfo.album_idx = myAlbumIndex;
            musicAlbumInfo.grade = aIByMyAlbumb.grade;
            musicAlbumInfo.is_album = false;
            musicAlbumInfo.is_hot = aIByMyAlbumb.is_hot;
            musicAlbumInfo.is_new = aIByMyAlbumb.is_new;
            musicAlbumInfo.is_perfect = false;
            musicAlbumInfo.level = aIByMyAlbumb.level;
            musicAlbumInfo.music_idx = aIByMyAlbumb.music_idx;
            musicAlbumInfo.purchase_type = aIByMyAlbumb.purchase_type;
            musicAlbumInfo.title = aIByMyAlbumb.title;

            music = item.gameObject.GetComponent<Music2>();
            music.Init(musicAlbumInfo, new Music2.delegateOnSelected(OnAlbumSelected));
            // All songs count as page 0. Example: song 3 of 8 gets 3/8 + 0.0001 = 0.3751.
            music.m_fPageIndex = (float)i / (float)albumList.Count;
            music.m_fPageIndex += 0.0001f;


            nMusicContainerIndex++;
		}
		
		EZCamera.Sort();
	}

	
	public void AddMusicList( int page, List<_GetMusicInfo> musicInfoList, bool bSortIsASC, GlobalEnum.SubMenus _eSortType = GlobalEnum.SubMenus.None )
	{
		
		AddMusicList( false, page, musicInfoList, false , bSortIsASC, _eSortType );
	}

	
	/// <summary>
	/// Adds one page answer. It first moves the window to include the page, evicting the page at
	/// the far end once the window would span more than three pages, then buffers the page until
	/// its batch is complete.
	/// </summary>
	public void AddMusicList( bool forcedMoveContainer, int page, List<_GetMusicInfo> musicInfoList, bool bFirst, bool bSortIsASC, GlobalEnum.SubMenus _eSortType = GlobalEnum.SubMenus.None )
	{
		Debug.Log( "AddMusicList - " + GlobalData.Instance.ReqestCount );

		
		
		m_bSortIsASC = bSortIsASC;




		int nContainerOffset = 0;

        // Example: window 3 to 5 and page 2 arrives. Start becomes 2, and since 5 - 2 = 3 > 2,
        // page 5's items are taken off the tail and parked, and end becomes 4; the end flag is
        // cleared because a later page exists again.
        if (m_nStartIndex > page)
        {
            m_nStartIndex = page;
            if (m_nEndIndex - m_nStartIndex > 2)
            {
                UIListItem removedItem = null;

                for (int i = 0; i < m_container[m_nEndIndex]; i++)
                {
                    nContainerOffset = m_list.Count - 1;

                    removedItem = (UIListItem)m_list.GetItem(nContainerOffset);
                    m_sleepObj.Enqueue(removedItem);
                    m_list.RemoveItem(nContainerOffset, false);
                    removedItem.transform.parent = m_listPool;
                }

                m_bRequestEndPage = false;
                m_container.Remove(m_nEndIndex);
                m_nEndIndex--;
            }
        }

        // Mirror case: a page past the end evicts the first page's items from the head and moves
        // start up by one.
        if (m_nEndIndex < page)
        {
            m_nEndIndex = page;
            if (m_nEndIndex - m_nStartIndex > 2)
            {
                UIListItem removedItem = null;

                for (int i = 0; i < m_container[m_nStartIndex]; i++)
                {
                    removedItem = (UIListItem)m_list.GetItem(0);
                    m_sleepObj.Enqueue(removedItem);
                    m_list.RemoveItem(0, false);
                    removedItem.transform.parent = m_listPool;
                }
                m_container.Remove(m_nStartIndex);
                m_nStartIndex++;
            }
        }
        

        if (m_Loading.gameObject.active)
        {
            EndLoading();
        }



		bool bMove = false;
		
		// Both are plain Adds, so a page number already buffered or loaded throws.
		m_musicInfoList.Add( page, musicInfoList );
		m_container.Add( page, musicInfoList.Count );
		
		// Inside a batch, every answer but the last only buffers; the last lays everything out
		// with the saved-position scroll. Outside a batch, the page is laid out at once.
		if( GlobalData.Instance.ReqestCount > 0 )
		{
			GlobalData.Instance.ReqestCount--;
			if( GlobalData.Instance.ReqestCount != 0 )
			{
				return;
			}
			bMove = true;
		}
		
		AddMusicList( bMove );
	}
	
	/// <summary>
	/// Inserts every buffered page into the list at the right offset and then scrolls.
	/// bRequestCountZero marks the end of a batch, which restores the saved position instead of
	/// keeping the current view.
	/// </summary>
	private void AddMusicList( bool bRequestCountZero )
	{
		
		bool bFirstAdd = false;
		int nContainerOffset = 0;
		
		
		
		// SortedDictionary enumerates in key order, so this is the lowest buffered page.
		SortedDictionary<int, List<_GetMusicInfo>>.Enumerator ee = m_musicInfoList.GetEnumerator();
		ee.MoveNext();
		
		
		if( !bRequestCountZero )
		{
			// The insert point is the item count of loaded pages below the first buffered page.
			// Example: m_container {3:10, 4:10, 5:10} with page 5 buffered gives 20, so it is
			// appended; a prepended page 2 gives 0.
			foreach( KeyValuePair< int, int > pair in m_container )
			{
				if( pair.Key < ee.Current.Key )
				{
					nContainerOffset += pair.Value;
				}
			}
			
			if( nContainerOffset == 0 )
			{
				bFirstAdd = true;
			}
		}
		
		
		
		bool isExistNew = false;
		Music2 music;
		UIListItem item;
		
		
		List<GameObject> objs = new List<GameObject>();

        // In album mode, a header item with no music info goes first, and the title bar is bound
        // to mMusicInfo with OnTitleSelected as its back button.
        if (m_selectAlbumIndex != -1)
        {
            if (m_sleepObj.Count > 0)
            {
                item = m_sleepObj.Dequeue();
                m_list.InsertItem(item, nContainerOffset);
            }
            else
            {
                Debug.Log("!!!!!!!!!!! Create !!! ");
                item = (UIListItem)m_list.CreateItem(m_prefab, nContainerOffset);
                item.transform.position = m_list.transform.position;
                isExistNew = true;
                objs.Clear();
                EZCamera.GetAllGUIObject(item.gameObject, ref objs, false);
                EZCamera.Rescale(ref objs);
                item.CalcSize();
            }


            item.gameObject.SetActiveRecursively(true);

            music = item.gameObject.GetComponent<Music2>();
            music.Init(null, null);



            m_albumTitle.SetActiveRecursively(true);
            nContainerOffset++;
            
            
            AlbumTitleBar albumTitle = m_albumTitle.GetComponent<AlbumTitleBar>();
            albumTitle.Init(mMusicInfo, new AlbumTitleBar.BackButtonClickHandler(OnTitleSelected));
            FadeBack(m_albumTitle);
        }
        else
        {
            m_albumTitle.SetActiveRecursively(false);
        }



		List<_GetMusicInfo> musicInfoList = null;
		foreach( KeyValuePair<int, List<_GetMusicInfo>> pair in m_musicInfoList )
		{
			
			
			musicInfoList = pair.Value;
			if ( !m_bSortIsASC ) 
			{
				// Reverse order walks each page from its last item, but the page fraction still
				// counts up from 0 in insertion order.
				for( int i = musicInfoList.Count - 1; i > -1; i-- )
				{
                    if (m_sleepObj.Count > 0)
                    {

                        item = m_sleepObj.Dequeue();
                        m_list.InsertItem(item, nContainerOffset);
                    }
                    else
                    {
                        Debug.Log("!!!!!!!!!!! Create !!! ");
                        item = (UIListItem)m_list.CreateItem(m_prefab, nContainerOffset);
                        item.transform.position = m_list.transform.position;
                        isExistNew = true;


                        objs.Clear();
                        EZCamera.GetAllGUIObject(item.gameObject, ref objs, false);
                        EZCamera.Rescale(ref objs);
                        item.CalcSize();
                    }


                    for (int j = 0; j < item.transform.GetChildCount(); j++)
                    {
                        FadeBack(item.transform.GetChild(j).gameObject);
                    }
                    music = item.gameObject.GetComponent<Music2>();
                    music.Init(musicInfoList[i], new Music2.delegateOnSelected(OnAlbumSelected));
                    // Page number plus the item's position in the page. Example: page 3 with 10
                    // items, i = 9 inserted first gives 3.0001 and i = 6 gives 3.3001. The 0.0001
                    // keeps (fraction x count) from truncating one low in UpdateContainerPosition.
                    music.m_fPageIndex = pair.Key + (float)(musicInfoList.Count - 1 - i) / (float)musicInfoList.Count;
                    music.m_fPageIndex += 0.0001f;


                    
                    nContainerOffset++;
                }
			}
			else
			{
				for( int i = 0; i < musicInfoList.Count; i++ )
				{
                    if (m_sleepObj.Count > 0)
                    {
                        item = m_sleepObj.Dequeue();
                        m_list.InsertItem(item, nContainerOffset);
                    }
                    else
                    {
                        Debug.Log("!!!!!!!!!!! Create !!! ");
                        item = (UIListItem)m_list.CreateItem(m_prefab, nContainerOffset);
                        isExistNew = true;

                        objs.Clear();
                        EZCamera.GetAllGUIObject(item.gameObject, ref objs, false);
                        EZCamera.Rescale(ref objs);
                        item.CalcSize();
                    }

                    for (int j = 0; j < item.transform.GetChildCount(); j++)
                    {
                        FadeBack(item.transform.GetChild(j).gameObject);
                    }
                    music = item.gameObject.GetComponent<Music2>();
                    music.Init(musicInfoList[i], new Music2.delegateOnSelected(OnAlbumSelected));
                    music.m_fPageIndex = pair.Key + (float)i / (float)musicInfoList.Count;
                    music.m_fPageIndex += 0.0001f;


                
				nContainerOffset++;
                }
			}
		}
		
		
		
		if( bRequestCountZero )
		{
			// Sums pages up to CurrentContainerIndex, which is the start of page
			// CurrentContainerIndex + 1, the page UpdateContainerPosition recorded as nPageIndex -
			// 1. Example: {1:10, 2:10}, index 1 and saved selection 4 scroll to item 14.
			nContainerOffset = 0;
			foreach( KeyValuePair<int, int> pair in m_container )
			{
				if( pair.Key < GlobalData.Instance.CurrentContainerIndex + 1 )
				{
					nContainerOffset += pair.Value;
				}
			}
			
			int saveIndex = GlobalData.Instance.g_SavedMusicListState.mSelectMusicIndex;
			// Targets within the first five items scroll to the top instead.
			if( nContainerOffset + saveIndex <= 4 )
			{
				m_list.ScrollToItem(0, 0 );
			}
			else
			{
				m_list.ScrollToItem(nContainerOffset + saveIndex, 0 );
			}
			
			GlobalData.Instance.g_SavedMusicListState.mSelectMusicIndex = 0;
		}
		else if( bFirstAdd )
		{
			
			// When the pages went in at the top, the view scrolls to three items past the inserted
			// block.
			m_list.ScrollToItem( nContainerOffset + 3, 0 );
		}
		
		// Only newly created items need the GUI camera to re-sort; recycled ones were already
		// sorted.
		if( isExistNew )
		{
			EZCamera.Sort();
		}
		
		
		m_musicInfoList.Clear();
		SetControlEnable( true );
	}
	
	
	/// <summary>
	/// The back button on the album title bar: it leaves album mode and clears the end flag so
	/// paging can resume before notifying the owner.
	/// </summary>
	private void OnTitleSelected()
	{
		m_selectAlbumIndex = -1;
		m_bRequestEndPage = false;
		mMusicInfo = null;
		
		
		if( mTitleClickHandler != null )
		{
			mTitleClickHandler();
		}
	}
	
	public void ClearList()
	{
		
		m_container.Clear();
		m_musicInfoList.Clear ();
		
		// Items are deactivated, parented to the pool and queued for reuse before the scroll list
		// forgets them.
		for( int i = 0 ; i < m_list.Count ; i++ )
		{
            m_list.GetItem(i).gameObject.SetActiveRecursively(false);
            m_list.GetItem(i).transform.parent = m_listPool;
            
            m_sleepObj.Enqueue( (UIListItem)m_list.GetItem(i));
		}
		
		
		m_list.ClearList( false );
		
		
		m_list.ScrollPosition = 0f;
		
		m_nStartIndex = 999;
		m_nEndIndex = -1;
		
		
		System.GC.Collect();
	}
	
	/// <summary>
	/// Shows the no-music text; the list contents are left as they are.
	/// </summary>
	public void EmptyMusicList()
	{
		if( m_Loading.gameObject.active )
		{
			EndLoading();
		}
		
		m_InfoMusicListText.gameObject.active = true;
		m_InfoMusicListText.SetText( GlobalData.GetString( StringDataEnum.UITEXT.NOMUSIC ) );
	}
	
	

	/// <summary>
	/// Pages on overscroll. A scroll position below 0 asks for the page before the window and one
	/// above 1 asks for the page after it. Arguments follow the one-lower convention of
	/// CurrentContainerIndex: m_nStartIndex - 2 for the previous page and m_nEndIndex for the next.
	/// </summary>
	void Update()
	{
		
		if( mIsAnimating )
		{
			return;
		}
		
		if( m_list.controlIsEnabled && m_nStartIndex != m_nEndIndex )
		{
			if (m_list.ScrollPosition < 0f)
			{
				// When start is 1 or lower, nothing further back is requested.
				if( m_nStartIndex > 1 )
				{
					SetControlEnable( false );
					BeginLoading();
					mRequestListHander( m_nStartIndex - 2 );
				}
			}
			else if ( m_list.ScrollPosition > 1f )
			{
				if( !m_bRequestEndPage )
				{
					SetControlEnable( false );
					BeginLoading();
					mRequestListHander( m_nEndIndex );
				}
			}
		}
	}

	/// <summary>
	/// Sets alpha back to 1 on obj and all its descendants, for sprites and FT_Text. Recycled items
	/// and the title bar then show opaque after the list was faded to 0.
	/// </summary>
	private void FadeBack( GameObject obj )
	{
		SpriteRoot sprite = obj.GetComponent< SpriteRoot >();
		if( sprite != null )
		{
			Color tempColor = sprite.color;
			tempColor.a = 1f;
			sprite.SetColor( tempColor );
		}
		else
		{
			FT_Text ftText = obj.GetComponent< FT_Text >();
			if( ftText != null )
			{
				ftText.SetFadeAlpha( 1f );
			}
		}
		
		for( int i = 0; i < obj.transform.GetChildCount(); i++ )
		{
			FadeBack( obj.transform.GetChild( i ).gameObject );
		}
	}


	/// <summary>
	/// Saves which page and which item within it are in view, as CurrentContainerIndex and
	/// mSelectMusicIndex. The scroll restore in AddMusicList reads both back.
	/// </summary>
	public void UpdateContainerPosition()
	{
		if( m_selectAlbumIndex != -1 )
		{
			return;
		}
		
		if( m_list.Count < 8 )
		{
			GlobalData.Instance.CurrentContainerIndex = 0;
			GlobalData.Instance.g_SavedMusicListState.mSelectMusicIndex = 0;
			return;
		}
		
		Debug.Log( "****************************************************************************************************" );
		// Maps the 0 to 1 scroll position onto the items, offset by 4 and clamped. Example: 30
		// items at 0.5 gives (int)(0.5 x 22) + 4 = 15.
		int i = (int)( m_list.ScrollPosition * (m_list.Count - 8) );
		
		
		i += 4;
		Debug.Log( "i - " + i );
		
		if( m_list.Count <= i )
		{
			i = m_list.Count - 1;
		}
		else if( 0 > i )
		{
			i = 0;
		}
		
		
		float fPageIndex = m_list.GetItem( i ).gameObject.GetComponent<Music2>().m_fPageIndex;
		Debug.Log( "fPageIndex - " + fPageIndex );
		
		
		
		int nPageIndex = (int)fPageIndex;
		// Example: a value of 2.4001 gives page 2, so CurrentContainerIndex becomes 1. If page 2
		// holds 10 items, the selection is (int)(0.4001 x 10) = 4.
		GlobalData.Instance.CurrentContainerIndex = nPageIndex - 1;
		
		Debug.Log( "mCurrentContainerIndex - " + GlobalData.Instance.CurrentContainerIndex );
		
		
		if( m_container.ContainsKey( nPageIndex ) )
		{
			fPageIndex -= nPageIndex;
			
			fPageIndex *= m_container[ nPageIndex ];
			
			GlobalData.Instance.g_SavedMusicListState.mSelectMusicIndex = (int)(fPageIndex);
		}
		
		Debug.Log( "GlobalData.Instance.g_SavedMusicListState.mSelectMusicIndex - " + GlobalData.Instance.g_SavedMusicListState.mSelectMusicIndex );
		
		Debug.Log( "****************************************************************************************************" );
	}


	
	/// <summary>
	/// Handles a tap on a list item. Albums switch the list into album mode; songs are only
	/// forwarded.
	/// </summary>
	private void OnAlbumSelected( _GetMusicInfo musicInfo, Vector3 position, float fPageIndex )
	{
		Debug.Log( "(((((((()()()()))))))))))))))))))) fPageIndex - " + fPageIndex );
		// Runs before m_selectAlbumIndex changes, because UpdateContainerPosition returns early
		// once an album index is set, and the song list position would otherwise be lost.
		UpdateContainerPosition();

		
		if (musicInfo.is_album)
		{
			mMusicInfo = musicInfo;
			m_selectAlbumIndex = musicInfo.album_idx;
			Debug.Log( "zzzzzzzzzzzzzzz m_selectAlbumIndex - " + m_selectAlbumIndex );
		}
        

		// Scrolling stays disabled until a later answer re-enables it through AddMusicList or
		// RequestEndPage.
		SetControlEnable( false );
		
		
			m_MusicListContents.LockEnable( musicInfo.isLocked );
			if (mOnAlbumSelectedHandler != null)
			{
				mOnAlbumSelectedHandler( musicInfo.album_idx, position, musicInfo.is_album, musicInfo.music_idx );
			}
	}
}
