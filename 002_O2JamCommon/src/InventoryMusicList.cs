using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The player's purchased songs (MyInventory), paged like StoreMusicList: pages of up to 16
/// tiles on a 4x4 grid inside a UISlideList, one container per page, neighbouring pages
/// requested on a swipe and far ones released. Container index is zero-based while page
/// numbers are one-based, so page = index + 1. The tiles are CollectionSingleAlbum (title and
/// the number held), not the store's SingleAlbum with its price, so the store list is not
/// reused as it is.
/// </summary>
[RequireComponent(typeof(UISlideList))]
public class InventoryMusicList : UnityBehaviour
{
	public PackedSprite m_Loading;
	public FT_Text m_InfoMusicListText;
	public PackedSprite m_SlideArrowLeft;
	public PackedSprite m_SlideArrowRight;

	private InventoryMusicListPool	m_listPool;

	public class ListContainerItem
	{
		public int		Page;
		public UIListItemContainer Container;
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
	private bool 						mNeedSort;

	// top-left corner of each grid cell, row by row
	private Vector2[]			mGridPosition;

	private bool						IsWorking	= false;

	public		int	ContainerCount			{ get { return mContainerList.Count;	} }


	protected override void DoAwake()
	{
		mSlideList = gameObject.GetComponent<UISlideList>();
		mSlideList.OnChangeSelected = new UISlideList._OnChangeSelected( this.OnSlideChangeIndex );

		m_Loading.gameObject.active = false;
		m_InfoMusicListText.gameObject.active = false;
	}

	protected override void DoOnDestroy()
	{
		if( IsWorking )
		{
			IsWorking = false;
			StopAllCoroutines();
		}

		if( m_listPool != null ) m_listPool.Release();
	}

	private GameObject OnNeedInstantiate( GameObject prefab )
	{
		// New tiles need EZCamera.Sort, done once per page in AddMusic.
		mNeedSort = true;
		return GUI_Base.InstantiateScale( mPoolParent, prefab, Vector3.zero );
	}

	public void Initialize( delegateFirstRequest firstRequestHandler, delegateRequestList requestlistHandler, delegateOnAlbumSelected albumSelectedHandler, InventoryMusicListPool _listPool )
	{
		mFirstRequestHandler 	 = firstRequestHandler;
		mRequestListHander		 = requestlistHandler;
		mOnAlbumSelectedHandler	 = albumSelectedHandler;

		mWidth  = mSlideList.viewableArea.x;
		mHeight = mSlideList.viewableArea.y;

		// The grid spans the viewable area inset by offset on each side, with the origin at its
		// centre, as in StoreMusicList.
		float offset = 1.0f;
		float startX = mWidth  * -0.5f + offset;
		float startY = mHeight *  0.5f - offset;
		float xGap = (mWidth - (offset*2.0f)) / 4.0f;
		float yGap = (mHeight - (offset*2.0f)) / 4.0f;

		mGridPosition = new Vector2[16];
		for( int i=0; i<4; ++i )
		{
			for( int j=0; j<4; ++j )
			{
				mGridPosition[i*4 + j] = new Vector2( startX + (xGap * j), startY - (yGap * i) );
			}
		}

		mPoolParent = new GameObject( "PoolParent" );
		mPoolParent.transform.parent = mSlideList.transform;
		mPoolParent.transform.localPosition = Vector3.zero;

		m_listPool = _listPool;
		m_listPool.Initialize( mPoolParent, OnNeedInstantiate );
		m_listPool.CreatePool();

		EZCamera.Sort();
		mNeedSort = false;
	}

	/// <summary>
	/// Finds the page's container or adds it; earlier pages without one get empty containers
	/// first, so the slide list index stays page-1.
	/// </summary>
	private ListContainerItem SetContainer( int page )
	{
		InitSlideArrow( page );
		for( int i=0; i<mContainerList.Count; ++i )
		{
			if( mContainerList[i].Page == page )
			{
				return mContainerList[i];
			}
		}

		for( int i=1; i<page; ++i )
		{
			if( mSlideList.ItemExists( i-1 ) == false )
			{
				AddContainer( i );
			}
		}

		return AddContainer( page );
	}

