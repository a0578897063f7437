/*
 * Shows the store's purchasable music as a sliding list of pages, with one UIListItemContainer per
 * 1-based page number at slide index page-1, each page filled with pooled tiles on a 4x4 grid.
 * Initialize must run first: it stores the caller's request and selection callbacks, builds the
 * grid and sets up the tile pool. Active or Refresh then asks for the first page, and AddMusicList
 * turns each server reply into an AddMusic coroutine that fills one page. Sliding empties pages
 * two away, requests their neighbours and starts image loading for the current page. IsWorking
 * makes fills run one at a time, and mIsAnimating blocks a second refresh while a fade runs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(UISlideList))]
public class StoreMusicList : UnityBehaviour
{	
	public PackedSprite m_Loading;
	public FT_Text m_InfoMusicListText;
	public PackedSprite m_SlideArrowLeft;
	public PackedSprite m_SlideArrowRight;
	
	private StoreMusicListPool	m_listPool;
	
	// position
	public struct GridCoordData
	{
		/// <summary>
		/// Marks a grid cell as taken during the current page fill; ResetGridPosition clears it
		/// before each page.
		/// </summary>
		public bool		 IsSet;
		/// <summary>
		/// Fixed cell anchor from Initialize, in the slide list's viewable-area units, with the
		/// origin at the centre.
		/// </summary>
		public Vector2 Position;
		
		public GridCoordData( Vector2 pos )
		{
			IsSet	 = false;
			Position = pos;
		}
		public void	Clear()
		{
			IsSet = false;
		}
	}
	
	public class ListContainerItem
	{
		/// <summary>
		/// 1-based page number; the same page sits at index Page-1 in the slide list.
		/// </summary>
		public int		Page;
		public UIListItemContainer Container;
		/// <summary>
		/// Pooled tiles now parented to this container; they must go back through MusicRelease
		/// before the container is dropped or reused.
		/// </summary>
		public List<GameObject> AlbumObjList = new List<GameObject>();
		
		public ListContainerItem( int page, UIListItemContainer container )
		{
			Page		 = page;
			Container = container;
		}
	}
	
	// callback
	public delegate void delegateFirstRequest();
	public delegate void delegateOnAlbumSelected( AddMusicInfo _infMusic, Vector3 _vecPosition );
	public delegate void delegateRequestList( int currentIndex );
	private delegateFirstRequest				mFirstRequestHandler		= null;
	private delegateRequestList					mRequestListHander			= null;
	private delegateOnAlbumSelected		mOnAlbumSelectedHandler	= null;

	// slide variables
	private UISlideList		mSlideList;
	private float						mWidth;
	private float						mHeight;
	private GameObject 			mPoolParent;
	private List<ListContainerItem>	mContainerList = new List<ListContainerItem>();
	private int 					mCurrentContainerIndex = 0;
	private	int 					mSavedContainerIndex = -1;
	private bool 						mNeedSort;
	private bool 						mRefreshWithSearchRequest;
	private bool						mIsAnimating;
	private bool						mIsMyalbumAddState = false;

	private Vector3 				mDefPosition;
	private bool						mbDefPosition = false;
	
	/// <summary>
	/// 4x4 grid indexed [row][column]; elements are mutated in place through the array, which works
	/// for a struct held in an array element.
	/// </summary>
	private GridCoordData[][] 	mGridPosition;
	
	/// <summary>
	/// True while an AddMusic coroutine is filling a page; later fills wait on it, and a reset
	/// stops coroutines only while it is set.
	/// </summary>
	private bool						IsWorking	= false;
	
	public		int	CurrentContainerIndex	{ get { return mCurrentContainerIndex;	} }
	public		int	ContainerCount			{ get { return mContainerList.Count;	} }
	
	
	public void SetAddMyalbumState(_GetMusicInfobyAlbumIDX musicinfo)
	{
		mIsMyalbumAddState = true;
	}
	
	public bool IsMyalbumAddState
	{
		set{ mIsMyalbumAddState = value;}
	}
	

	protected override void DoAwake()
	{
		mSlideList = gameObject.GetComponent<UISlideList>();
		// Lets sliding drive page release and neighbour requests through OnSlideChangeIndex.
		mSlideList.OnChangeSelected = new UISlideList._OnChangeSelected( this.OnSlideChangeIndex );
		
		m_Loading.gameObject.active = false;
		m_InfoMusicListText.gameObject.active = false;
	}
	
	protected override void DoOnDestroy()
	{
		Debug.Log("** MusicList Destroy");
		
		if( IsWorking )
		{
			IsWorking = false;
			StopAllCoroutines();
		}
		
		if( m_listPool != null ) m_listPool.Release();
	}

	/// <summary>
	/// Called by the pool when it has to create a new tile; the flag makes the next finished fill
	/// re-sort the camera's draw order.
	/// </summary>
	private GameObject OnNeedInstantiate( GameObject prefab )
	{
		mNeedSort = true;
		return GUI_Base.InstantiateScale( mPoolParent, prefab, Vector3.zero );
	}

	/// <summary>
	/// Must run before Active, Refresh or AddMusic, because those use the grid, the pool and the
	/// handlers set here.
	/// </summary>
	public void Initialize( delegateFirstRequest firstRequestHandler, delegateRequestList requestlistHandler, delegateOnAlbumSelected albumSelectedHandler, StoreMusicListPool _listPool )
	{
		mFirstRequestHandler 	 = firstRequestHandler;
		mRequestListHander		 = requestlistHandler;
		mOnAlbumSelectedHandler	 = albumSelectedHandler;
		
		mWidth  = mSlideList.viewableArea.x;
		mHeight = mSlideList.viewableArea.y;

		float offset = 1.0f;
		
		// Cell anchors are the top-left corners of four equal columns and rows inside a 1-unit
		// margin. For a 400x400 area: startX = -199, startY = 199, gap = 398/4 = 99.5, so cell
		// [1][2] sits at (0, 99.5).
		float startX = mWidth  * -0.5f + offset;
		float startY = mHeight *  0.5f - offset;
		float xGap = (mWidth - (offset*2.0f)) / 4.0f;
		float yGap = (mHeight - (offset*2.0f)) / 4.0f;
		
		mGridPosition = new GridCoordData[4][];
		for( int i=0; i<4; ++i )
		{
			mGridPosition[i] = new GridCoordData[4];
			for( int j=0; j<4; ++j )
			{
				mGridPosition[i][j] = new GridCoordData( new Vector2( startX + (xGap * j), startY - (yGap * i) ) );
			}
		}

		
		// Pooled tiles wait under this hidden parent until a page takes them.
		mPoolParent = new GameObject( "PoolParent" );
		mPoolParent.transform.parent = mSlideList.transform;
		mPoolParent.transform.localPosition = Vector3.zero;
		
		m_listPool = _listPool;
		m_listPool.Initialize( mPoolParent, OnNeedInstantiate );
		m_listPool.CreatePool();
		
		EZCamera.Sort();
		mNeedSort = false;
		
		// The next Active records the transform position, which ScreenInOut later uses as its
		// resting point.
		mbDefPosition	= true;
	}
	
	/// <summary>
	/// Returns the container for a page, creating it if needed. Missing earlier slide items are
	/// created first, so a page keeps slide index page-1: a first call for page 3 creates pages 1,
	/// 2 and then 3.
	/// </summary>
	private ListContainerItem SetContainer( int page )
	{
		// find or make a container
		InitSlideArrow( page );
		for( int i=0; i<mContainerList.Count; ++i )
		{
			if( mContainerList[i].Page == page )
			{
				return mContainerList[i];
			}
		}
		
		List<int> mEmptyContainerIndex;
		mEmptyContainerIndex = new List<int>();
		
		for( int i=1; i<page; ++i )
		{
			if( mSlideList.ItemExists( i-1 ) == false )
			{
				mEmptyContainerIndex.Add(i);
			}
		}
		
		foreach( int empty in  mEmptyContainerIndex )
		{
			AddContainer(empty);
		}
		
		mEmptyContainerIndex.Clear();
		
		return AddContainer(page);
	}
	
	/// <summary>
	/// Appends to both mContainerList and the slide list, which keeps the two in the same order.
	/// </summary>
	private ListContainerItem AddContainer( int page )
	{
		Debug.Log("Add Container - : " + page);
		GameObject container = new GameObject( "Container-"+page );
		UIListItemContainer component = container.AddComponent<UIListItemContainer>();
		
		ListContainerItem item = new ListContainerItem( page, component );
		mContainerList.Add( item );
		mSlideList.AddItem( container );
		
		component.transform.parent = mSlideList.transform;
		component.transform.localPosition = Vector3.zero;
		component.transform.localEulerAngles = Vector3.zero;

		return item;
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
	
	
	/// <summary>
	/// Fades the current page out over 0.5 s with sliding disabled, then shows the search prompt;
	/// with withRequest it also asks for the first page again. With no valid page it skips the fade
	/// and goes straight to the end step.
	/// </summary>
	public void RefreshForSearch(bool withRequest)
	{
		if( mIsAnimating ) return;
		
		mRefreshWithSearchRequest = withRequest;
		m_InfoMusicListText.gameObject.active = false;
		
		if( mContainerList.Count > 0 )
		{
			if( mCurrentContainerIndex < 0 || mCurrentContainerIndex >= mContainerList.Count )
			{
				Debug.LogWarning("!! Invalid mCurrentContainerIndex : " + mCurrentContainerIndex);
			}
			else
			{
				DeActiveSlideArrow();
				mSlideList.controlIsEnabled = false;
				
				AnimateFadeAlpha.Do(	mContainerList[mCurrentContainerIndex].Container.gameObject, EZAnimation.ANIM_MODE.FromTo,
										1.0f, 0.0f,
										false, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear), 0.5f, 0.0f, null,
										OnRefreshFadeAnimEndForSearch 
										);
				mIsAnimating = true;
				return;
			}
		}
		
		// The end step ignores its animation argument, so null is passed when there is no fade.
		OnRefreshFadeAnimEndForSearch(null);
	}
	
	private void OnRefreshFadeAnimEndForSearch( EZAnimation anim )
	{
		mIsAnimating = false;
		m_InfoMusicListText.gameObject.active = true;
		m_InfoMusicListText.SetText( GlobalData.GetString( StringDataEnum.UITEXT.SEARCH ) );
		
		ResetSlideList();
		
		mSlideList.controlIsEnabled = true;
		if( mRefreshWithSearchRequest )
		{
			m_InfoMusicListText.gameObject.active = false;
			BeginLoading();
			mFirstRequestHandler();
		}
	}

	/// <summary>
	/// A saved index above 0 makes the end step rebuild pages up to that point instead of
	/// requesting the first page.
	/// </summary>
	public void Refresh( int savedContainerIndex )
	{
		mSavedContainerIndex = savedContainerIndex;
		Refresh();
	}

	/// <summary>
	/// Same fade-then-reset sequence as RefreshForSearch, without arrows or the search text.
	/// </summary>
	public void Refresh()
	{
		if( mIsAnimating ) return;
		
		m_InfoMusicListText.gameObject.active = false;
		
		if( mContainerList.Count > 0 )
		{
			if( mCurrentContainerIndex < 0 || mCurrentContainerIndex >= mContainerList.Count )
			{
				Debug.LogWarning("!! Invalid mCurrentContainerIndex : " + mCurrentContainerIndex);
			}
			else
			{
				mSlideList.controlIsEnabled = false;
				
				AnimateFadeAlpha.Do(	mContainerList[mCurrentContainerIndex].Container.gameObject, EZAnimation.ANIM_MODE.FromTo,
										1.0f, 0.0f,
										false, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear), 0.5f, 0.0f, null,
										OnRefreshFadeAnimEnd 
										);
				mIsAnimating = true;
				return;
			}
		}
		
		OnRefreshFadeAnimEnd(null);
	}
	
	private void OnRefreshFadeAnimEnd( EZAnimation anim )
	{
		mIsAnimating = false;
		BeginLoading();
		
		ResetSlideList();
		
		mSlideList.controlIsEnabled = true;
		// Example with a saved index of 3: pages 1 to 3 are created empty, the current index
		// becomes 3, and the request handler is called with 3, then 2 and 4. An index of 0 or -1
		// falls to the first-page request.
		if( mSavedContainerIndex > 0 )
		{
			// 먼저 사라진 만큼 map 생성
			for( int i=0; i<mSavedContainerIndex; ++i )
				SetContainer( i+1 );
			
			// 이전화면 기억 위치 처리
			mCurrentContainerIndex = mSavedContainerIndex;
			mRequestListHander(mSavedContainerIndex);
			
			// 주위는 미리 GET 한다
			mRequestListHander(mSavedContainerIndex-1);
			mRequestListHander(mSavedContainerIndex+1);
			
			// Cleared so a later plain Refresh starts from the first page.
			mSavedContainerIndex = -1;
		}
		else
		{
			mFirstRequestHandler();
		}
	}
	
	/// <summary>
	/// Returns every tile to the pool and empties all pages, then sets the slide list back to index
	/// 0. Reversed direction is used only for LandscapeRight native orientation.
	/// </summary>
	private void ResetSlideList()
	{
		Debug.Log("ResetSlideList");
		
		// Stops a page fill that is still running, so it can't keep popping tiles into containers
		// that are about to be cleared.
		if( IsWorking )
		{
			IsWorking = false;
			StopAllCoroutines();
		}
		
		foreach( ListContainerItem item in mContainerList )
		{
			foreach( GameObject albumObj in item.AlbumObjList )
			{
				if( albumObj != null )
				{
					albumObj.transform.parent = mPoolParent.transform;
					// The refresh fade leaves tiles at alpha 0; resetting alpha here stops a
					// reused pooled tile from staying invisible.
					FadeBack(albumObj);
					CloseObject(albumObj);
					m_listPool.MusicRelease(albumObj);
				}
			}
			
			item.AlbumObjList.Clear();
		}
		
		mContainerList.Clear();
		mSlideList.Clear();
		
		ImageCache.Instance.ResetPageAtlases();
		
		mCurrentContainerIndex = 0;
		mSlideList.ReverseDirection = (GlobalData.Instance.g_NativeOrientation == ScreenOrientation.LandscapeRight)? true : false;
		mSlideList.ReInit(mCurrentContainerIndex);
	}
	
	/// <summary>
	/// Sets alpha back to 1 on the object and, recursively, on all its children; sprites take
	/// priority over FT_Text on the same object.
	/// </summary>
	private void FadeBack( GameObject obj )
	{
		SpriteRoot sprite = obj.GetComponent<SpriteRoot>();
		if( sprite != null )
		{
			Color col = sprite.color;
			col.a = 1.0f;
			sprite.SetColor( col );
		}
		else
		{
			FT_Text text = obj.GetComponent<FT_Text>();
			if( text != null ) text.SetFadeAlpha( 1.0f );
		}

		for( int i=0; i<obj.transform.GetChildCount(); ++i )
		{
			FadeBack( obj.transform.GetChild(i).gameObject );
		}
	}
	
	/// <summary>
	/// Takes a 0-based index and turns it into a page number. With alsoFront it empties pages at or
	/// after that page, otherwise pages at or before it. Emptied containers stay in the list, and
	/// their page atlases are reset.
	/// </summary>
	private void ReleaseContainer( int containerIndex, bool alsoFront )
	{
		int deleteIndex = containerIndex+1;
		for( int i=0; i<mContainerList.Count; ++i )
		{
			if( alsoFront )
			{
				if( mContainerList[i].Page >= deleteIndex )
				{
					int page = mContainerList[i].Page;
					foreach( GameObject albumObj in mContainerList[i].AlbumObjList )
					{
						albumObj.transform.parent = mPoolParent.transform;
						CloseObject(albumObj);
						m_listPool.MusicRelease(albumObj);
					}
					mContainerList[i].AlbumObjList.Clear();
					
					mContainerList[i].Container.Clear();
					
					ImageCache.Instance.ResetPageAtlases(page);
				}
			}
			else
			{
				if( mContainerList[i].Page <= deleteIndex )
				{
					int page = mContainerList[i].Page;
					foreach( GameObject albumObj in mContainerList[i].AlbumObjList )
					{
						albumObj.transform.parent = mPoolParent.transform;
						CloseObject(albumObj);
						m_listPool.MusicRelease(albumObj);
					}
					mContainerList[i].AlbumObjList.Clear();
					
					mContainerList[i].Container.Clear();
					
					ImageCache.Instance.ResetPageAtlases(page);
				}
			}
		}
	}

	
	/// <summary>
	/// The tile component on a pooled object. The store's tiles are SingleAlbum; a list whose pool
	/// holds another tile prefab returns that tile here.
	/// </summary>
	protected virtual AlbumBase GetAlbum( GameObject obj )
	{
		return obj.GetComponent<SingleAlbum>();
	}
	
	private void CloseObject( GameObject obj )
	{
		AlbumBase controller = GetAlbum( obj );
		if( controller != null ) controller.Close();
	}
	
	
	/// <summary>
	/// Shows the list at the first page and asks for it. The first call after Initialize also
	/// records the resting position.
	/// </summary>
	public void Active()
	{
		gameObject.active = true;
		
		if( mbDefPosition )
		{
			mbDefPosition = false;
			mDefPosition = transform.position;
		}

		mCurrentContainerIndex = 0;
		m_InfoMusicListText.gameObject.active = false;
		mSlideList.gameObject.active = true;
		mSlideList.ReverseDirection = (GlobalData.Instance.g_NativeOrientation == ScreenOrientation.LandscapeRight)?true:false;
		mSlideList.ReInit( 0 );
		
		BeginLoading();
		
		mFirstRequestHandler();
	}
	
	/// <summary>
	/// Shows the list and restores the given index through Refresh, which fades any current page
	/// before rebuilding.
	/// </summary>
	public void Active( int nContainerIndex )
	{
		if( mbDefPosition )
		{
			mbDefPosition = false;
			mDefPosition = transform.position;
		}

		mCurrentContainerIndex = nContainerIndex;

		m_InfoMusicListText.gameObject.active = false;
		gameObject.active = true;
		mSlideList.gameObject.active = true;
		mSlideList.ReverseDirection = (GlobalData.Instance.g_NativeOrientation == ScreenOrientation.LandscapeRight)?true:false;
		
		Refresh( nContainerIndex );
	}

	/// <summary>
	/// Hides everything and returns all tiles to the pool; unlike ResetSlideList it also clears the
	/// whole image cache.
	/// </summary>
	public void Deactive()
	{
		Debug.Log("------ Deactive");

		EndLoading();
		ResetSlideList();
		mCurrentContainerIndex = 0;
		
		mSlideList.gameObject.active = false;
		gameObject.active = false;
		m_InfoMusicListText.gameObject.active = false;
		ImageCache.Instance.ClearCache();
		DeActiveSlideArrow();
	}
	
	public void EmptyMusicList()
	{
		if( m_Loading.gameObject.active ) EndLoading();
		m_InfoMusicListText.gameObject.active = true;
		m_InfoMusicListText.SetText( GlobalData.GetString( StringDataEnum.UITEXT.NOMUSIC ) );
	}
	
	/// <summary>
	/// Copies each server row into an AddMusicInfo and queues the page fill, which starts only
	/// after any fill already in progress ends.
	/// </summary>
	public void AddMusicList( int _nPage, List<L_purchase_music_list> _lstMuiscInfo, bool bSortIsASC )
	{
		// 서버 패킷 정보를 변환해 줌 
		List<AddMusicInfo> addList = new List<AddMusicInfo>();
		foreach( L_purchase_music_list musicinfo in _lstMuiscInfo )
		{
			AddMusicInfo addmusic = new AddMusicInfo();
			addmusic.album_asset_idx = musicinfo.album_asset_idx;
			addmusic.album_idx = musicinfo.album_idx;
			addmusic.is_album = musicinfo.is_album;
			addmusic.title = musicinfo.title;
			addmusic.music_idx = musicinfo.music_idx;
			addmusic.purchase_gem_cost = musicinfo.purchase_gem_cost;
			addmusic.purchase_sale_gem_cost = musicinfo.purchase_origin_cost;
			addmusic.purchase_type = musicinfo.purchase_type;
			addmusic.is_hot = musicinfo.is_hot;
			addmusic.is_new = musicinfo.is_new;
			
			addList.Add( addmusic );
		}

		StartCoroutine( AddMusic( false, _nPage, addList, false, bSortIsASC ) );
	}

	/// <summary>
	/// Fills one page, placing one tile per frame in the first free grid cell (row by row). Without
	/// ascending order the list is walked backwards, so the last item gets the top-left cell. The
	/// passed list is emptied at the end, so callers must not reuse it.
	/// </summary>
	public IEnumerator AddMusic( bool _bForcedMoveContainer, int _nPage, List<AddMusicInfo> _lstMusicInfo, bool _bFirst, bool _bSortIsASC )
	{
		Debug.Log("bSortIsASC - "+_bSortIsASC);
		// Serialises fills: a second page waits here until the first clears IsWorking.
		while( IsWorking )
			yield return 0;
		
		IsWorking = true;
		mSlideList.controlIsEnabled = true;
		
		if( m_Loading.gameObject.active ) EndLoading();
		
		ListContainerItem containerItem = SetContainer( _nPage );

		if( containerItem == null )
		{
			Debug.Log("if( containerItem == null )");
			yield return 1;
		}
		
		// Half a cell is added to the top-left anchor so the tile is centred. For a 400-wide area,
		// column 0 gives (-199 + 50) * scale = -149 * scale.
		float XGap = mWidth / 4.0f;
		float YGap = mHeight / 4.0f;
		
		ResetGridPosition();
		
		GameObject itemObj = null;
		Vector3 vpos;
		Vector2 pos;

		
		if (_bSortIsASC == false )
		{
			for( int i = _lstMusicInfo.Count-1; i >= 0; --i )
			{
				AddMusicInfo info = _lstMusicInfo[i];
				
				// instance
				itemObj = m_listPool.MusicPop();
				containerItem.AlbumObjList.Add( itemObj );
				
				itemObj.transform.parent = containerItem.Container.transform;
				itemObj.transform.localEulerAngles = Vector3.zero;
				
				// Converts view units to local units at the container's depth, so tiles line up
				// with the viewable area under a perspective camera.
				float scale = EZCamera.GetPerspectiveScale(containerItem.Container.transform.position.z)*EZCamera.CameraScale;
				vpos = itemObj.transform.localPosition;
				
				// At most 16 cells exist; any tile after the 16th gets Vector2.zero and a warning.
				pos = FindGridPosition( false, 0 );
				
				vpos.x = (pos.x + (XGap*0.5f))*scale;
				vpos.y = (pos.y - (YGap*0.5f))*scale;
				
				itemObj.transform.localPosition = vpos;
				
				AlbumBase music = GetAlbum( itemObj );
				music.Init( _nPage, info, new AlbumBase.delegateOnSelected( OnAlbumSelected ) );

				yield return 0;
			}
		}
		else
		{
			for( int i = 0; i < _lstMusicInfo.Count; ++i )
			{
				AddMusicInfo info = _lstMusicInfo[i];
				
				// instance
				itemObj = m_listPool.MusicPop();
				containerItem.AlbumObjList.Add( itemObj );
				
				itemObj.transform.parent = containerItem.Container.transform;
				itemObj.transform.localEulerAngles = Vector3.zero;
				
				
				float scale = EZCamera.GetPerspectiveScale(containerItem.Container.transform.position.z)*EZCamera.CameraScale;
				vpos = itemObj.transform.localPosition;
				
				pos = FindGridPosition( false, 0 );
				
				vpos.x = (pos.x + (XGap*0.5f))*scale;
				vpos.y = (pos.y - (YGap*0.5f))*scale;
				
				itemObj.transform.localPosition = vpos;
				
				AlbumBase music = GetAlbum( itemObj );
				music.Init( _nPage, info, new AlbumBase.delegateOnSelected( OnAlbumSelected ) );
	
				yield return 0;
			}
		
		}
		// Keeps filled pages hidden; only a first load (_bFirst) switches the container back on
		// here.
		containerItem.Container.gameObject.active = false;
		
		// Makes the container register its new tiles and their bounds before the slide list is
		// rebuilt.
		containerItem.Container.ScanChildren();
		containerItem.Container.FindOuterEdges();
		
		// Moves the view to the page just filled; otherwise the current index is kept.
		if( _bForcedMoveContainer ) mCurrentContainerIndex = _nPage-1;
		mSlideList.ReInit( mCurrentContainerIndex );
		
		// Starts image loading only if this page is the current one.
		BeginManualDownload(_nPage);
		
		if( _bFirst && containerItem.Container.gameObject.active == false ) containerItem.Container.gameObject.SetActiveRecursively(true);

		if( mNeedSort )
		{
			EZCamera.Sort();
			mNeedSort = false;
		}
		
		IsWorking = false;
		
		_lstMusicInfo.Clear();
		_lstMusicInfo = null;
		
		yield return 1;
	}

	/// <summary>
	/// Turns sliding off before passing the selection on, so the list stays still while the
	/// selection is handled.
	/// </summary>
	private void OnAlbumSelected( AddMusicInfo _infMusic, Vector3 _vecPosition )
	{
		SetControlEnable( false );
		
		if( mOnAlbumSelectedHandler != null ) mOnAlbumSelectedHandler ( _infMusic, _vecPosition );
	}
	
	/// <summary>
	/// ReInit at the current index applies the control change without moving pages.
	/// </summary>
	public void SetControlEnable( bool bEnable )
	{
		mSlideList.controlIsEnabled = bEnable;
		mSlideList.ReInit( mCurrentContainerIndex );
		Debug.Log( " SetControlEnable - "+ bEnable  );
	}

	private void ResetGridPosition()
	{
		for( int i=0; i<4; ++i )
		{
			for( int j=0; j<4; ++j )
			{
				mGridPosition[i][j].Clear();
			}
		}
	}
	
	// Find Grid Position
	private Vector2	 FindGridPosition( bool isAlbum, int remaindAlbum )//album의 개수를 계산해서 보내줌 
	{
		for( int i=0; i<4; ++i )
		{
			for( int j=0; j<4; ++j )
			{
				if( isAlbum == true )
				{
					if( mGridPosition[i][j].IsSet == false && j<3 && i<3 )
					{
						if(	mGridPosition[i][j+1].IsSet == true
							|| mGridPosition[i+1][j].IsSet == true 
							|| mGridPosition[i+1][j+1].IsSet == true )
							continue;
						
						// While albums remain, the centre 2x2 block is skipped for this album.
						if( remaindAlbum > 0 && j == 1 && i == 1)
							continue;
						
						mGridPosition[i][j].IsSet			= true;
						mGridPosition[i+1][j].IsSet			= true;
						mGridPosition[i][j+1].IsSet			= true;
						mGridPosition[i+1][j+1].IsSet		= true;
						
						return mGridPosition[i+1][j+1].Position;
					}
				}
				
				else
				{ 
				
					if( mGridPosition[i][j].IsSet == false )
					{
						// 여기서 공간에 맞지 않을 경우는 Continue
						
						// 앨범(4칸)인 경우에는 다른 공간에 놔둬도 가능하겠지만, 
						// 음악인 경우에는 앨범이 그보다 우선순위이므로 비우겨둔 것이다. 
						
						switch( remaindAlbum )
						{
							case 1:
							{
								if( j >= 2 && i >= 2 )
									continue;
							}
							break;
							case 2:
							{
								if( i >= 2 )
									continue;
							}
							break;
							case 3:
							{
								if( j >= 2 || i >= 2 )
									continue;
							}
						break;
						}
						
						
						mGridPosition[i][j].IsSet = true;
						return mGridPosition[i][j].Position;
					}
				}
			}
		}
		
		Debug.LogWarning("FindGridPosition : not found position!");
		return Vector2.zero;
	}
	
	/// <summary>
	/// Runs when the slide list changes page; the index is updated at once, and release and loading
	/// wait until the end of the frame.
	/// </summary>
	private void OnSlideChangeIndex( int oldIndex, int newIndex )
	{
		Debug.Log("------------ "+mCurrentContainerIndex+"/"+oldIndex+"/"+newIndex);
	
		mCurrentContainerIndex = newIndex;
		StartCoroutine( SlideChangeIndexWait( oldIndex, newIndex ) );
	}
	
	private IEnumerator SlideChangeIndexWait(int oldIndex, int newIndex)
	{
		yield return new WaitForEndOfFrame();
		
		// Forward example, 2 to 3: pages up to 2 (indices 0 and 1) are emptied and only index 4 is
		// requested. A jump from 0 to 3 requests 4, 3 and then 2.
		if( newIndex > oldIndex)
		{
			Debug.Log("  ---- > ");
			if( newIndex-2 >= 0 ) ReleaseContainer( newIndex-2, false );
			
			for( int load=newIndex+1; (load>oldIndex+1 && load>newIndex-2); -- load)
			{
				if( load > -1 ) mRequestListHander( load );
			}
		}
		else if( oldIndex > newIndex)
		{
			Debug.Log(" < ---- ");
			ReleaseContainer( newIndex+2, true );
			
			for( int load=newIndex-1; (load<oldIndex-1 && load<newIndex+2); ++ load)
			{
				if( load > -1 ) mRequestListHander( load );
			}
		}
		 
		UpdateSlideArrow();
		BeginManualDownload( mCurrentContainerIndex+1 );
	}
	
	/// <summary>
	/// With the atlas cache enabled, only the current page asks ImageCache for a page atlas, using
	/// each tile's key and image type. Otherwise every tile on the current page starts its own
	/// image download.
	/// </summary>
	private void BeginManualDownload( int page )
	{
		if( ImageCache.Instance.UseAtlasCache() )
		{
			int index = page-1;
			
			if( index >= 0 && index < mContainerList.Count  && !ImageCache.Instance.ExistsPageAtlasAndLoad(page) )
			{
				// Pages the user has already left are skipped, so only the visible page starts an
				// atlas load.
				if( index != mCurrentContainerIndex ) return;
				
				ListContainerItem container = mContainerList[index];
				
				List<string>		keyList		= new List<string>();
				List<DownloadData.DATA_TYPE>	imageTypeList	= new List<DownloadData.DATA_TYPE>();
				
				foreach( GameObject obj in container.AlbumObjList )
				{
					AlbumBase uiController = GetAlbum( obj );
					if( uiController != null )
					{
						keyList.Add(uiController.GetKey());
						imageTypeList.Add(uiController.GetImageType());
					}
				}
				
				ImageCache.Instance.LoadFromImageCache( page, keyList.ToArray(), imageTypeList.ToArray(), OnAtlasImageCompleted );
			}
		}
		else
		{
			if( mCurrentContainerIndex >= 0 && mCurrentContainerIndex < mContainerList.Count )
			{
				ListContainerItem container = mContainerList[mCurrentContainerIndex];
				
				foreach( GameObject obj in container.AlbumObjList )
				{
					AlbumBase uiController = GetAlbum( obj );
					if( uiController != null )
					{
						uiController.BeginImageDownload();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Shares the finished atlas material with every tile on that page; a page index that is out of
	/// range is ignored.
	/// </summary>
	private void OnAtlasImageCompleted( int page, Material sharedMat, List<ImageCache.PageAtlasData.IMAGE_INFO_DATA> imageInfoList )
	{
		int index = page-1;

		if( index >= 0 && index < mContainerList.Count )
		{
			ListContainerItem container = mContainerList[index];
			
			foreach( GameObject obj in container.AlbumObjList )
			{
				AlbumBase uiController = GetAlbum( obj );
				if( uiController != null )
				{
					uiController.SetAtlasMaterial( sharedMat, imageInfoList );
				}
			}
		}
	}
	
	
	
	/// <summary>
	/// Slides the list on or off from the resting position over 0.3 s. Portrait puts the left/right
	/// sign into the first offset argument, and other orientations put it into the second.
	/// </summary>
	public void ScreenInOut( bool screenIn, bool bLeft, EZAnimation.CompletionDelegate delegateOnAnimEnd )
	{
		if ( GlobalData.Instance.CurrentDisplay ==  ScreenOrientation.Portrait )
		{
			AnimateScreenInOut.Do( 	gameObject, bLeft ? -1 : 1, 0, screenIn, mDefPosition, 
				ContentsControl.CONTENT_SIZE, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ExponentialOut), 0.3f, 0.0f, null,delegateOnAnimEnd );
		}
		else //가로 일때
		{
			AnimateScreenInOut.Do( 	gameObject, 0, bLeft ? -1 : 1, screenIn, mDefPosition, 
				ContentsControl.CONTENT_SIZE, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ExponentialOut), 0.3f, 0.0f, null,delegateOnAnimEnd );
		}
	}
	
	/// <summary>
	/// Shows the left arrow when a page exists before the current one, and the right arrow when the
	/// incoming page number lies beyond the current one.
	/// </summary>
	private void InitSlideArrow( int page )
	{
		DeActiveSlideArrow();
		
		if( 0 < mCurrentContainerIndex ) 
		{
			m_SlideArrowLeft.gameObject.active = true;
		}

		if( mCurrentContainerIndex+1 < page )
		{
			m_SlideArrowRight.gameObject.active = true;
		}
	}
	
	
	/// <summary>
	/// Same arrow rule as InitSlideArrow, but the page count is taken from the containers that
	/// exist.
	/// </summary>
	public void UpdateSlideArrow()
	{
		DeActiveSlideArrow();
		
		if( 0 < mCurrentContainerIndex ) 
		{
			m_SlideArrowLeft.gameObject.active = true;
		}

		if( mCurrentContainerIndex+1 < mContainerList.Count )
		{
			m_SlideArrowRight.gameObject.active = true;
		}
	}
	
	
	public void DeActiveSlideArrow()
	{
		m_SlideArrowLeft.gameObject.active = false;
		m_SlideArrowRight.gameObject.active = false;	
	}
}
