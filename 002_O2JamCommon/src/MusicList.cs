/*
 * Shows a paged, sliding grid of song, album and my-album tiles on the attached UISlideList. Each
 * page is a ListContainerItem that SetContainer creates on demand, and its tiles are popped from a
 * shared pool and placed on a 4x4 cell grid where albums take 2x2 blocks. Refresh, RefreshAlbum,
 * RefreshForSearch and RequestAlbumList fade the current page, then their end callbacks return
 * every tile to the pool and call one of the handlers given to Initialize; the data comes back
 * through AddMusicList or AddMyalbumList. Sliding releases far pages and requests nearby ones.
 * GlobalData.Instance.CurrentContainerIndex is zero-based shared state, while pages are one-based;
 * Initialize must run before the rest.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// DoAwake reads this required UISlideList and hooks its page-change event, so the component must
/// be on the same object.
/// </summary>
[RequireComponent(typeof(UISlideList))]
public class MusicList : UnityBehaviour
{
	public PackedSprite		m_Loading;
	/// <summary>
	/// Shows the search or no-music message; each refresh path hides it before rebuilding.
	/// </summary>
	public FT_Text			m_InfoMusicListText;
	public	PackedSprite	m_SlideArrowLeft;
	public	PackedSprite	m_SlideArrowRight;
	public	MusicListContents	m_MusicListContents;
	
	/// <summary>
	/// Taken from GUI_Main.Instance.m_musicPool in Initialize; every tile popped from it is handed
	/// back to the matching release call by ResetSlideList or ReleaseContainer.
	/// </summary>
	private					MusicListPool	m_listPool;
	/// <summary>
	/// Album title bar; it is reparented onto a page container in album views and moved back under
	/// this object before containers are cleared.
	/// </summary>
	public					GameObject		m_objTitle;

	/// <summary>
	/// The handler types are stored by Initialize; the list handler is called with container index
	/// values, the first-request handler with no arguments.
	/// </summary>
	public	delegate		void			delegateFirstRequest();
	public	delegate		void			delegateRequestList( int currentIndex );
	public	delegate		void			delegateOnAlbumSelected( int albumIndex , Vector3 position , bool _bIsAlbum = true , int _nMusicIndex = -1);
	public	delegate		void			delegateRequestAlbumList( int albumIndex, int nContainer );
	public	delegate		void			delegateTitleClick();

	private					delegateFirstRequest	mFirstRequestHandler;
	private					delegateRequestList		mRequestListHander;
	private					delegateRequestAlbumList mRequestAlbumListHandler;
	private					delegateOnAlbumSelected	mOnAlbumSelectedHandler;
	private					delegateTitleClick		mTitleClickHandler;
	
	private					UISlideList				mSlideList;
	
	/// <summary>
	/// Viewable size of the slide list, set in Initialize and used for the grid and the half-cell
	/// tile offsets in the add methods.
	/// </summary>
	private					float					mWidth;
	private					float					mHeight;
	private					GameObject				mPoolParent;
	/// <summary>
	/// Info of the album whose title bar is shown; AlbumTitleBar.Init receives it.
	/// </summary>
	private					_GetMusicInfo			mMusicInfo;
	/// <summary>
	/// -1 means the top-level list; any other value makes AddMusic reserve row 0 and show the title
	/// bar.
	/// </summary>
	private					int						m_selectAlbumIndex = -1;
	/// <summary>
	/// Set when the pool has to instantiate a new object; EZCamera.Sort is run once after a page is
	/// built rather than per object.
	/// </summary>
	private					bool					mNeedSort = false;

	/// <summary>
	/// Carries the withRequest argument of RefreshForSearch across the fade to its end callback.
	/// </summary>
	private					bool					mRefreshWithSearchRequest = false;
	/// <summary>
	/// Blocks a second Refresh, RefreshAlbum or RefreshForSearch while a fade is running; each
	/// fade-end callback clears it.
	/// </summary>
	private					bool					mIsAnimating = false;


	/// <summary>
	/// One grid cell: a position computed once in Initialize plus an occupied flag; Clear resets
	/// only the flag so the positions survive between pages.
	/// </summary>
	public	struct	GridCoordData
	{
		public	bool	IsSet;
		public	Vector2	Position;
		
		public	GridCoordData( Vector2 pos )
		{
			IsSet = false;
			Position = pos;
		}

		public	void	Clear()
		{
			IsSet = false;
		}
	}

	public	int			ContainerCount		{ get { return mContainerList.Count; } }
	public	_GetMusicInfo MusicInfo
	{
		get { return mMusicInfo; }
		set { mMusicInfo = value; }
	}
	public	int			SelectAlbumIndex	{ get { return m_selectAlbumIndex; } }
	
	/// <summary>
	/// SetContainer adds any missing lower pages before the requested one, so list position
	/// normally equals page minus one, which the code relies on when indexing by
	/// CurrentContainerIndex.
	/// </summary>
	private	List<ListContainerItem>			mContainerList = new List<ListContainerItem>();


	/// <summary>
	/// One page of the slide list; tiles are tracked in three lists by kind so each can be returned
	/// through the matching pool release.
	/// </summary>
	public class ListContainerItem
	{
		public	int					Page;
		public	UIListItemContainer	Container;
		public	List<GameObject>	MusicObjList = new List<GameObject>();
		public	List<GameObject>	AlbumObjList = new List<GameObject>();
		public	List<GameObject>	MyAlbumList = new List<GameObject>();

		public	ListContainerItem( int page , UIListItemContainer container )
		{
			Page = page;
			Container = container;
		}
	}
	
	
	/// <summary>
	/// Set by Refresh(int); a value above 0 makes OnRefreshFadeAnimEnd rebuild pages up to it and
	/// request around it, then it returns to -1. If the refresh is skipped during a fade, the value
	/// waits for the next one.
	/// </summary>
	private					int						mSavedContainerIndex = -1;
	/// <summary>
	/// Both values are passed to every MyAlbum.Init in AddMyalbumList(page, ...).
	/// </summary>
	private					bool					mIsMyalbumAddState = false;
	private					_GetMusicInfobyAlbumIDX	mAddMyalbumMusicInfo;

	public	void			SetAddMyalbumState( _GetMusicInfobyAlbumIDX musicinfo )
	{
		mIsMyalbumAddState = true;
		mAddMyalbumMusicInfo = musicinfo;
	}

    public bool IsMyalbumAddState
    {
        set { mIsMyalbumAddState = value; }
    }

	
	//-----------------------------------------------------------------
    protected override void DoAwake()
	{
		mSlideList = gameObject.GetComponent<UISlideList>();
		mSlideList.OnChangeSelected = OnSlideChangeIndex;

		m_Loading.gameObject.active = false;
		m_InfoMusicListText.gameObject.active = false;
		m_objTitle.SetActiveRecursively(false);
	}

    /// <summary>
    /// Stops a running AddMusic coroutine before the pool is released, so no coroutine keeps
    /// popping tiles.
    /// </summary>
    protected override void DoOnDestroy()
	{
		if( IsWorking )
		{
			IsWorking = false;
			StopAllCoroutines();
		}

		if( m_listPool != null )
		{
			m_listPool.Release();
		}
	}
	

	//-----------------------------------------------------------------
	private	GameObject	OnNeedInstantiate( GameObject prefab )
	{
		mNeedSort = true;
		return GUI_Base.InstantiateScale( mPoolParent , prefab , Vector3.zero );
	}

	/// <summary>
	/// Builds the cell grid and the pool parent, so it must run before any add, refresh or reset
	/// call.
	/// </summary>
	public	void		Initialize( 	delegateFirstRequest firstRequestHandler, 
										delegateRequestList requestlistHandler , 
										delegateOnAlbumSelected albumSelectedHandler,
										delegateRequestAlbumList requestAlbumListHandler,
										delegateTitleClick titleClickHandler,
										bool bCreatePool = true )
	{
		mTitleClickHandler = titleClickHandler;
		mRequestAlbumListHandler = requestAlbumListHandler;
		
		// 최초 호출 이벤트
		mFirstRequestHandler = firstRequestHandler;
		
		// 뒤의 리스트 호출 이벤트
		mRequestListHander = requestlistHandler;
		
		// 앨범/곡 선택 이벤트
		mOnAlbumSelectedHandler = albumSelectedHandler;
		
		// Worked example for a 400 x 400 area: gridSx = -199, gridSy = 199, both gaps = 398 / 4 =
		// 99.5, so cell (gx, gy) sits at (-199 + 99.5gx, 199 - 99.5gy). These are the top-left
		// corners of a 4x4 grid inset by one unit, with row 0 at the top.
		mWidth = mSlideList.viewableArea.x;
		mHeight = mSlideList.viewableArea.y;
		float	div = 1.0f;
		float	gridSx = mWidth * -0.5f + div;
		float	gridSy = mHeight * 0.5f - div;
		float	gridGapX = (mWidth - div * 2.0f) / 4.0f;
		float	gridGapy = (mHeight - div * 2.0f) / 4.0f;
		mGridPosition = new GridCoordData[4][];
		for( int gy=0; gy<4; ++gy )
		{
			mGridPosition[gy] = new GridCoordData[4];
			for( int gx=0; gx<4; ++gx )
			{
				mGridPosition[gy][gx] = new GridCoordData( new Vector2( gridSx + gridGapX * gx , gridSy - gridGapy * gy ) );
			}
		}		

		// Idle pooled objects are parented here, under the slide list, while not on a page.
		mPoolParent = new GameObject( "PoolParent" );
		mPoolParent.transform.parent = mSlideList.transform;
		mPoolParent.transform.localPosition = Vector3.zero;

		m_listPool = GUI_Main.Instance.m_musicPool;

		m_listPool.Initialize( mPoolParent , OnNeedInstantiate );
		// With bCreatePool false the pool is initialized but its objects are not created here.
		if( bCreatePool )
			m_listPool.CreatePool();

		// One sort covers everything the pool just created, so the flag is cleared afterwards.
		EZCamera.Sort();
		mNeedSort = false;

		// Makes the next Active call record the current position as the default instead of
		// restoring it.
		mbDefPosition = true;
		m_selectAlbumIndex = -1;
	}
	
	// 리스트 컨테이너를 추가한다
	private	ListContainerItem	SetContainer( int page )
	{
		// 슬라이드 아이콘 활성/비활성
		InitSlideArrow( page );
		
		for( int i=0 ; i<mContainerList.Count ; ++i )
		{
			if( mContainerList[i].Page == page )
			{
				return mContainerList[i];
			}
		}
		
		List<int>	noexistList = new List<int>();
		for( int p=1; p<page; ++p )
		{
			if( mSlideList.ItemExists( p-1 ) == false )		// 아직 컨테이너가 추가 되지 않았다면
			{
				noexistList.Add( p );						// 못찾는 컨테이너 추가
			}
		}
		foreach( int np in noexistList )					// 못찾음 컨테이너 추가
		{
			AddContainer( np );
		}
		noexistList.Clear();

		return AddContainer( page );
	}

	// 리스트 컨테이너 추가
	private	ListContainerItem	AddContainer( int page )
	{
		GameObject	obj = new GameObject( "Container-" + page );
		UIListItemContainer	container = obj.AddComponent<UIListItemContainer>();
		ListContainerItem	item = new ListContainerItem( page , container );
		mContainerList.Add( item );
		
		mSlideList.AddItem( obj );
		container.transform.parent = mSlideList.transform;
		container.transform.localPosition = Vector3.zero;
		container.transform.localEulerAngles = Vector3.zero;
		
		return item;
	}
	
	
	//-----------------------------------------------------------------
	// 로딩 시작 처리
	public void BeginLoading()
	{
		m_Loading.gameObject.active = true;
		m_Loading.PlayAnim( "Active" );
	}
	// 로딩 끝 처리
	public void EndLoading()
	{
		m_Loading.StopAnim();
		m_Loading.gameObject.active = false;
	}


	//-----------------------------------------------------------------
	// 검색을 위한 갱신
	public void RefreshForSearch( bool withRequest )
	{
		if( mIsAnimating ) return;

		mRefreshWithSearchRequest = withRequest;

		int index = GlobalData.Instance.CurrentContainerIndex;
		
		m_InfoMusicListText.gameObject.active = false;
		if( mContainerList.Count > 0 )
		{
			if( index < 0 || index >= mContainerList.Count )
			{
				Debug.LogWarning( "!! Invalid mCurrentContainerIndex : " + index );
			}
			else
			{
				// Arrows are hidden and sliding disabled so the user cannot move pages during the
				// fade.
				DeActiveSlideArrow();
				mSlideList.controlIsEnabled = false;
				AnimateFadeAlpha.Do( mContainerList[index].Container.gameObject , 
										EZAnimation.ANIM_MODE.By , 
										1.0f , 
										0.0f , 
										false , 
										EZAnimation.GetInterpolator( EZAnimation.EASING_TYPE.Linear ) , 
										0.5f ,
										0.0f ,
										null ,
										OnRefreshFadeAnimEndForSearch );
				mIsAnimating = true;
				return;
			}
		}
		OnRefreshFadeAnimEndForSearch( null );
	}

	private void OnAlbumSelectFadeAnimEnd( EZAnimation anim )
	{
		mIsAnimating = false;
        int index = GlobalData.Instance.CurrentContainerIndex;

		ResetSlideList();
		mSlideList.controlIsEnabled = true;
        Debug.Log("OnAlbumSelectFadeAnimEnd");
		if( mRequestAlbumListHandler != null )
			mRequestAlbumListHandler( m_selectAlbumIndex , index );
	}

	private void OnRefreshFadeAnimEndForSearch( EZAnimation anim )
	{
		mIsAnimating = false;
		m_InfoMusicListText.gameObject.active = true;

		m_InfoMusicListText.SetText( GlobalData.GetString( StringDataEnum.UITEXT.SEARCH ) );
		mSlideList.controlIsEnabled = false;

		ResetSlideList();

		m_selectAlbumIndex = -1;

		if( mRefreshWithSearchRequest )
		{
			m_InfoMusicListText.gameObject.active = false;
			BeginLoading();
			// The first-request path always sets this to 2; each finished AddMusic lowers it by
			// one, down to 0.
			GlobalData.Instance.ReqestCount = 2;
			mFirstRequestHandler();
		}
	}

	public void RefreshAlbum( int _nAlbumIndex )
	{
		m_selectAlbumIndex = _nAlbumIndex;
		RefreshAlbum();
	}

	public void RefreshAlbum()
	{
		if( mIsAnimating ) return;

		m_InfoMusicListText.gameObject.active = false;
		int index = GlobalData.Instance.CurrentContainerIndex;

		if( mContainerList.Count > 0 )
		{
            Debug.Log(" if (mContainerList.Count > 0) ");
			if( index < 0 || index >= mContainerList.Count )
			{
				Debug.LogWarning( "!! Invalid mCurrentContainerIndex : " + index );
			}
			else
			{
				mSlideList.controlIsEnabled = false;
				AnimateFadeAlpha.Do( mContainerList[index].Container.gameObject , 
										EZAnimation.ANIM_MODE.By , 
										1.0f , 
										0.0f , 
										false , 
										EZAnimation.GetInterpolator( EZAnimation.EASING_TYPE.Linear ) , 
										0.5f ,
										0.0f ,
										null ,
										OnRefreshAlbumFadeAnimEnd );
				mIsAnimating = true;
				return;
			}
		}
        OnRefreshAlbumFadeAnimEnd(null);
			
	}
	// 리스트를 갱신한다 - SlideIn Animation 없음
	public void	Refresh( int savedContainerIndex )
	{
		mSavedContainerIndex = savedContainerIndex;
		Refresh();
	}
	
	public void	Refresh( int savedContainerIndex , bool _bMusicIsOpen )
	{
		mSavedContainerIndex = savedContainerIndex;
		Refresh();
	}
	
	public void	Refresh( bool _bMusicIsOpen )
	{
		Refresh();
	}
	
	// 리스트를 갱신한다
	public void	Refresh()
	{
		if( mIsAnimating ) return;

		m_InfoMusicListText.gameObject.active = false;
		int index = GlobalData.Instance.CurrentContainerIndex;

		if( mContainerList.Count > 0 )
		{
			if( index < 0 || index >= mContainerList.Count )
			{
				Debug.LogWarning( "!! Invalid mCurrentContainerIndex : " + index );
			}
			else
			{
				mSlideList.controlIsEnabled = false;
				AnimateFadeAlpha.Do( mContainerList[index].Container.gameObject , 
										EZAnimation.ANIM_MODE.By , 
										1.0f , 
										0.0f , 
										false , 
										EZAnimation.GetInterpolator( EZAnimation.EASING_TYPE.Linear ) , 
										0.5f ,
										0.0f ,
										null ,
										OnRefreshFadeAnimEnd );
				mIsAnimating = true;
				return;
			}
		}
        OnRefreshFadeAnimEnd(null);
	}

	private void OnRefreshAlbumFadeAnimEnd( EZAnimation anim )
	{
		mIsAnimating = false;

		ResetSlideList();
		mSlideList.controlIsEnabled = true;

		if( mRequestAlbumListHandler != null )
			mRequestAlbumListHandler( m_selectAlbumIndex , -1 );
	}
	
	/// <summary>
	/// When true, the next OnRefreshFadeAnimEnd refreshes the FreeType cache once and clears the
	/// flag.
	/// </summary>
	private	bool	m_bFreeTypeFontRefresh = false;
	private void OnRefreshFadeAnimEnd( EZAnimation anim )
	{
		m_selectAlbumIndex = -1;
		mIsAnimating = false;
		
		BeginLoading();
		ResetSlideList();
		mSlideList.controlIsEnabled = true;
		
		if( m_bFreeTypeFontRefresh )
		{
			FT_Manager.RefreshCache();
			m_bFreeTypeFontRefresh = false;
		}
		
		if( mSavedContainerIndex > 0 )
		{
			for( int i=0; i<mSavedContainerIndex; ++i )
			{
				SetContainer( i + 1 );
			}

			GlobalData.Instance.CurrentContainerIndex = mSavedContainerIndex;
			Debug.Log("!!!!!!!!!!!!!!!   GlobalData.Instance.CurrentContainerIndex - " + GlobalData.Instance.CurrentContainerIndex);
			GlobalData.Instance.ReqestCount = 3;
			mRequestListHander( mSavedContainerIndex - 1 );
			mRequestListHander( mSavedContainerIndex );
			mRequestListHander( mSavedContainerIndex + 1 );

			mSavedContainerIndex = -1;
		}
		else
		{
			GlobalData.Instance.ReqestCount =  2;
			mFirstRequestHandler();
		}
	}

	// 슬라이드 리스트를 리셋한다
	public void ResetSlideList()
	{
		if( IsWorking )
		{
			IsWorking = false;
			StopAllCoroutines();
		}
		
		m_objTitle.transform.parent = base.transform;
		m_objTitle.SetActiveRecursively(false);

		foreach( ListContainerItem litem in mContainerList )
		{
			foreach( GameObject obj in litem.MusicObjList )
			{
				if( obj != null )
				{
					obj.transform.parent = mPoolParent.transform;
					// Restores full alpha that a refresh fade may have lowered, so a reused pooled
					// tile does not show up faded.
					FadeBack( obj );
					CloseObject( obj );
					m_listPool.MusicRelease( obj );
				}
			}
			litem.MusicObjList.Clear();
			
			foreach( GameObject obj in litem.AlbumObjList )
			{
				if( obj != null )
				{
					obj.transform.parent = mPoolParent.transform;
					FadeBack( obj );
					CloseObject( obj );
					m_listPool.AlbumRelease( obj );
				}
			}
			litem.AlbumObjList.Clear();
			
			foreach( GameObject obj in litem.MyAlbumList )
			{
				if( obj != null )
				{
					obj.transform.parent = mPoolParent.transform;
					FadeBack( obj );
					CloseObject( obj );
					m_listPool.MyAlbumRelease( obj );
				}
			}
			litem.MyAlbumList.Clear();			
		}
		
		mContainerList.Clear();
		mSlideList.Clear();

		ImageCache.Instance.ResetPageAtlases();

		GlobalData.Instance.CurrentContainerIndex = 0;

		if( GlobalData.Instance.g_NativeOrientation == ScreenOrientation.LandscapeRight )
		{
			mSlideList.ReverseDirection = true;
		}
		else
		{
			mSlideList.ReverseDirection = false;
		}

		mSlideList.ReInit( 0 );
		
		System.GC.Collect();
	}
	
	private	void	FadeBack( GameObject obj )
	{
		SpriteRoot spr = obj.GetComponent<SpriteRoot>();
		if( spr != null )
		{
			Color	col = spr.color;
			if( obj.name.Equals( "lock_bg" ) )
				col.a = 0.9f;
			else
				col.a = 1.0f;
			spr.SetColor( col );
		}
		else
		{
			FT_Text text = obj.GetComponent<FT_Text>();
			if( text != null )
			{
				text.SetFadeAlpha(1.0f);
			}
		}


		for( int i=0;i<obj.transform.GetChildCount();i++)
		{
			FadeBack( obj.transform.GetChild(i).gameObject );
		}

	}
	
	// 컨테이너 내의 Object들을 Release 시킨다.
	private	void	ReleaseContainer( int containerIndex , bool alsoFront )
	{
		int	realIndex = containerIndex + 1;
		
		m_objTitle.transform.parent = base.transform;
		
		for( int ci=0 ; ci<mContainerList.Count ; ++ci )
		{
			if( alsoFront )
			{
				if( mContainerList[ci].Page >= realIndex )		// 현재 인덱스 뒤는 전부
				{
					int page = mContainerList[ci].Page;
					foreach( GameObject mobj in mContainerList[ci].MusicObjList )
					{
						mobj.transform.parent = mPoolParent.transform;
						CloseObject( mobj );
						m_listPool.MusicRelease( mobj );
					}
					mContainerList[ci].MusicObjList.Clear();
					
					foreach( GameObject aobj in mContainerList[ci].AlbumObjList )
					{
						aobj.transform.parent = mPoolParent.transform;
						CloseObject( aobj );
						m_listPool.AlbumRelease( aobj );
					}
					mContainerList[ci].AlbumObjList.Clear();
					
					foreach( GameObject aobj in mContainerList[ci].MyAlbumList )
					{
						aobj.transform.parent = mPoolParent.transform;
						CloseObject( aobj );
						m_listPool.MyAlbumRelease( aobj );
					}
					mContainerList[ci].MyAlbumList.Clear();
					
					mContainerList[ci].Container.Clear();
				}
			}
			else
			{
				if( mContainerList[ci].Page <= realIndex ) 		// 현재 인덱스 앞
				{
					int page = mContainerList[ci].Page;
					foreach( GameObject mobj in mContainerList[ci].MusicObjList )
					{
						mobj.transform.parent = mPoolParent.transform;
						CloseObject( mobj );
						m_listPool.MusicRelease( mobj );
					}
					mContainerList[ci].MusicObjList.Clear();
					
					foreach( GameObject aobj in mContainerList[ci].AlbumObjList )
					{
						aobj.transform.parent = mPoolParent.transform;
						CloseObject( aobj );
						m_listPool.AlbumRelease( aobj );
					}
					mContainerList[ci].AlbumObjList.Clear();

					foreach( GameObject aobj in mContainerList[ci].MyAlbumList )
					{
						aobj.transform.parent = mPoolParent.transform;
						CloseObject( aobj );
						m_listPool.MyAlbumRelease( aobj );
					}
					mContainerList[ci].MyAlbumList.Clear();
				
					mContainerList[ci].Container.Clear();
				}
			}
		}
	}

	// Music 들을 닫는다.
	private	void		CloseObject( GameObject obj )
	{
		Music	item = obj.GetComponent<Music>();
		if( item != null )
		{
			item.Close();
		}
		else
		{
			MyAlbum	ma = obj.GetComponent<MyAlbum>();
			if( ma != null )
			{
				ma.Close();
			}
		}
	}

	// 리스트를 활성화 한다
	public void Active( bool bRequest = false )
	{
		ResetSlideList();

		gameObject.active = true;
		m_selectAlbumIndex = -1;

		if( mbDefPosition )
		{
			mbDefPosition = false;
			mDefPosition = transform.position;
		}
		else
		{
			transform.position = mDefPosition;
		}

		m_InfoMusicListText.gameObject.active = false;
		mSlideList.gameObject.active = true;

		if( GlobalData.Instance.g_NativeOrientation == ScreenOrientation.LandscapeRight )
		{
			mSlideList.ReverseDirection = true;
		}
		else
		{
			mSlideList.ReverseDirection = false;
		}

		mSlideList.ReInit( 0 );

		if( bRequest )
		{
			BeginLoading();
			GlobalData.Instance.ReqestCount = 2;
			mFirstRequestHandler();
		}
	}

	public	void	ActiveAlbumList( _GetMusicInfo musicInfo , int nContainer )
	{
		Debug.Log("*************************** nContainer - " + nContainer );
		gameObject.active = true;
		m_selectAlbumIndex = musicInfo.album_idx;
		mMusicInfo = musicInfo;

		if( mbDefPosition )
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
		mSlideList.gameObject.active = true;

		if( GlobalData.Instance.g_NativeOrientation == ScreenOrientation.LandscapeRight )
		{
			mSlideList.ReverseDirection = true;
		}
		else
		{
			mSlideList.ReverseDirection = false;
		}

		mSlideList.ReInit( 0 );

		BeginLoading();
		mRequestAlbumListHandler( m_selectAlbumIndex , nContainer );
	}
	
	public	void	Active( int nContainerIndex )
	{
		if( mbDefPosition )
		{
			mbDefPosition = false;
			mDefPosition = transform.position;
		}

		// ----- 커런트 인덱스만 셋팅한다.
		GlobalData.Instance.CurrentContainerIndex = nContainerIndex;
		m_InfoMusicListText.gameObject.active = false;

		gameObject.active = true;
		mSlideList.gameObject.active = true;

		if( GlobalData.Instance.g_NativeOrientation == ScreenOrientation.LandscapeRight )
		{
			mSlideList.ReverseDirection = true;
		}
		else
		{
			mSlideList.ReverseDirection = false;
		}

		Refresh( nContainerIndex );
	}
	
	public	void	HideText()
	{
		Debug.Log(")()()()()()( HIDE TEXT ");
		m_InfoMusicListText.gameObject.active = false;
	}
	
	// 리스트를 비활성화 한다
	public void Deactive()
	{
		EndLoading();
		mSlideList.gameObject.active = false;
		gameObject.active = false;

		m_InfoMusicListText.gameObject.active = false;

		DeActiveSlideArrow();
		ImageCache.Instance.ClearCache();
	}
	
	// 비어있는(노래가 없는) 상태를 표시한다
	public void EmptyMusicList()
	{
		DeActiveSlideArrow();

		if( m_Loading.gameObject.active )
			EndLoading();

		m_InfoMusicListText.gameObject.active = true;
		m_InfoMusicListText.SetText( GlobalData.GetString( StringDataEnum.UITEXT.NOMUSIC ) );
		mSlideList.controlIsEnabled = false;
	}
	
	// 리스트 정보를 받는다
	public void	AddMyalbumList( int page , List<_GetMyAlbumInfo> albumList , MyAlbum.delegateOnAdded addedHandler )
	{
		mSlideList.controlIsEnabled = false;
		if( m_Loading.gameObject.active )
			EndLoading();
		
		ListContainerItem containerItem = SetContainer( page );
		if( containerItem == null )
		{
			Debug.LogWarning( "AddMyalbumList - invalid container : " + page );
			return;
		}

		ResetGridPosition();
		int nAlbumCount = 0;
		// Grid positions are in view units. Scaling by the perspective scale at the container's
		// depth times the camera scale turns them into local positions.
		float scale = EZCamera.GetPerspectiveScale( containerItem.Container.transform.position.z ) * EZCamera.CameraScale;

		for( int i=0; i< albumList.Count ; ++i )
		{
			_GetMyAlbumInfo info = albumList[i];

			GameObject itemObj = null;
			itemObj = m_listPool.MyAlbumPop();
			
			containerItem.MyAlbumList.Add( itemObj );
			itemObj.transform.parent = containerItem.Container.transform;
			itemObj.transform.localEulerAngles = Vector3.zero;
			
			Vector3	vpos = itemObj.transform.localPosition;
			
			Vector2	pos = FindGridPosition( true , nAlbumCount );
			
			vpos.x = pos.x * scale;
			vpos.y = pos.y * scale;
			
			itemObj.transform.localPosition = vpos;

			MyAlbum album = itemObj.GetComponent<MyAlbum>();
			album.Init( info , OnMyAlbumSelected , mIsMyalbumAddState , mAddMyalbumMusicInfo , addedHandler , OnMyAlbunRename, OnMyAlbunRenameFinish );
		}
		
		// Children are rescanned and edges recomputed after all tiles are placed; the slide list
		// is reinitialized at the current page so it does not jump.
		containerItem.Container.ScanChildren();
		containerItem.Container.FindOuterEdges();

		mSlideList.ReInit( GlobalData.Instance.CurrentContainerIndex );
		
		BeginManualDownload( page );
		
		if( mNeedSort )
		{
			EZCamera.Sort();
			mNeedSort = false;
		}
	}
	
	// 다음 페이지의 리스트를 추가한다
	public void	AddMusicList( int page , List<_GetMusicInfo> musicInfoList , bool bSortIsASC , GlobalEnum.SubMenus _eSortType = GlobalEnum.SubMenus.None ) 
	{
		AddMusicList( false , page , musicInfoList , false , bSortIsASC , _eSortType );
	}
	
	/// <summary>
	/// True while AddMusic builds a page; other AddMusic coroutines wait on it. ResetSlideList and
	/// DoOnDestroy clear it when they stop the coroutines.
	/// </summary>
	private	bool	IsWorking = false;
	
	public	void	AddMusicList( bool forcedMoveContainer , int page , List<_GetMusicInfo> musicInfoList , bool bFirst , bool bSortIsASC , GlobalEnum.SubMenus _eSortType = GlobalEnum.SubMenus.None ) 
	{
		StartCoroutine( AddMusic( forcedMoveContainer , page , musicInfoList , bFirst , bSortIsASC , _eSortType ) );
	}
	
	public	IEnumerator	AddMusic( bool forcedMoveContainer , int page , List<_GetMusicInfo> musicInfoList , bool bFirst , bool bSortIsASC , GlobalEnum.SubMenus _eSortType ) 
	{
		while( IsWorking )
		{
			yield return 0;
		}

		IsWorking = true;
		mSlideList.controlIsEnabled = true;
		if( m_Loading.gameObject.active )
			EndLoading();
		
		ListContainerItem containerItem = SetContainer( page );
		if( containerItem == null )
		{
			yield return 1;
		}

		// A full quarter of the area, used to shift song tiles by half a cell from a cell corner
		// to its centre. Example for width 400: the song in cell (0,0) at (-199, 199) lands at
		// (-149, 149) before scaling.
		float	xGap = mWidth / 4.0f;
		float	yGap = mHeight / 4.0f;
		
		ResetGridPosition();
		
		float scale = EZCamera.GetPerspectiveScale( containerItem.Container.transform.position.z ) * EZCamera.CameraScale;



		Vector3	vpos;
		Vector3	pos;

		// 첫페이지 타이틀 출력
		if( m_selectAlbumIndex != -1 )
		{
			m_objTitle.SetActiveRecursively( true );
			FadeBack( m_objTitle );

			// In album view, row 0 is reserved for the title bar. With the 400-wide example, cell
			// (2,0) has x = -199 + 2 x 99.5 = 0, so the bar is centred horizontally and moved down
			// half a cell.
			mGridPosition[0][0].IsSet = mGridPosition[0][1].IsSet = mGridPosition[0][2].IsSet = mGridPosition[0][3].IsSet = true;

			vpos = m_objTitle.transform.localPosition;
			pos = mGridPosition[0][2].Position;
			vpos.x = pos.x * scale;
			vpos.y = ( pos.y - yGap * 0.5f ) * scale;
			m_objTitle.transform.parent = containerItem.Container.transform;
			m_objTitle.transform.localPosition = vpos;

			AlbumTitleBar	title = m_objTitle.GetComponent<AlbumTitleBar>();
			title.Init( mMusicInfo , OnTitleSelected );
			mNeedSort = true;
		}
		else
		{
			m_objTitle.SetActiveRecursively( false );
		}

		// Counts the albums first. The count drops before each album is placed, so it always holds
		// the number of albums still to be placed, which FindGridPosition uses to keep room free.
		int nAlbumCount = 0;
		for( int i=0;i < musicInfoList.Count; ++i )
		{
			if( musicInfoList[i].is_album == true ) 
				nAlbumCount++;
		}

		Music	music = null;
		GameObject	itemObj = null;
		_GetMusicInfo	info;
		// Descending order walks the list from the end; placement otherwise matches the ascending
		// branch.
		if( !bSortIsASC )
		{
			for( int i= musicInfoList.Count - 1 ; i >= 0 ; --i )
			{
				info = musicInfoList[i];
				
				itemObj = null;
				if( info.is_album )
				{
					itemObj = m_listPool.AlbumPop();
					containerItem.AlbumObjList.Add( itemObj );
				}
				else
				{
					itemObj = m_listPool.MusicPop();
					containerItem.MusicObjList.Add( itemObj );
				}

				itemObj.transform.parent = containerItem.Container.transform;
				itemObj.transform.localEulerAngles = Vector3.zero;
				
				vpos = itemObj.transform.localPosition;

				if( info.is_album )
				{
					nAlbumCount--;

					pos = FindGridPosition( true , nAlbumCount );

					vpos.x = pos.x * scale;
					vpos.y = pos.y * scale;

					itemObj.transform.localPosition = vpos;

					Music album = itemObj.GetComponent<Music>();
					album.Init( page , info , OnAlbumSelected, _eSortType );
				}
				else
				{
					pos = FindGridPosition( false , nAlbumCount );

					vpos.x = ( pos.x + xGap * 0.5f ) * scale;
					vpos.y = ( pos.y - yGap * 0.5f ) * scale;
					
					itemObj.transform.localPosition = vpos;

					music = itemObj.GetComponent<Music>();
					music.Init( page , info , OnAlbumSelected , _eSortType );
				}
				
				yield return 0;
			}
		}
		else
		{
			for( int i= 0 ; i < musicInfoList.Count  ; ++i )
			{
				info = musicInfoList[i];
				
				itemObj = null;
				if( info.is_album )
				{
					itemObj = m_listPool.AlbumPop();
					containerItem.AlbumObjList.Add( itemObj );
				}
				else
				{
					itemObj = m_listPool.MusicPop();
					containerItem.MusicObjList.Add( itemObj );
				}
				itemObj.transform.parent = containerItem.Container.transform;
				itemObj.transform.localEulerAngles = Vector3.zero;
				
				vpos = itemObj.transform.localPosition;

				if( info.is_album )
				{
					nAlbumCount--;
					pos = FindGridPosition( true , nAlbumCount );
					vpos.x = pos.x * scale;
					vpos.y = pos.y * scale;
					itemObj.transform.localPosition = vpos;

					music = itemObj.GetComponent<Music>();
					music.Init( page , info , OnAlbumSelected , _eSortType );
				}
				else
				{
					pos = FindGridPosition( false , nAlbumCount );
					vpos.x = ( pos.x + xGap * 0.5f ) * scale;
					vpos.y = ( pos.y - yGap * 0.5f ) * scale;
					itemObj.transform.localPosition = vpos;

					music = itemObj.GetComponent<Music>();
					music.Init( page , info , OnAlbumSelected , _eSortType );
				}
				
				yield return 0;
			}
		}

		
		// The container is left inactive after the rebuild unless bFirst asks for it to be
		// activated below.
		containerItem.Container.gameObject.active = false;
		
		containerItem.Container.ScanChildren();
		containerItem.Container.FindOuterEdges();

		// Moves the slide list to this page, since ReInit uses the current index.
		if( forcedMoveContainer )
		{
			GlobalData.Instance.CurrentContainerIndex = page - 1;
		}

		mSlideList.ReInit( GlobalData.Instance.CurrentContainerIndex );
		
		BeginManualDownload( page );
		
		if( bFirst && !containerItem.Container.gameObject.active )
		{
			containerItem.Container.gameObject.SetActiveRecursively( true );
		}
		
		if( mNeedSort )
		{
			EZCamera.Sort();
			mNeedSort = false;
		}

		IsWorking = false;

		// Lowers the request count started by the first-request or saved-page paths, never below
		// 0.
		if( GlobalData.Instance.ReqestCount > 0 )
			GlobalData.Instance.ReqestCount--;

		yield return 1;
	}
	
	// 다음 페이지의 리스트를 추가한다
	public void	AddMyalbumList( int myAlbumIndex , List<_GetMusicInfobyMyAlbumIDX> albumList )
	{
		mSlideList.controlIsEnabled = true;
		if( m_Loading.gameObject.active )
			EndLoading();
		
		// Page 1 goes through SetContainer's search and creation; no earlier pages are added for
		// it.
		ListContainerItem containerItem = SetContainer( 1 );		// 내 앨범은 첫페이지에.
		if( containerItem == null )
		{
			Debug.Log( "if( containerItem == null )" );
			return;
		}

		float	xGap = mWidth / 4.0f;
		float	yGap = mHeight / 4.0f;

		ResetGridPosition();

		float scale = EZCamera.GetPerspectiveScale( containerItem.Container.transform.position.z ) * EZCamera.CameraScale;

		Vector3	vpos;
		Vector3	pos;
		
		// 첫페이지 타이틀 출력
		m_objTitle.SetActiveRecursively( true );
		FadeBack( m_objTitle );

		mGridPosition[0][0].IsSet = mGridPosition[0][1].IsSet = mGridPosition[0][2].IsSet = mGridPosition[0][3].IsSet = true;
		Debug.Log( "mGridPosition[0][0].IsSet = true; ");
		vpos = m_objTitle.transform.localPosition;
		pos = mGridPosition[0][2].Position;
		vpos.x = pos.x * scale;
		vpos.y = ( pos.y - yGap * 0.5f ) * scale;
		m_objTitle.transform.parent = containerItem.Container.transform;
		m_objTitle.transform.localPosition = vpos;
		AlbumTitleBar	title = m_objTitle.GetComponent<AlbumTitleBar>();
		title.Init( mMusicInfo , OnTitleSelected );
		mNeedSort = true;

		int nAlbumCount = 0;
		for( int i=0; i<albumList.Count; ++i )
		{
			_GetMusicInfobyMyAlbumIDX	info = albumList[i];
			
			GameObject	itemObj = null;
			itemObj = m_listPool.MusicPop();
			
			containerItem.MusicObjList.Add( itemObj );
			itemObj.transform.parent = containerItem.Container.transform;
			itemObj.transform.localEulerAngles = Vector3.zero;
			
			vpos = itemObj.transform.localPosition;
			
			pos = FindGridPosition( false , nAlbumCount );
			vpos.x = ( pos.x + xGap * 0.5f ) * scale;
			vpos.y = ( pos.y - yGap * 0.5f ) * scale;
			
			itemObj.transform.localPosition = vpos;

			Music music = itemObj.GetComponent<Music>();
			_GetMusicInfo	minfo		= new _GetMusicInfo();
			minfo.album_artist_name		= info.music_artist_name;
			minfo.album_asset_idx		= info.album_asset_idx;
			minfo.album_idx			= myAlbumIndex;
			minfo.grade				= info.grade;
			minfo.is_album			= false;
			minfo.is_hot				= info.is_hot;
			minfo.is_new				= info.is_new;
			minfo.is_perfect			= false;
			minfo.level				= info.level;
			minfo.music_idx			= info.music_idx;
			minfo.purchase_type		= info.purchase_type;
			minfo.title				= info.title;
			music.Init( 1 , minfo , OnAlbumSelected , GlobalEnum.SubMenus.None );
		}
		
		containerItem.Container.gameObject.active = false;

		containerItem.Container.ScanChildren();
		containerItem.Container.FindOuterEdges();

		mSlideList.ReInit( GlobalData.Instance.CurrentContainerIndex );
		
		BeginManualDownload( 1 );
		
		if( !containerItem.Container.gameObject.active )
		{
			containerItem.Container.gameObject.SetActiveRecursively( true );
		}
		
		if( mNeedSort )
		{
			EZCamera.Sort();
			mNeedSort = false;
		}

		IsWorking = false;
	}

	public void RequestAlbumList( int albumIndex )
	{
		mSlideList.controlIsEnabled = false;
		m_selectAlbumIndex = albumIndex;

		mIsAnimating = true;
		if( mContainerList.Count > 0 )
		{
			AnimateFadeAlpha.Do(   mContainerList[ GlobalData.Instance.CurrentContainerIndex ].Container.gameObject , 
									EZAnimation.ANIM_MODE.By , 
									1.0f , 
									0.0f , 
									false , 
									EZAnimation.GetInterpolator( EZAnimation.EASING_TYPE.Linear ) , 
									0.5f ,
									0.0f ,
									null ,
									OnAlbumSelectFadeAnimEnd );
		}
		else
		{
			OnAlbumSelectFadeAnimEnd(null);
		}
	}
	
	private	void		OnMyAlbumSelected( _GetMusicInfo musicInfo , Vector3 position )
	{
		SetControlEnable( false );

		mMusicInfo = musicInfo;
        Debug.Log("******** void OnMyAlbumSelected(_GetMusicInfo musicInfo, Vector3 position) ");
		if( mOnAlbumSelectedHandler != null )
			mOnAlbumSelectedHandler( musicInfo.album_idx , position , true , musicInfo.music_idx );
	}

	private void OnTitleSelected()
	{
		m_selectAlbumIndex = -1;
		mMusicInfo = null;
		if( mTitleClickHandler != null )
			mTitleClickHandler();
	}

	private	void		OnAlbumSelected( _GetMusicInfo musicInfo, Vector3 position )
	{
		if( musicInfo.is_album ) 
		{
			mMusicInfo = musicInfo;
			m_selectAlbumIndex = musicInfo.album_idx;
		}

		SetControlEnable( false );
		m_MusicListContents.LockEnable( musicInfo.isLocked );

		if( mOnAlbumSelectedHandler != null )
			mOnAlbumSelectedHandler( musicInfo.album_idx , position , musicInfo.is_album , musicInfo.music_idx );
	}

	public	void	SetControlEnable( bool bEnable )
	{
		mSlideList.controlIsEnabled = bEnable;
		mSlideList.ReInit( GlobalData.Instance.CurrentContainerIndex );
	}
	

	// 컨테이너 내부 GridCoordData
	private	GridCoordData[][]	mGridPosition;
	
	// Position Grid 데이터 초기화
	private	void	ResetGridPosition()
	{
		for( int gy=0; gy<4; ++gy )
		{
			for( int gx=0; gx<4; ++gx )
			{
				mGridPosition[gy][gx].Clear();
			}
		}
	}
	
	// 다음 Grid 위치를 가져온다
	private	Vector2		FindGridPosition( bool isAlbum , int remaindAlbum )
	{
		// 앨범의 경우 같이 사는 곡들을 고려
		for( int gy=0; gy<4; ++gy )
		{
			for( int gx=0; gx<4; ++gx )
			{
				if( isAlbum )
				{
					if( !mGridPosition[gy][gx].IsSet
						&& gx < 3 && gy < 3 
						&& !mGridPosition[gy][gx + 1].IsSet 
						&& !mGridPosition[gy + 1][gx].IsSet
						&& !mGridPosition[gy + 1][gx + 1].IsSet
						&& !(remaindAlbum > 0 && gx == 1 && gy == 1) // 남은 앨범이 있을 때는 1 , 1의 자리를 비워둔다
						)
					{
						mGridPosition[gy][gx].IsSet = true;
						mGridPosition[gy + 1][gx].IsSet = true;
						mGridPosition[gy][gx + 1].IsSet = true;
						mGridPosition[gy + 1][gx + 1].IsSet = true;

						return mGridPosition[gy + 1][gx + 1].Position;
					}
				}
				else
				{
					if( !mGridPosition[gy][gx].IsSet )
					{
						// 남은 앨범의 개수 순으로 딱 채워지는 현상을 체크..
						switch( remaindAlbum )
						{
						case 1 : if( gx >= 2 && gy >= 2 ) continue; break;
						case 2 : if( gy >= 2 ) continue; break;
						case 3 : if( gx >= 2 || gy >= 2 ) continue; break;
						}

					
						mGridPosition[gy][gx].IsSet = true;
						return mGridPosition[gy][gx].Position;
					}
				}
			}
		}
		
		Debug.LogWarning( "FindGridPosition : not found position!" );
		return Vector2.zero;
	}
	
	//-----------------------------------------------------------------
	// 슬라이드 리스트에서 페이지가 바뀌었고
	private	void	OnSlideChangeIndex( int oldIndex , int newIndex )
	{
		GlobalData.Instance.CurrentContainerIndex = newIndex;

		StartCoroutine( SlideChangeIndexWait( oldIndex , newIndex ) );
	}
	
	private	IEnumerator		SlideChangeIndexWait( int oldIndex , int newIndex )
	{
		yield return new WaitForEndOfFrame();
		
		if( newIndex > oldIndex )
		{
			if( newIndex - 2 >= 0 )
			{
				ReleaseContainer( newIndex - 2 , false );					// 뒤에 2개 페이지 전
			}

			for( int i=newIndex+1;i>oldIndex+1;--i)
			{
				if( i > newIndex-2 )
				{
					if( i > -1 )
						mRequestListHander( i );									// 다음 페이지
				}
			}

		}
		else
		if( oldIndex > newIndex )
		{
			ReleaseContainer( newIndex + 2 , true );					// 앞에 2개 페이지 이후
			for( int i=newIndex-1;i<oldIndex-1;++i)
			{
				if( i < newIndex+2 )
				{
					if( i > -1 )
						mRequestListHander( i );									// 다음 페이지
				}
			}
		}
		
		UpdateSlideArrow();
		
		BeginManualDownload( GlobalData.Instance.CurrentContainerIndex + 1 );
	}
	
	private	void	BeginManualDownload( int page )
	{
		if( ImageCache.Instance.UseAtlasCache() )
		{
			int containerIndex = page - 1;
			if( containerIndex >= 0 && containerIndex < mContainerList.Count )
			{
				if( !ImageCache.Instance.ExistsPageAtlasAndLoad( page ) &&
					containerIndex == GlobalData.Instance.CurrentContainerIndex )
				{
					ListContainerItem	listItem = mContainerList[containerIndex];
					
					List<string> imageKeyList = new List<string>();
					List<DownloadData.DATA_TYPE> imageTypeList = new List<DownloadData.DATA_TYPE>();
					
					foreach( GameObject obj in listItem.AlbumObjList )
					{
						Music mus = obj.GetComponent<Music>();
						if( mus != null )
						{
							imageKeyList.Add( mus.GetKey() );
							imageTypeList.Add( mus.GetImageType() );
						}
					}
					foreach( GameObject obj in listItem.MusicObjList )
					{
						Music mus = obj.GetComponent<Music>();
						if( mus != null )
						{
							imageKeyList.Add( mus.GetKey() );
							imageTypeList.Add( mus.GetImageType() );
						}
					}
					
					ImageCache.Instance.LoadFromImageCache( page , imageKeyList.ToArray() , imageTypeList.ToArray() , OnAtlasImageCompleted );
				}
			}
		}
		else
		{
			int containerIndex = GlobalData.Instance.CurrentContainerIndex;
			if( containerIndex >= 0 && containerIndex < mContainerList.Count )
			{
				ListContainerItem	listItem = mContainerList[containerIndex];
				
				foreach( GameObject obj in listItem.AlbumObjList )
				{
					Music mus = obj.GetComponent<Music>();
					if( mus != null )
					{
						mus.BeginImageDownload();
					}
				}
				foreach( GameObject obj in listItem.MusicObjList )
				{
					Music mus = obj.GetComponent<Music>();
					if( mus != null )
					{
						mus.BeginImageDownload();
					}
				}
			}
		}
	}
	private	void	OnAtlasImageCompleted( int page , Material sharedMat , List<ImageCache.PageAtlasData.IMAGE_INFO_DATA>	imageInfoList )
	{
		int containerIndex = page - 1;
		if( containerIndex >= 0 && containerIndex < mContainerList.Count )
		{
			ListContainerItem	listItem = mContainerList[containerIndex];
			
			foreach( GameObject obj in listItem.AlbumObjList )
			{
				Music mus = obj.GetComponent<Music>();
				if( mus != null )
				{
					mus.SetAtlasMaterial( sharedMat , imageInfoList );
				}
			}
			foreach( GameObject obj in listItem.MusicObjList )
			{
				Music mus = obj.GetComponent<Music>();
				if( mus != null )
				{
					mus.SetAtlasMaterial( sharedMat , imageInfoList );
				}
			}
		}
	}
	
	//-----------------------------------------------------------------
	private	Vector3		mDefPosition;
	private	bool		mbDefPosition = false;
	
	public	void	ScreenInOut( bool screenIn , bool bLeft )
	{
		if( GlobalData.Instance.CurrentDisplay == ScreenOrientation.Portrait )
		{
			AnimateScreenInOut.Do(  gameObject , 
									bLeft ? -1.0f : 1.0f , 0.0f ,
									screenIn ,
									mDefPosition ,
									ContentsControl.CONTENT_SIZE ,
									EZAnimation.GetInterpolator( EZAnimation.EASING_TYPE.InOutExpo ) ,
									0.3f );
		}
		else
		{
			AnimateScreenInOut.Do(  gameObject , 
									0.0f , bLeft ? -1.0f : 1.0f ,
									screenIn ,
									mDefPosition ,
									ContentsControl.CONTENT_SIZE ,
									EZAnimation.GetInterpolator( EZAnimation.EASING_TYPE.InOutExpo ) ,
									0.3f );
		}
	}

	//-----------------------------------------------------------------
	// 내 앨범 편집 모드 활성/비활성
	public	void	EnableMyAlbumEditable( bool bEnable )
	{
		foreach( ListContainerItem listItem in mContainerList )
		{
			foreach( GameObject obj in listItem.MyAlbumList )
			{
				MyAlbum	myalbum = obj.GetComponent<MyAlbum>();
				if( myalbum != null )
				{
					myalbum.EnableEditable( bEnable );
				}
			}
		}
	}
	
	public	void	EnablePlayable( bool bEnable )
	{
		foreach( ListContainerItem listItem in mContainerList )
		{
			foreach( GameObject obj in listItem.MyAlbumList )
			{
				MyAlbum	myalbum = obj.GetComponent<MyAlbum>();
				if( myalbum != null )
				{
					myalbum.EnablePlayable( bEnable );
				}
			}
		}
	}
	
	public	void	EnableAddable( bool bEnable )
	{
		foreach( ListContainerItem listItem in mContainerList )
		{
			foreach( GameObject obj in listItem.MyAlbumList )
			{
				MyAlbum	myalbum = obj.GetComponent<MyAlbum>();
				if( myalbum != null )
				{
					myalbum.EnableAddBtn( bEnable );
				}
			}
		}
	}

	public	void	OnMyAlbunRename( int albumIndex )
	{
		int nContainerIndex = GlobalData.Instance.CurrentContainerIndex;
		ListContainerItem listItem = mContainerList[ nContainerIndex ];
		for( int i = 0 ; i < listItem.MyAlbumList.Count ; ++i )
		{
			GameObject obj = listItem.MyAlbumList[i];
			MyAlbum	myalbum = obj.GetComponent<MyAlbum>();
			if( myalbum == null )
				break;
			if( myalbum.AlbumIndex != albumIndex )
			{
				myalbum.EnableRenameBtn( false );
			}
		}
	}
	
	public	void	OnMyAlbunRenameFinish()
	{
		int nContainerIndex = GlobalData.Instance.CurrentContainerIndex;
		ListContainerItem listItem = mContainerList[ nContainerIndex ];
		for( int i = 0 ; i < listItem.MyAlbumList.Count ; ++i )
		{
			GameObject obj = listItem.MyAlbumList[i];
			MyAlbum	myalbum = obj.GetComponent<MyAlbum>();
			if( myalbum == null )
				break;
			myalbum.EnableRenameBtn( true );
		}
	}

	
	//-----------------------------------------------------------------
	private	void	InitSlideArrow( int page )
	{
		DeActiveSlideArrow();
		
		int index = GlobalData.Instance.CurrentContainerIndex;
		if( 0 < index )
		{
			m_SlideArrowLeft.gameObject.active = true;
		}
		if( index + 1 < page )
		{
			m_SlideArrowRight.gameObject.active = true;
		}
	}
	
	public	void	UpdateSlideArrow()
	{
		DeActiveSlideArrow();
		
		int index = GlobalData.Instance.CurrentContainerIndex;
		if( 0 < index )
		{
			m_SlideArrowLeft.gameObject.active = true;
		}
		if( index + 1 < mContainerList.Count )
		{
			m_SlideArrowRight.gameObject.active = true;
		}
	}
	
	public	void	DeActiveSlideArrow()
	{
		m_SlideArrowLeft.gameObject.active = false;
		m_SlideArrowRight.gameObject.active = false;
	}

	[HideInInspector]
	public	MenuContentsBase	mContents;
}