	private ListContainerItem AddContainer( int page )
	{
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

	private void BeginLoading()
	{
		m_Loading.gameObject.active = true;
		m_Loading.PlayAnim( "Active" );
	}

	private void EndLoading()
	{
		m_Loading.StopAnim();
		m_Loading.gameObject.active = false;
	}

	/// <summary>
	/// Returns every tile to the pool and empties the slide list.
	/// </summary>
	private void ResetSlideList()
	{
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
					// Reparented first, so clearing the slide list does not destroy pooled tiles.
					albumObj.transform.parent = mPoolParent.transform;
					CloseObject( albumObj );
					m_listPool.MusicRelease( albumObj );
				}
			}

			item.AlbumObjList.Clear();
		}

		mContainerList.Clear();
		mSlideList.Clear();

		ImageCache.Instance.ResetPageAtlases();

		mCurrentContainerIndex = 0;
		mSlideList.ReverseDirection = (GlobalData.Instance.g_NativeOrientation == ScreenOrientation.LandscapeRight)? true : false;
		mSlideList.ReInit( mCurrentContainerIndex );
	}

	/// <summary>
	/// Empties the pages from containerIndex+1 on (alsoFront) or up to containerIndex+1, keeping
	/// their containers so indexes stay aligned with the slide list.
	/// </summary>
	private void ReleaseContainer( int containerIndex, bool alsoFront )
	{
		int deleteIndex = containerIndex+1;
		for( int i=0; i<mContainerList.Count; ++i )
		{
			int page = mContainerList[i].Page;
			if( alsoFront ? page >= deleteIndex : page <= deleteIndex )
			{
				foreach( GameObject albumObj in mContainerList[i].AlbumObjList )
				{
					albumObj.transform.parent = mPoolParent.transform;
					CloseObject( albumObj );
					m_listPool.MusicRelease( albumObj );
				}
				mContainerList[i].AlbumObjList.Clear();

				mContainerList[i].Container.Clear();

				ImageCache.Instance.ResetPageAtlases( page );
			}
		}
	}

	private void CloseObject( GameObject obj )
	{
		CollectionSingleAlbum controller = obj.GetComponent<CollectionSingleAlbum>();
		if( controller != null ) controller.Close();
	}

	/// <summary>
	/// Shows the list from its first page and asks for the pages.
	/// </summary>
	public void Active()
	{
		gameObject.active = true;

		mCurrentContainerIndex = 0;
		m_InfoMusicListText.gameObject.active = false;
		mSlideList.gameObject.active = true;
		mSlideList.ReverseDirection = (GlobalData.Instance.g_NativeOrientation == ScreenOrientation.LandscapeRight)?true:false;
		mSlideList.ReInit( 0 );

		BeginLoading();

		mFirstRequestHandler();
	}

	public void Deactive()
	{
		EndLoading();
		ResetSlideList();
		mCurrentContainerIndex = 0;

		mSlideList.gameObject.active = false;
		gameObject.active = false;
		m_InfoMusicListText.gameObject.active = false;
		ImageCache.Instance.ClearCache();
		DeActiveSlideArrow();
	}

	/// <summary>
	/// The player owns no music.
	/// </summary>
	public void EmptyMusicList()
	{
		if( m_Loading.gameObject.active ) EndLoading();
		m_InfoMusicListText.gameObject.active = true;
		m_InfoMusicListText.SetText( GlobalData.GetString( StringDataEnum.UITEXT.NOMUSIC ) );
	}

	public void AddMusicList( int _nPage, List<L_MusicList_Purchase_Inventory> _lstMuiscInfo, bool bSortIsASC )
	{
		// 서버 패킷 정보를 변환해 줌
		List<AddMusicInfo> addList = new List<AddMusicInfo>();
		foreach( L_MusicList_Purchase_Inventory musicinfo in _lstMuiscInfo )
		{
			AddMusicInfo addmusic = new AddMusicInfo();
			addmusic.album_idx = musicinfo.album_idx;
			addmusic.music_idx = musicinfo.music_idx;
			addmusic.artist_name = musicinfo.artist_name;
			addmusic.album_asset_idx = musicinfo.album_asset_idx;
			addmusic.title = musicinfo.title;
			addmusic.valid_count = musicinfo.valid_count;

			addList.Add( addmusic );
		}

		StartCoroutine( AddMusic( _nPage, addList, bSortIsASC ) );
	}

	/// <summary>
	/// Fills the page's container one tile a frame. Only one AddMusic runs at a time; later calls
	/// wait until it finishes or ResetSlideList stops it.
	/// </summary>
	private IEnumerator AddMusic( int _nPage, List<AddMusicInfo> _lstMusicInfo, bool _bSortIsASC )
	{
		while( IsWorking )
			yield return 0;

		IsWorking = true;
		mSlideList.controlIsEnabled = true;

		if( m_Loading.gameObject.active ) EndLoading();

		ListContainerItem containerItem = SetContainer( _nPage );

		float XGap = mWidth / 4.0f;
		float YGap = mHeight / 4.0f;

		// In descending order the list is walked backwards, so tiles still fill the grid from
		// top-left in ascending item order.
		int count = Mathf.Min( _lstMusicInfo.Count, mGridPosition.Length );
		for( int n = 0; n < count; ++n )
		{
			AddMusicInfo info = _bSortIsASC ? _lstMusicInfo[n] : _lstMusicInfo[_lstMusicInfo.Count-1-n];

			GameObject itemObj = m_listPool.MusicPop();
			containerItem.AlbumObjList.Add( itemObj );

			itemObj.transform.parent = containerItem.Container.transform;
			itemObj.transform.localEulerAngles = Vector3.zero;

			float scale = EZCamera.GetPerspectiveScale(containerItem.Container.transform.position.z)*EZCamera.CameraScale;
			Vector3 vpos = itemObj.transform.localPosition;

			// The grid keeps each cell's top-left corner; half a cell centres the tile.
			Vector2 pos = mGridPosition[n];
			vpos.x = (pos.x + (XGap*0.5f))*scale;
			vpos.y = (pos.y - (YGap*0.5f))*scale;

			itemObj.transform.localPosition = vpos;

			CollectionSingleAlbum music = itemObj.GetComponent<CollectionSingleAlbum>();
			music.Init( _nPage, info, new AlbumBase.delegateOnSelected( OnAlbumSelected ) );

			yield return 0;
		}

		// The filled container stays hidden until the slide list shows it.
		containerItem.Container.gameObject.active = false;

		containerItem.Container.ScanChildren();
		containerItem.Container.FindOuterEdges();

		mSlideList.ReInit( mCurrentContainerIndex );

		BeginManualDownload( _nPage );

		if( mNeedSort )
		{
			EZCamera.Sort();
			mNeedSort = false;
		}

		IsWorking = false;

		yield return 1;
	}

	private void OnAlbumSelected( AddMusicInfo _infMusic, Vector3 _vecPosition )
	{
		if( mOnAlbumSelectedHandler != null ) mOnAlbumSelectedHandler( _infMusic, _vecPosition );
	}

	private void OnSlideChangeIndex( int oldIndex, int newIndex )
	{
		mCurrentContainerIndex = newIndex;
		StartCoroutine( SlideChangeIndexWait( oldIndex, newIndex ) );
	}

	/// <summary>
	/// Keeps the current page and its neighbours filled: a swipe forward empties the pages before
	/// the previous one and asks for the next; a swipe back empties the pages past the next two
	/// and asks for the previous one.
	/// </summary>
	private IEnumerator SlideChangeIndexWait( int oldIndex, int newIndex )
	{
		yield return new WaitForEndOfFrame();

		if( newIndex > oldIndex )
		{
			if( newIndex-2 >= 0 ) ReleaseContainer( newIndex-2, false );

			for( int load=newIndex+1; (load>oldIndex+1 && load>newIndex-2); -- load )
			{
				if( load > -1 ) mRequestListHander( load );
			}
		}
		else if( oldIndex > newIndex )
		{
			ReleaseContainer( newIndex+2, true );

			for( int load=newIndex-1; (load<oldIndex-1 && load<newIndex+2); ++ load )
			{
				if( load > -1 ) mRequestListHander( load );
			}
		}

		UpdateSlideArrow();
		BeginManualDownload( mCurrentContainerIndex+1 );
	}

	/// <summary>
	/// Images load for the current page only: as one page atlas when the cache uses atlases,
	/// otherwise tile by tile.
	/// </summary>
	private void BeginManualDownload( int page )
	{
		int index = page-1;
		if( index != mCurrentContainerIndex || index < 0 || index >= mContainerList.Count ) return;

		ListContainerItem container = mContainerList[index];

		if( ImageCache.Instance.UseAtlasCache() )
		{
			if( ImageCache.Instance.ExistsPageAtlasAndLoad( page ) ) return;

			List<string>		keyList		= new List<string>();
			List<DownloadData.DATA_TYPE>	imageTypeList	= new List<DownloadData.DATA_TYPE>();

			foreach( GameObject obj in container.AlbumObjList )
			{
				CollectionSingleAlbum uiController = obj.GetComponent<CollectionSingleAlbum>();
				if( uiController != null )
				{
					keyList.Add( uiController.GetKey() );
					imageTypeList.Add( uiController.GetImageType() );
				}
			}

			ImageCache.Instance.LoadFromImageCache( page, keyList.ToArray(), imageTypeList.ToArray(), OnAtlasImageCompleted );
		}
		else
		{
			foreach( GameObject obj in container.AlbumObjList )
			{
				CollectionSingleAlbum uiController = obj.GetComponent<CollectionSingleAlbum>();
				if( uiController != null ) uiController.BeginImageDownload();
			}
		}
	}

	private void OnAtlasImageCompleted( int page, Material sharedMat, List<ImageCache.PageAtlasData.IMAGE_INFO_DATA> imageInfoList )
	{
		int index = page-1;

		// Late callbacks for pages that were reset are ignored.
		if( index >= 0 && index < mContainerList.Count )
		{
			foreach( GameObject obj in mContainerList[index].AlbumObjList )
			{
				CollectionSingleAlbum uiController = obj.GetComponent<CollectionSingleAlbum>();
				if( uiController != null ) uiController.SetAtlasMaterial( sharedMat, imageInfoList );
			}
		}
	}

	/// <summary>
	/// Uses the requested page number as the page count, since its container may not exist yet.
	/// </summary>
	private void InitSlideArrow( int page )
	{
		DeActiveSlideArrow();

		if( 0 < mCurrentContainerIndex ) m_SlideArrowLeft.gameObject.active = true;
		if( mCurrentContainerIndex+1 < page ) m_SlideArrowRight.gameObject.active = true;
	}

	private void UpdateSlideArrow()
	{
		DeActiveSlideArrow();

		if( 0 < mCurrentContainerIndex ) m_SlideArrowLeft.gameObject.active = true;
		if( mCurrentContainerIndex+1 < mContainerList.Count ) m_SlideArrowRight.gameObject.active = true;
	}

	private void DeActiveSlideArrow()
	{
		m_SlideArrowLeft.gameObject.active = false;
		m_SlideArrowRight.gameObject.active = false;
	}
}
