/*
 * Runs the music-list screen. Menu and sub-menu picks set mMusicListType and refresh one of two
 * list widgets: m_MusicList when GlobalData.Instance.OptionMusicList is true, otherwise
 * m_MusicList2. Widget callbacks ask this class for pages, album songs or a song selection panel.
 * Each request is served from a cache keyed by key level type, page and list kind, or sent as a
 * C2G packet whose G2C ack fills the cache and the widget. A PrevData stack records the view
 * before an artist or add-to-album drill-down, survives playing through g_SavedMusicListState, and
 * ContentsInit and PostActive restore it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Menu state such as mCurrentMainMenu, mCurrentSubMenu, mMainMenuInstance, mSubMenuInstance, mInit
/// and mIsActive is not declared here, so it comes from MenuContentsBase; the overrides below hook
/// into its activation sequence ContentsInit, PreActive, PostActive and PostDeactive.
/// </summary>
public class MusicListContents : MenuContentsBase
{
	/// <summary>
	/// The browsing mode; RequestMusicListDatabase picks which request packet to send from it,
	/// IsProcessPacket lets an ack through only when it matches, and PrevData stores it so a back
	/// step can return to the previous mode.
	/// </summary>
	public enum LIST_TYPE
	{
		MusicList,
		ArtistAlbumList,
		MyAlbumList,
		Sort,
		Search
	}

	protected readonly int SEARCH_LENGTH = 3;

	/// <summary>
	/// Used instead of m_MusicList whenever OptionMusicList is false; many handlers deactivate
	/// m_MusicList and activate this one before adding rows, so only one of the two is shown at a
	/// time.
	/// </summary>
	public MusicList2 m_MusicList2;

	/// <summary>
	/// Used when OptionMusicList is true, and also for the My Album list and add-to-album state
	/// regardless of the option, since those paths call m_MusicList directly.
	/// </summary>
	public MusicList m_MusicList;
	public MusicSelect m_MusicSelect;
	/// <summary>
	/// Alternative song selection panel; LockEnable swaps it into m_MusicSelectBase in place of
	/// m_MusicSelect.
	/// </summary>
	public MusicSelectLock m_MusicSelectLock;
	/// <summary>
	/// Loaded from the "MusicList/" prefab folder the first time DoMusicDetailInfo runs; a missing
	/// prefab logs an error and leaves m_MusicDetail null.
	/// </summary>
	public string m_MusicDetailPrefabName = string.Empty;
	private MusicDetail m_MusicDetail;
	/// <summary>
	/// Search keyword input; its keyboard callbacks are OnKeyboardShowHandler and
	/// OnKeyboardInputHandler.
	/// </summary>
	public TextFieldControl m_SearchTextField;

	/// <summary>
	/// True while the widget shows the songs of one album instead of paged lists; RequestAlbumList
	/// sets it, while RequestMusicList, FirstRequestMusicList, RequestMusicListDatabase and
	/// OnTitleClick clear it. Back-button state, saved indices and ack routing all branch on it.
	/// </summary>
	private bool m_isAlbumList;

	/// <summary>
	/// The selection panel in use, either m_MusicSelect or m_MusicSelectLock; every panel call goes
	/// through this field, so LockEnable changes the target of all of them.
	/// </summary>
	private MusicSelectBase m_MusicSelectBase;
	/// <summary>
	/// Set by FirstRequestMusicList for Sort mode so the next non-empty sort ack uses the
	/// initial-page overload and then requests the neighbouring pages.
	/// </summary>
	private bool mRequestIsFirst;
	private LIST_TYPE mMusicListType;
	/// <summary>
	/// Tells the shared album-info ack who asked: true when RequestAlbumList sent it (rows go into
	/// the list widget), false when RequestMusicInfo sent it (songs go into the selection panel).
	/// </summary>
	private bool m_bSendAlbumInfo;

	/// <summary>
	/// Main buttons while browsing lists; ActiveMainMenu swaps between this set and the two
	/// song-selected sets below.
	/// </summary>
	private readonly GlobalEnum.MainMenus[] MAIN_MENU_MUSIC_LIST = {	GlobalEnum.MainMenus.MUSICLIST_MusicList,
																		GlobalEnum.MainMenus.MUSICLIST_Sort,
																		GlobalEnum.MainMenus.MUSICLIST_MyAlbum, 
																		GlobalEnum.MainMenus.MUSICLIST_Search
																	};
	private readonly GlobalEnum.MainMenus[] MAIN_MENU_MUSIC_SELECTED = { GlobalEnum.MainMenus.SELECTMUSIC_AddFavorite, GlobalEnum.MainMenus.SELECTMUSIC_DetailInfo };
	private readonly GlobalEnum.MainMenus[] MAIN_MENU_MYALBUM_SELECTED = { GlobalEnum.MainMenus.SELECTMUSIC_DetailInfo, GlobalEnum.MainMenus.SELECTMUSIC_DelFavorite };

	/// <summary>
	/// Sub-menu shown while a song or album is open; OnSubMenuSelected treats these entries
	/// separately, and ContentsInit does not restore them as the current sub menu.
	/// </summary>
	private readonly GlobalEnum.SubMenus[] SUB_MENU_DEFAULT = {	GlobalEnum.SubMenus.KeySelect,
																GlobalEnum.SubMenus.DifficultySelect,
																GlobalEnum.SubMenus.SpeedSelect,
																GlobalEnum.SubMenus.ChipSelect
															  };
							
	private readonly GlobalEnum.SubMenus[] SUB_MENU_MUSIC_LIST= {
																	GlobalEnum.SubMenus.MUSICLIST_All,
																	GlobalEnum.SubMenus.FILTER0,  
																	GlobalEnum.SubMenus.FILTER1, 
																	GlobalEnum.SubMenus.FILTER2
																};

	private readonly GlobalEnum.SubMenus[] SUB_MENU_SORT_LIST = { GlobalEnum.SubMenus.SORT_Difficuty, GlobalEnum.SubMenus.SORT_Title }; 
	private readonly GlobalEnum.SubMenus[] SUB_MENU_MYALBUM_LIST = { GlobalEnum.SubMenus.MYALBUM_List, GlobalEnum.SubMenus.MYALBUM_Edit, GlobalEnum.SubMenus.MYALBUM_Play };
	private readonly GlobalEnum.SubMenus[] SUB_MENU_SEARCH_LIST = { GlobalEnum.SubMenus.SEARCH_Title, GlobalEnum.SubMenus.SEARCH_Artist, GlobalEnum.SubMenus.SEARCH_Album };
	
	/// <summary>
	/// Pages of the basic list; RequestMusicList finds an entry through MusicListData.Compare on
	/// key level type, list type and page. RequestAlbumList and the album-info ack clear it and
	/// store the songs of one album as page 0.
	/// </summary>
	private List<MusicListData> mMusicListBasic = new List<MusicListData>();	
	/// <summary>
	/// Pages of the filtered list, looked up the same way as mMusicListBasic but with
	/// g_eRequestMusiclistFilterType as the list type.
	/// </summary>
	private List<MusicListData> mMusicListFilter = new List<MusicListData>();	
	/// <summary>
	/// Songs per album and key level type; RequestAlbumList, RequestMusicInfo and
	/// OnPurchaseEnableHandler search it, and the album-info ack appends to it.
	/// </summary>
	private List<MusicInfoData> mMusicInfoCached = new List<MusicInfoData>();	
	/// <summary>
	/// Song lists per My Album and key level type, searched by RequestMyAlbumMusicInfo; removing
	/// the current song's entry removes the cached list for that album, so the next lookup goes to
	/// the server.
	/// </summary>
	private List<MusicDetailInfoData> mMusicDetailInfoData = new List<MusicDetailInfoData>();		
	/// <summary>
	/// Pages of albums per artist, matched on artist index and page only, since AlbumByArtisData
	/// stores no key level type.
	/// </summary>
	private List<AlbumByArtisData> mAlbumByArtisPagenation = new List<AlbumByArtisData>();
	/// <summary>
	/// Sort pages matched on key level type, sort kind, page and direction, so flipping the
	/// direction with a second press of the same sort button looks for different entries.
	/// </summary>
	private List<MusicListSortData> mMusicListSortPagenation = new List<MusicListSortData>();

	/// <summary>
	/// Initial letter sent with the first ascending sort request; a descending first request sends
	/// 'Z' instead. Within this class it is only ever set back to 'A' in PostDeactive.
	/// </summary>
	private char mSortInitialChar = 'A';

	private string mSearchText = string.Empty;
	
	/// <summary>
	/// Gate for RequestMusicListDatabase. Menu selection, sub-menu selection and ContentsInit open
	/// it. The My Album request closes it, and so do empty filter, bought, hidden or artist pages
	/// and PostDeactive, which stops further server requests until a menu is picked again.
	/// </summary>
	private bool mRequestEnable = true;

	/// <summary>
	/// Artist of the song open when the artist button was pressed; RequestMusicListDatabase only
	/// sends an artist request while it is above 0, and it survives playing through
	/// g_SavedMusicListState.
	/// </summary>
	private int mSelectedArtistIndex;
	/// <summary>
	/// Container index of the list to return to, used as the scroll target when refreshing or
	/// reactivating the widget.
	/// </summary>
	private int mSavedMusicListIndex;

	/// <summary>
	/// Top entry popped from the restored stack in ContentsInit; CheckActiveContents and PostActive
	/// read it to reopen the earlier view, and PostActive sets it back to null.
	/// </summary>
	private PrevData mBeginData;

	/// <summary>
	/// Back history for the artist and add-favorite drill-downs; each select pushes one PrevData
	/// and each deselect pops one. OnMusicPlayHandler hands the stack to g_SavedMusicListState, and
	/// ContentsInit takes it back.
	/// </summary>
	private Stack<PrevData> mPrevMusicStack = new Stack<PrevData>();

	/// <summary>
	/// One cached page of a basic or filtered list. The key level type is read from GlobalData when
	/// the object is built, so an ack is filed under the key level current when it arrives.
	/// </summary>
	public class MusicListData
	{
		public byte mKeyLevelType;
		public byte mListType;
		public int mPage = 1;
		public List<_GetMusicInfo> mList = new List<_GetMusicInfo>();

		public MusicListData(byte listType, int page, List<_GetMusicInfo> list)
		{
			mListType = listType;
			mPage = page;
			mList = list;

			mKeyLevelType = GlobalData.Instance.GetKeyLevelType();
		}

		/// <summary>
		/// A cache hit needs all three keys to match; for example, a page 2 entry built under key
		/// level 1 does not match a lookup for page 2 under key level 2, so that lookup falls
		/// through to a server request.
		/// </summary>
		public bool Compare(byte _byKeyLevelType, byte _byListType, int _nPage)
		{
			if(mKeyLevelType == _byKeyLevelType && mListType == _byListType && mPage == _nPage)
			{
				return true;
			}

			return false;
		}
	}

	/// <summary>
	/// One cached page of a sorted list; mIsDESC stores the direction the page was requested in,
	/// and RequestMusicList compares it with the negation of GetSortIsASC.
	/// </summary>
	public class MusicListSortData
	{
		public byte mKeyLevelType;
		public SORT_MUSIC_LIST_TYPE mSortListType;
		public bool mIsDESC;
		public int mPage = 1;
		public List<_GetMusicInfo> mList = new List<_GetMusicInfo>();

		public MusicListSortData(SORT_MUSIC_LIST_TYPE listType, bool isDESC, int page, List<_GetMusicInfo> list)
		{
			mSortListType = listType;
			mPage = page;
			mIsDESC = isDESC;
			mList = list;

			mKeyLevelType = GlobalData.Instance.GetKeyLevelType();
		}
	}

	/// <summary>
	/// One page of albums for an artist; with no key level type, a page is reused after the key
	/// level changes.
	/// </summary>
	public class AlbumByArtisData
	{
		public int mArtistIndex;
		public int mPage = 1;
		public List<_GetMusicInfo> mList = new List<_GetMusicInfo>();

		public AlbumByArtisData(int artistIndex, int page, List<_GetMusicInfo> list)
		{
			mArtistIndex = artistIndex;
			mPage = page;
			mList = list;
		}
	}

	/// <summary>
	/// Album header plus song lists keyed by key level type, so one album can hold a different list
	/// for each key level.
	/// </summary>
	public class MyAlbumData
	{
		public int mMyalbumIndex;
		public string mTitle;
		public int mMusicCount;
		public byte mKeylevelType;

		public Dictionary<byte, List<_GetMusicInfobyAlbumIDX>> mDic = new Dictionary<byte, List<_GetMusicInfobyAlbumIDX>>();

		public MyAlbumData(int albumindex, string title, int music_count)
		{
			mMyalbumIndex = albumindex;
			mTitle = title;
			mMusicCount = music_count;
		}

		/// <summary>
		/// Stores the list under the key level type current at call time, replacing an earlier list
		/// for that key.
		/// </summary>
		public void SetList(List<_GetMusicInfobyAlbumIDX> list)
		{
			byte keyleveltype = GlobalData.Instance.GetKeyLevelType();
			if(mDic.ContainsKey(keyleveltype))
			{
				mDic[keyleveltype] = list;
			}
			else
			{
				mDic.Add(keyleveltype, list);
			}
		}

		/// <summary>
		/// Returns null when nothing has been stored for that key level type, so callers must check
		/// before use.
		/// </summary>
		public List<_GetMusicInfobyAlbumIDX> GetList(byte keyleveltype)
		{
			if(mDic.ContainsKey(keyleveltype))
			{
				return mDic[keyleveltype];
			}

			return null;
		}
	}

	/// <summary>
	/// Songs of one album as returned by the album-info ack, stamped with the key level type
	/// current when the ack arrived.
	/// </summary>
	public class MusicInfoData
	{
		public int mAlbumIndex;
		public byte mKeyLevelType;
		public List<_GetMusicInfobyAlbumIDX> mList = new List<_GetMusicInfobyAlbumIDX>();

		public MusicInfoData(int albumIndex, List<_GetMusicInfobyAlbumIDX> list)
		{
			mAlbumIndex = albumIndex;
			mList = list;

			mKeyLevelType = GlobalData.Instance.GetKeyLevelType();
		}
	}

	/// <summary>
	/// Songs of one My Album, stamped with the current key level type; RequestMyAlbumMusicInfo
	/// reuses it only while GlobalData.Instance.bAddMyAlbum is false.
	/// </summary>
	public class MusicDetailInfoData
	{
		public int mMyAlbumIndex;
		public byte mKeyLevelType;
		public List<_GetMusicInfobyMyAlbumIDX> mDetailList = new List<_GetMusicInfobyMyAlbumIDX>();

		public MusicDetailInfoData(int albumIndex, List<_GetMusicInfobyMyAlbumIDX> list)
		{
			mDetailList = list;
			mMyAlbumIndex = albumIndex;
			
			mKeyLevelType = GlobalData.Instance.GetKeyLevelType();
		}
	}

	/// <summary>
	/// Snapshot taken before leaving a view: the list mode, the selection panel's saved state and
	/// the container index to scroll back to. The artist and add-favorite deselect branches consume
	/// it, and so does PostActive after play.
	/// </summary>
	public class PrevData
	{
		public LIST_TYPE mListType;
		public MusicSelectBase.SavedData mMusicSelectData;
		public int mSavedMusicListIndex;
	}

	/// <summary>
	/// Registers one handler per ack type while the content is enabled; DoOnDisable removes the
	/// same method groups, so the two lists must be kept in step when adding a packet.
	/// </summary>
	protected override void DoOnEnable()
	{
        NetworkHandler.Instance.Add_G2C_Handler<G2C_RequestMusicListAck>(OnG2C_RequestMusicListAck);
		NetworkHandler.Instance.Add_G2C_Handler<G2C_RequestMusicListFilterAck>(OnG2C_RequestMusicListFilterAck);
		NetworkHandler.Instance.Add_G2C_Handler<G2C_RequestBoughtMusicListAck>(OnG2C_RequestBoughtMusicListAck);
		NetworkHandler.Instance.Add_G2C_Handler<G2C_RequestHiddenMusicListAck>(OnG2C_RequestHiddenMusicListAck);
        NetworkHandler.Instance.Add_G2C_Handler<G2C_RequestMusicInfoListbyAlbumIDXAck>(OnG2C_RequestMusicInfoListbyAlbumIDXAck);
		NetworkHandler.Instance.Add_G2C_Handler<G2C_RequestAlbumListbyArtistnameIDXAck>(OnG2C_RequestAlbumListbyArtistnameIDXAck);
        NetworkHandler.Instance.Add_G2C_Handler<G2C_RequestMyAlbumListAck>(OnG2C_RequestMyAlbumListAck);
        NetworkHandler.Instance.Add_G2C_Handler<G2C_RequestMyAlbumMusicListAck>(OnG2C_RequestMyAlbumMusicListAck);
        NetworkHandler.Instance.Add_G2C_Handler<G2C_RequestMusicListbySortAck>(OnG2C_RequestMusicListbySortAck);
		NetworkHandler.Instance.Add_G2C_Handler<G2C_RequestMusicListbyKeywordAck>(OnG2C_RequestMusicListbyKeywordAck);
		NetworkHandler.Instance.Add_G2C_Handler<G2C_SetMyAlbumMusicListAck>(OnG2C_SetMyAlbumMusicListAck);
    }
	
	protected override void DoOnDisable()
	{
        NetworkHandler.Instance.Remove_G2C_Handler<G2C_RequestMusicListAck>(OnG2C_RequestMusicListAck);
		NetworkHandler.Instance.Remove_G2C_Handler<G2C_RequestMusicListFilterAck>(OnG2C_RequestMusicListFilterAck);
		NetworkHandler.Instance.Remove_G2C_Handler<G2C_RequestBoughtMusicListAck>(OnG2C_RequestBoughtMusicListAck);
		NetworkHandler.Instance.Remove_G2C_Handler<G2C_RequestHiddenMusicListAck>(OnG2C_RequestHiddenMusicListAck);
        NetworkHandler.Instance.Remove_G2C_Handler<G2C_RequestMusicInfoListbyAlbumIDXAck>(OnG2C_RequestMusicInfoListbyAlbumIDXAck);
		NetworkHandler.Instance.Remove_G2C_Handler<G2C_RequestAlbumListbyArtistnameIDXAck>(OnG2C_RequestAlbumListbyArtistnameIDXAck);
        NetworkHandler.Instance.Remove_G2C_Handler<G2C_RequestMyAlbumListAck>(OnG2C_RequestMyAlbumListAck);
        NetworkHandler.Instance.Remove_G2C_Handler<G2C_RequestMyAlbumMusicListAck>(OnG2C_RequestMyAlbumMusicListAck);
        NetworkHandler.Instance.Remove_G2C_Handler<G2C_RequestMusicListbySortAck>(OnG2C_RequestMusicListbySortAck);
		NetworkHandler.Instance.Remove_G2C_Handler<G2C_RequestMusicListbyKeywordAck>(OnG2C_RequestMusicListbyKeywordAck);
		NetworkHandler.Instance.Remove_G2C_Handler<G2C_SetMyAlbumMusicListAck>(OnG2C_SetMyAlbumMusicListAck);
    }

	
	/// <summary>
	/// Runs once thanks to the mInit guard. Both list widgets get the same request and selection
	/// callbacks; the last argument to m_MusicList.Initialize is the current OptionMusicList value.
	/// </summary>
	protected override void Initialize()
	{
		if(mInit == true)
		{
			return;
		}

		m_isAlbumList = false;

		if(GlobalData.Instance.OptionMusicList)
		{
			m_MusicList.Initialize(
				FirstRequestMusicList,
				RequestMusicList,
				OnAlbumSelected,
				RequestAlbumList,
				OnTitleClick,
				true);
		}
		else
		{
			m_MusicList.Initialize(
				FirstRequestMusicList,
				RequestMusicList,
				OnAlbumSelected,
				RequestAlbumList,
				OnTitleClick,
				false);
		}

		m_MusicList2.Initialize(
			FirstRequestMusicList,
			RequestMusicList,
			OnAlbumSelected,
			RequestAlbumList,
			OnTitleClick);

		// Only falls back to m_MusicSelect when nothing is set yet, so a LockEnable(true) made
		// earlier keeps the lock panel.
		if(m_MusicSelectBase == null)
		{
			m_MusicSelectBase = m_MusicSelect;
		}

		m_MusicSelectBase.Initialize();

		// The panel keeps a back reference to this class; LockEnable sets it again after swapping
		// panels.
		m_MusicSelectBase.mContents = this;

		base.Initialize();
	}

	/// <summary>
	/// Runs as main-menu animations end; only the finished activation matters. If the content is
	/// not yet active, it defers to CheckActiveContents, which waits until both menus are done;
	/// otherwise it reselects the button that matches the current mode.
	/// </summary>
	public override void OnMainMenuActivation(bool bActive, bool isFinish)
	{
		base.OnMainMenuActivation(bActive, isFinish);
		Debug.Log("** OnMainMenuActivation - Active : " + bActive + " - IsFinish : " + isFinish);
		if(bActive == true && isFinish == true)
		{
			if(mIsActive == false)
			{
				CheckActiveContents();
				return;
			}


			if(m_MusicSelectBase.IsOpen() == true)
			{
				m_MusicSelectBase.OnMainMenuActivation();
				Debug.Log("MusicSelectt Activation");
			}

			if(mCurrentMainMenu == GlobalEnum.MainMenus.MUSICLIST_MusicList)
			{
				if(mCurrentMainMenu == GlobalEnum.MainMenus.MUSICLIST_MusicList)
				{
					mMainMenuInstance.SelectMainMenuButton(true, GlobalEnum.MainMenus.MUSICLIST_MusicList);
				}
				Debug.Log("MusicList Button Activation");
			}

			if(mMusicListType == LIST_TYPE.MyAlbumList)
			{
				mMainMenuInstance.SelectMainMenuButton(true, GlobalEnum.MainMenus.MUSICLIST_MyAlbum);
				Debug.Log("MyAlbum Button Activation");
			}

			if(mMusicListType == LIST_TYPE.Sort)
			{
				mMainMenuInstance.SelectMainMenuButton(true, GlobalEnum.MainMenus.MUSICLIST_Sort);
				Debug.Log("Sort Button Activation");
			}

			if(mMusicListType == LIST_TYPE.Search)
			{
				mMainMenuInstance.SelectMainMenuButton(true, GlobalEnum.MainMenus.MUSICLIST_Search);
				Debug.Log("Search Button Activation");
			}
		}
	}

	/// <summary>
	/// Same pattern for the sub menu. It reselects the current sub button for the list, My Album,
	/// sort and search views, and then stores mCurrentSubMenu in GlobalData so ContentsInit can
	/// restore it later.
	/// </summary>
	public override void OnSubMenuActivation(bool bActive, bool isFinish)
	{
		base.OnSubMenuActivation(bActive, isFinish);
		if(bActive == true && isFinish == true)
		{
			if(mIsActive == false)
			{
				CheckActiveContents();
				return;
			}

			 
			if( mCurrentMainMenu == GlobalEnum.MainMenus.MUSICLIST_MusicList && mMainMenuSelected == true)
			{
				mSubMenuInstance.SelectSubMenuButton(true, mCurrentSubMenu);
			}

			if(m_MusicSelectBase.IsOpen() == true)
			{
				m_MusicSelectBase.OnSubMenuActivation();
			}

			if(mCurrentMainMenu == GlobalEnum.MainMenus.MUSICLIST_MyAlbum && mMainMenuSelected == true)
			{
				mSubMenuInstance.SelectSubMenuButton(true, mCurrentSubMenu);
			}

			if(mMusicListType == LIST_TYPE.Sort)
			{				
				mSubMenuInstance.SelectSubMenuButton(true, mCurrentSubMenu);
			}

			if(mCurrentMainMenu == GlobalEnum.MainMenus.MUSICLIST_Search)
			{
				mSubMenuInstance.SelectSubMenuButton(true, mCurrentSubMenu);
			}
			GlobalData.Instance.MenuSubSelected = mCurrentSubMenu;
		}
	}

	/// <summary>
	/// Main-menu dispatcher: select is true when a button is turned on and false when it is turned
	/// off, which includes back navigation. Each case updates mMusicListType, the sub-menu set and
	/// the list widget; the navigator title is updated at the end.
	/// </summary>
	public override void OnMainMenuSelected(GlobalEnum.MainMenus selectedMenu, bool select)
	{
		base.OnMainMenuSelected(selectedMenu, select);
		mRequestEnable = true;

		// Back button state depends on the button and its new state, so it is set before the case
		// logic changes mCurrentMainMenu.
		CheckBackButtonState(selectedMenu, select);
		GlobalData.Instance.g_PrevMenuIsMyAlbum = false;

        // Hides any open search keyboard so it does not stay over the new view.
        PBN_KeyboardHelper.Instance.Close();

		// Remembered globally so ContentsInit can rebuild the same menu when the screen is entered
		// again.
		GlobalData.Instance.MenuMainSelected = mCurrentMainMenu;
		switch(selectedMenu)
		{
			// Entering or leaving the main list resets the filter and the request kind to the
			// basic ALL list, so the cache lookup in RequestMusicList uses the basic keys.
			case GlobalEnum.MainMenus.MUSICLIST_MusicList:
				{
                    GlobalData.Instance.RefreshFilter();

					GlobalData.Instance.g_eRequestMusiclistType = GlobalEnum.REQUEST_MUSICLIST_TYPE.BASIC;
					GlobalData.Instance.g_eRequestMusiclistBasicType = MUSIC_LIST_TYPE.ALL;
					if(select == true)
					{
						mSavedMusicListIndex = 0;
						mCurrentSubMenu = GlobalEnum.SubMenus.MUSICLIST_All;
						mSubMenuInstance.ActiveSubMenu(this, SUB_MENU_MUSIC_LIST);

						// Coming back from an album's song view inside the list mode: drop the
						// album view and scroll to the top, since mSavedMusicListIndex was just
						// set to 0.
						if(mMusicListType == LIST_TYPE.MusicList && m_isAlbumList == true)
						{
							m_isAlbumList = false;
							if(GlobalData.Instance.OptionMusicList)
							{
								m_MusicList.Refresh(mSavedMusicListIndex);
							}
							else
							{
								m_MusicList2.Refresh(mSavedMusicListIndex);
							}
						}
						else if(mMusicListType != LIST_TYPE.MusicList)
						{
                            // Leaving My Album while it shows albums uses m_MusicList whatever the
                            // option, matching the widget the My Album list was drawn in by
                            // OnG2C_RequestMyAlbumListAck.
                            if (mMusicListType == LIST_TYPE.MyAlbumList && m_isAlbumList == false)
                            {
                                mMusicListType = LIST_TYPE.MusicList;

                                m_MusicList.Refresh(mSavedMusicListIndex);
                            }
                            else
                            {
                                mMusicListType = LIST_TYPE.MusicList;
                                if (GlobalData.Instance.OptionMusicList)
                                {
                                    m_MusicList.Refresh(mSavedMusicListIndex);
                                }
                                else
                                {
                                    m_MusicList2.Refresh(mSavedMusicListIndex);
                                }
                            }
						}
						mSubMenuInstance.ActiveSubMenu(this, SUB_MENU_MUSIC_LIST);		
					}
					else
					{
						mCurrentSubMenu = GlobalEnum.SubMenus.MUSICLIST_All;
						mMusicListType = LIST_TYPE.MusicList;
						mSubMenuInstance.ActiveSubMenu(this, SUB_MENU_DEFAULT);		
						if(GlobalData.Instance.OptionMusicList)
						{
							m_MusicList.Refresh(mSavedMusicListIndex);
						}
						else
						{
							m_MusicList2.Refresh(mSavedMusicListIndex);
						}
					}
				}
				break;
			// Sort resets the saved song selection and starts on the difficulty sort;
			// GetSortListType and GetSortIsASC read mCurrentSubMenu when the widget asks for
			// pages.
			case GlobalEnum.MainMenus.MUSICLIST_Sort:
				{
					if(select == true)
					{
						GlobalData.Instance.g_SavedMusicListState.mSelectMusicIndex = 0;
						if(mMusicListType == LIST_TYPE.MusicList)
						{
							if(GlobalData.Instance.OptionMusicList)
							{
								mSavedMusicListIndex = 0;
							}
							else
							{
								mSavedMusicListIndex = 0;
							}
						}

						mCurrentSubMenu = GlobalEnum.SubMenus.SORT_Difficuty;
						mSubMenuInstance.ActiveSubMenu(this, SUB_MENU_SORT_LIST);		

						// Leaving the My Album view refreshes m_MusicList, which holds that view,
						// before switching to sort pages.
						if(mMusicListType == LIST_TYPE.MyAlbumList && m_isAlbumList == false)
						{
							mMusicListType = LIST_TYPE.Sort;
							m_MusicList.Refresh(mSavedMusicListIndex);
						}
						else
						{
							mMusicListType = LIST_TYPE.Sort;
							if(GlobalData.Instance.OptionMusicList)
							{
								m_MusicList.Refresh(m_MusicSelectBase.IsOpen());
							}
							else
							{
								m_MusicList2.Refresh();
							}

						}
					}
					else
					{
						GlobalData.Instance.g_eRequestMusiclistType = GlobalEnum.REQUEST_MUSICLIST_TYPE.BASIC;
						GlobalData.Instance.g_eRequestMusiclistBasicType = MUSIC_LIST_TYPE.ALL;
						mMusicListType = LIST_TYPE.MusicList;
						mSubMenuInstance.ActiveSubMenu(this, SUB_MENU_DEFAULT);		
						if(GlobalData.Instance.OptionMusicList)
						{
							m_MusicList.Refresh(mSavedMusicListIndex);
						}
						else
						{
							m_MusicList2.Refresh(mSavedMusicListIndex);
						}
					}
				}
				break;
			// My Album resets the saved song selection and marks g_PrevMenuIsMyAlbum. Refresh is
			// told whether the panel is open so the widget can account for it.
			case GlobalEnum.MainMenus.MUSICLIST_MyAlbum:
				{
					GlobalData.Instance.g_SavedMusicListState.mSelectMusicIndex = 0;
					if(select == true)
					{						
						GlobalData.Instance.g_PrevMenuIsMyAlbum = true;
						if(mMusicListType == LIST_TYPE.MusicList)
						{
							if(GlobalData.Instance.OptionMusicList)
							{
								mSavedMusicListIndex = 0;
							}
							else
							{
								mSavedMusicListIndex = 0;
							}
						}

						mCurrentSubMenu = GlobalEnum.SubMenus.MYALBUM_List;
						mSubMenuInstance.ActiveSubMenu(this, SUB_MENU_MYALBUM_LIST);
						if(mMusicListType == LIST_TYPE.MyAlbumList && m_isAlbumList == false)
						{
							mMusicListType = LIST_TYPE.MyAlbumList;
							m_MusicList.Refresh(m_MusicSelectBase.IsOpen());
						}
						else
						{
							mMusicListType = LIST_TYPE.MyAlbumList;
							if(GlobalData.Instance.OptionMusicList)
							{
								m_MusicList.Refresh(m_MusicSelectBase.IsOpen());
							}
							else
							{
								m_MusicList2.Refresh();
							}
						}				
					}
					else
					{

						GlobalData.Instance.g_eRequestMusiclistType = GlobalEnum.REQUEST_MUSICLIST_TYPE.BASIC;
						GlobalData.Instance.g_eRequestMusiclistBasicType = MUSIC_LIST_TYPE.ALL;
						// Deselect goes back to the basic list under the default sub menu; the
						// refresh target depends on whether My Album was showing albums or songs.
						mSubMenuInstance.ActiveSubMenu(this, SUB_MENU_DEFAULT);	

						Debug.Log(" ($!@($*!(@*$!(@*$)!(@*$)(!@*$)(!@*$)(*!@$)( ");
						if(mMusicListType == LIST_TYPE.MyAlbumList && m_isAlbumList == false)
						{
							Debug.Log(" ($!@($*!(@*$!(@*$)!(@*$)(!@*$)(!@*$)(*!@$)( AAA");
							m_MusicList.Refresh(m_MusicSelectBase.IsOpen());
						}
						else
						{
							Debug.Log(" ($!@($*!(@*$!(@*$)!(@*$)(!@*$)(!@*$)(*!@$)( BBB");
							if(GlobalData.Instance.OptionMusicList)
							{
								m_MusicList.Refresh(m_MusicSelectBase.IsOpen());
							}
							else
							{
								m_MusicList2.Refresh();
							}
						}
	
						// Set after the refresh call, so code run inside that call still reads
						// MyAlbumList as the mode.
						mMusicListType = LIST_TYPE.MusicList;
					}
				}
				break;
			// Search keeps the keyword and sub menu only when returning from an album opened from
			// the search results (SEARCH_Album); otherwise both are cleared so the user must pick
			// a search type again.
			case GlobalEnum.MainMenus.MUSICLIST_Search:
				{
					GlobalData.Instance.g_SavedMusicListState.mSelectMusicIndex = 0;

					if(select == true)
					{
						Debug.Log(" !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! case GlobalEnum.MainMenus.MUSICLIST_Search:");
						if(mCurrentSubMenu != GlobalEnum.SubMenus.SEARCH_Album)
						{
							mSearchText = string.Empty;
							mCurrentSubMenu = GlobalEnum.SubMenus.None;
						}
						mSubMenuInstance.ActiveSubMenu(this, SUB_MENU_SEARCH_LIST);
						
						// The My Album widget's slide list is reset before it shows search
						// results.
						if(mMusicListType == LIST_TYPE.MyAlbumList)
						{
							m_MusicList.ResetSlideList();
						}

						// RefreshForSearch(true) reruns the kept search; with false the widget
						// shows an empty search view until a keyword is entered.
						if(mCurrentSubMenu == GlobalEnum.SubMenus.SEARCH_Album)
						{
							mMusicListType = LIST_TYPE.Search;
							if(GlobalData.Instance.OptionMusicList)
							{
								m_MusicList.RefreshForSearch(true);
							}
							else
							{
								m_MusicList2.RefreshForSearch(true);
							}
						}
						else
						{
							if(mMusicListType == LIST_TYPE.MusicList)
							{
								mSavedMusicListIndex = 0;
							}
							
							mMusicListType = LIST_TYPE.Search;
							if(GlobalData.Instance.OptionMusicList)
							{
								m_MusicList.RefreshForSearch(false);
							}
							else
							{
								m_MusicList2.RefreshForSearch(false);
							}
						}
					}
					else
					{
						// Leaving search returns to the top of the basic ALL list.
						GlobalData.Instance.g_eRequestMusiclistType = GlobalEnum.REQUEST_MUSICLIST_TYPE.BASIC;
						GlobalData.Instance.g_eRequestMusiclistBasicType = MUSIC_LIST_TYPE.ALL;
						mSavedMusicListIndex = 0;
						mMusicListType = LIST_TYPE.MusicList;
						mSubMenuInstance.ActiveSubMenu(this, SUB_MENU_DEFAULT);

						if(GlobalData.Instance.OptionMusicList)
						{
							m_MusicList.Refresh();
						}
						else
						{
							m_MusicList2.Refresh();
						}
					}
				}
				break;
			// Opening an artist's albums pushes a PrevData holding the earlier mode, the panel
			// state and the container index, then switches to ArtistAlbumList. Song-specific
			// buttons are blocked because no song is open in this view.
			case GlobalEnum.MainMenus.SELECTMUSIC_Artist:
				{
					GlobalData.Instance.g_SavedMusicListState.mSelectMusicIndex = 0;
					if(select == true)
					{
						if(mPrevMainMenu == GlobalEnum.MainMenus.SELECTMUSIC_DetailInfo)
						{
							DoMusicDetailInfo(false);
						}

						PrevData prevdata = new PrevData();
						prevdata.mListType = mMusicListType;

						mMusicListType = LIST_TYPE.ArtistAlbumList;

						int music_info = 0;
						_GetMusicInfobyAlbumIDX musicinfo = m_MusicSelectBase.GetMusicInfo(ref music_info);
						// A null info or a zero index from GetMusicInfo keeps the previous
						// mSelectedArtistIndex; if that is still 0, RequestMusicListDatabase
						// refuses to send the artist request.
						if(musicinfo == null || music_info == 0)
						{
							Debug.LogWarning("ARTIST : invalid music info");
						}
						else
						{
							mSelectedArtistIndex = musicinfo.music_artist_name_idx;
						}

						// Closes the panel but returns its state, so the deselect branch can
						// reopen the same song with RefreshSavedData or ActiveSavedData.
						prevdata.mMusicSelectData = m_MusicSelectBase.CloseWithSavedPrevData();
						prevdata.mSavedMusicListIndex = GlobalData.Instance.CurrentContainerIndex;
						
						mPrevMusicStack.Push(prevdata);

						mMainMenuInstance.BlockButton(true, GlobalEnum.MainMenus.SELECTMUSIC_AddFavorite);	
						mMainMenuInstance.BlockButton(true, GlobalEnum.MainMenus.SELECTMUSIC_DetailInfo);	
						mMainMenuInstance.BlockButton(true, GlobalEnum.MainMenus.SELECTMUSIC_Purchase);
						mMainMenuInstance.BlockButton(true, GlobalEnum.MainMenus.SELECTMUSIC_DelFavorite);	

						if(GlobalData.Instance.OptionMusicList)
						{
							m_MusicList.Refresh(m_MusicSelectBase.IsOpen());
						}
						else
						{
							m_MusicList2.Refresh();
						}
					}
					else
					{
						// Needs a matching push from the select branch above; Stack.Pop throws on
						// an empty stack, and this branch has no Count check, unlike the
						// add-favorite branch.
						PrevData prevdata = mPrevMusicStack.Pop();
						mMusicListType = prevdata.mListType;
						if(m_MusicSelectBase.IsOpen() == true)
						{
							// If the open panel cannot take the saved state, it is closed instead
							// of showing stale data.
							if(m_MusicSelectBase.RefreshSavedData(prevdata.mMusicSelectData) == false)
							{
								m_MusicSelectBase.Close();
							}
						}
						else
						{
							// With the panel closed, it is reopened from the saved state and wired
							// to this class's request, close, play and purchase handlers.
							m_MusicSelectBase.ActiveSavedData(
							RequestMusicInfo,
							OnMusicSelectCloseHandler,
							OnMusicPlayHandler,
							OnPurchaseEnableHandler,
							prevdata.mMusicSelectData);
						}
						

						// The artist view is left, so the song buttons blocked on entry are
						// released again.
						mMainMenuInstance.BlockButton(false, GlobalEnum.MainMenus.SELECTMUSIC_AddFavorite);	
						mMainMenuInstance.BlockButton(false, GlobalEnum.MainMenus.SELECTMUSIC_DetailInfo);					
						mMainMenuInstance.BlockButton(false, GlobalEnum.MainMenus.SELECTMUSIC_Purchase);					
						mMainMenuInstance.BlockButton(false, GlobalEnum.MainMenus.SELECTMUSIC_DelFavorite);					

						if(GlobalData.Instance.OptionMusicList)
						{
							m_MusicList.Refresh(prevdata.mSavedMusicListIndex);
						}
						else
						{
							m_MusicList2.Refresh(prevdata.mSavedMusicListIndex);
						}
					}
				}				
				break;
			// Add-to-favorite switches to the My Album list so the user can pick a target album,
			// keeping the current song's info for m_MusicList.SetAddMyalbumState; the other song
			// buttons are blocked while choosing.
			case GlobalEnum.MainMenus.SELECTMUSIC_AddFavorite:
				{
					if(select == true)
					{
						if(mPrevMainMenu == GlobalEnum.MainMenus.SELECTMUSIC_DetailInfo)
						{
							Debug.Log("----------- if (mPrevMainMenu == GlobalEnum.MainMenus.SELECTMUSIC_DetailInfo) ");
							DoMusicDetailInfo(false);
						}

						PrevData prevdata = new PrevData();
						prevdata.mListType = mMusicListType;

						mMusicListType = LIST_TYPE.MyAlbumList;

						int music_info = 0;
						_GetMusicInfobyAlbumIDX musicinfo = m_MusicSelectBase.GetMusicInfo(ref music_info);

						

						prevdata.mMusicSelectData = m_MusicSelectBase.CloseWithSavedPrevData();
						// Inside an album's song view, the saved container is the album list's,
						// not the widget's current container.
						if(m_isAlbumList == true)
						{
							prevdata.mSavedMusicListIndex = mSavedMusicListIndex;
						}
						else
						{
							prevdata.mSavedMusicListIndex = GlobalData.Instance.CurrentContainerIndex;
						}

						Debug.Log("AAAAAAAAAAAAAAAAAAAAAA prevdata.mSavedMusicListIndex - " + prevdata.mSavedMusicListIndex);

						mPrevMusicStack.Push(prevdata);
						
						mMainMenuInstance.BlockButton(true, GlobalEnum.MainMenus.SELECTMUSIC_Artist);
						mMainMenuInstance.BlockButton(true, GlobalEnum.MainMenus.SELECTMUSIC_DetailInfo);
						mMainMenuInstance.BlockButton(true, GlobalEnum.MainMenus.SELECTMUSIC_Purchase);				
						mMainMenuInstance.BlockButton(true, GlobalEnum.MainMenus.SELECTMUSIC_DelFavorite);

						m_MusicList.SetAddMyalbumState(musicinfo);
						if(GlobalData.Instance.OptionMusicList)
						{
							m_MusicList.Refresh(m_MusicSelectBase.IsOpen());
						}
						else
						{
							m_MusicList2.Refresh();
						}
					}
					else
					{
						// Nothing was pushed for this view, so there is nothing to restore.
						if(mPrevMusicStack.Count == 0)
						{
							break;
						}

						// Leaves add-to-album state before the list is rebuilt.
						m_MusicList.IsMyalbumAddState = false;

						PrevData prevdata = mPrevMusicStack.Pop();
						mMusicListType = prevdata.mListType;
						if(m_MusicSelectBase.IsOpen() == true)
						{
							if(m_MusicSelectBase.RefreshSavedData(prevdata.mMusicSelectData) == false)
							{
								m_MusicSelectBase.Close();
							}
						}
						else
						{
							m_MusicSelectBase.ActiveSavedData(
								RequestMusicInfo,
								OnMusicSelectCloseHandler,
								OnMusicPlayHandler,
								OnPurchaseEnableHandler,
								prevdata.mMusicSelectData);
						}
						

						// If the drill-down started from an artist's album list, the artist button
						// stays selected and blocked, since the user is back in that view.
						if(mMusicListType == LIST_TYPE.ArtistAlbumList)
						{
							mCurrentMainMenu = GlobalEnum.MainMenus.SELECTMUSIC_Artist;
							mMainMenuSelected = true;
							mMainMenuInstance.BlockButton(true, GlobalEnum.MainMenus.SELECTMUSIC_Artist);	
						}
						else
						{
							mMainMenuInstance.BlockButton(false, GlobalEnum.MainMenus.SELECTMUSIC_Artist);
						}

						mMainMenuInstance.BlockButton(false, GlobalEnum.MainMenus.SELECTMUSIC_DetailInfo);	
						mMainMenuInstance.BlockButton(false, GlobalEnum.MainMenus.SELECTMUSIC_Purchase);	
						
						mMainMenuInstance.BlockButton(false, GlobalEnum.MainMenus.SELECTMUSIC_DelFavorite);	


						// When back on the plain main list and the saved panel state held more
						// than one song, the album view is reopened. For example, 3 saved songs on
						// the ALL sub menu call RequestAlbumList with the saved album index, while
						// 1 saved song takes the final branch and just refreshes at the saved
						// container.
						if(((mCurrentMainMenu == GlobalEnum.MainMenus.None || mCurrentMainMenu == GlobalEnum.MainMenus.MUSICLIST_MusicList) &&
					   		(mCurrentSubMenu == GlobalEnum.SubMenus.None || mCurrentSubMenu == GlobalEnum.SubMenus.MUSICLIST_All)) &&
						 	prevdata.mMusicSelectData.mSavedMusicList.Count > 1)
						{	
							Debug.Log("AAAAAAAAAAAAAAAAAAAAA");
							m_isAlbumList = true;

							Debug.Log("prevdata.mMusicSelectData.mSavedAlbumIndex - " + prevdata.mMusicSelectData.mSavedAlbumIndex);
							Debug.Log("prevdata.mSavedMusicListIndex - " + prevdata.mSavedMusicListIndex);

							m_MusicList2.SelectAlbumIndex= prevdata.mMusicSelectData.mSavedAlbumIndex;

							m_MusicList.RequestAlbumList(prevdata.mMusicSelectData.mSavedAlbumIndex);		
							GlobalData.Instance.CurrentContainerIndex = prevdata.mSavedMusicListIndex;
							mSavedMusicListIndex = prevdata.mSavedMusicListIndex;
							
						}
						else if(mCurrentSubMenu == GlobalEnum.SubMenus.SEARCH_Album)
						{
							Debug.Log("BBBBBBBBBBBBBBBBBBBBB");
							m_isAlbumList = true;
							m_MusicList2.SelectAlbumIndex= prevdata.mMusicSelectData.mSavedAlbumIndex;
							m_MusicList.RequestAlbumList(prevdata.mMusicSelectData.mSavedAlbumIndex);

							GlobalData.Instance.CurrentContainerIndex = prevdata.mSavedMusicListIndex;
							mSavedMusicListIndex = prevdata.mSavedMusicListIndex;
						}
						else
						{
							Debug.Log("prevdata.mMusicSelectData.mSavedAlbumIndex - " + prevdata.mMusicSelectData.mSavedAlbumIndex);
							Debug.Log("prevdata.mSavedMusicListIndex - " + prevdata.mSavedMusicListIndex);
							mSavedMusicListIndex = prevdata.mSavedMusicListIndex;

							m_MusicList.Refresh(prevdata.mSavedMusicListIndex);
						}
					}
				}
				break;
			// Removing a song from a My Album drops the cached detail list for that album when it
			// contains the song, so the next RequestMyAlbumMusicInfo fetches fresh data. The
			// panel's song is then deleted; if none are left, the view falls back to the My Album
			// album list, otherwise the album's songs are redrawn.
			case GlobalEnum.MainMenus.SELECTMUSIC_DelFavorite:
				{
					if(select == true)
					{
						if(mPrevMainMenu == GlobalEnum.MainMenus.SELECTMUSIC_DetailInfo)
						{
							DoMusicDetailInfo(false);
						}						
						GlobalData.Instance.g_PrevMenuIsMyAlbum = true;
						int iMusicIndex = 0;
						m_MusicSelectBase.GetMusicInfo(ref iMusicIndex);

						foreach(MusicDetailInfoData detailinfo in mMusicDetailInfoData)
						{
							if(detailinfo.mMyAlbumIndex == m_MusicSelectBase.CurrentMyAlbumIndex)
							{
								foreach(_GetMusicInfobyMyAlbumIDX detail in detailinfo.mDetailList)
								{
									if(detail.album_idx == iMusicIndex)
									{			
										// The list is changed inside the foreach, so both loops
										// are left at once; the inner break and the break below it
										// stop either enumerator from advancing over the changed
										// list.
										mMusicDetailInfoData.Remove(detailinfo);							
										break;
									}
								}
								break;
							}
						}

						m_MusicSelectBase.DeleteCurrentMusicIndex();
						if(m_MusicSelectBase.GetMusicListCount() == 0)
						{
							m_MusicSelectBase.Close();
							if(GlobalData.Instance.OptionMusicList)
							{
								m_MusicList.Refresh(m_MusicSelectBase.IsOpen());
							}
							else
							{
								m_MusicList2.Refresh();
							}
							mCurrentMainMenu = GlobalEnum.MainMenus.MUSICLIST_MyAlbum;
							mMainMenuInstance.ActiveMainMenu(this, MAIN_MENU_MUSIC_LIST);			
							mSubMenuInstance.ActiveSubMenu(this, SUB_MENU_MYALBUM_LIST);
							mSubMenuInstance.BackButtonState(BackButtonControl.eBackBtnState.STATE_NONE);
						}
						else
						{
							m_MusicSelectBase.Close();
							if(GlobalData.Instance.OptionMusicList)
							{
								m_MusicList.RefreshAlbum();
							}
							else
							{
								m_MusicList2.RefreshAlbum();
							}
							mCurrentMainMenu = GlobalEnum.MainMenus.MUSICLIST_MyAlbum;
							mMainMenuInstance.ActiveMainMenu(this, MAIN_MENU_MUSIC_LIST);			
							mSubMenuInstance.ActiveSubMenu(this, SUB_MENU_DEFAULT);
							mSubMenuInstance.BackButtonState(BackButtonControl.eBackBtnState.STATE_NONE);
						}
					}
				}
				break;
			// Shows or hides the detail view for the current song.
			case GlobalEnum.MainMenus.SELECTMUSIC_DetailInfo:
				{
					DoMusicDetailInfo(select);
				}
				break;
			// Purchase itself is not handled here; leaving the detail view is the only step.
			case GlobalEnum.MainMenus.SELECTMUSIC_Purchase:
				{
					if(mPrevMainMenu == GlobalEnum.MainMenus.SELECTMUSIC_DetailInfo)
					{
						DoMusicDetailInfo(false);
					}
				}
				break;
		}

		if(select == true)
		{
			// A selected button shows its own title; a deselect shows the content title in list
			// mode and the selected-music title otherwise.
			GUI_Main.Instance.ShowNavigator(GetNavigationTitle(mCurrentMainMenu, mCurrentSubMenu));
		}		
		else
		{
			if(mMusicListType == LIST_TYPE.MusicList)
			{
				GUI_Main.Instance.ShowNavigator(GlobalData.GetString(m_Contents));
			}
			else
			{
				GUI_Main.Instance.ShowNavigator(GlobalData.GetString(GlobalEnum.ContentsSub.SelectedMusic));
			}
		}
	}

	/// <summary>
	/// Sub-menu dispatcher. Most cases reload the list for the new choice; the default case only
	/// restores the saved sub menu and returns before it is stored again.
	/// </summary>
	public override void OnSubMenuSelected(GlobalEnum.SubMenus selectedMenu, bool select)
	{
		base.OnSubMenuSelected(selectedMenu, select);
		mRequestEnable = true;

		switch(selectedMenu)
		{
			case GlobalEnum.SubMenus.MUSICLIST_All:
				GlobalData.Instance.RefreshFilter();
				GlobalData.Instance.g_eRequestMusiclistType = GlobalEnum.REQUEST_MUSICLIST_TYPE.BASIC;
				GlobalData.Instance.g_eRequestMusiclistBasicType = MUSIC_LIST_TYPE.ALL;
								
				if(GlobalData.Instance.OptionMusicList)
				{
					m_MusicList.Refresh(m_MusicSelectBase.IsOpen());
				}
				else
				{
					m_MusicList2.Refresh();
				}
				break;
			// Filters reset the scroll to the first container. A deselect keeps the filter button
			// on instead of leaving no filter chosen.
			case GlobalEnum.SubMenus.FILTER0:
			case GlobalEnum.SubMenus.FILTER1:
			case GlobalEnum.SubMenus.FILTER2:
				GlobalData.Instance.CurrentContainerIndex = 0;
				
				if(select == false)
				{
					mCurrentSubMenu = selectedMenu;
					mSubMenuInstance.SelectSubMenuButton(true, selectedMenu);
				}
				break;
			case GlobalEnum.SubMenus.SORT_Difficuty:
			case GlobalEnum.SubMenus.SORT_Artist:
			case GlobalEnum.SubMenus.SORT_Title:
			case GlobalEnum.SubMenus.SORT_Inventory:

				// Pressing the sort that is already active flips its direction; for example, a
				// second SORT_Title press inverts g_SortDesc_Title, so GetSortIsASC changes and
				// the sort cache looks for pages of the other direction.
				if(mPrevSubMenu == selectedMenu)
				{
					ChangeSortDesc(selectedMenu);
				}

				if(select == true)
				{
				}
				else
				{
					mCurrentSubMenu = selectedMenu;
					mSubMenuInstance.SelectSubMenuButton(true, selectedMenu);
				}
				
				if(GlobalData.Instance.OptionMusicList)
				{
					m_MusicList.Refresh(m_MusicSelectBase.IsOpen());
				}
				else
				{
					m_MusicList2.Refresh();
				}
				break;
			// The three My Album modes set browse, edit or play on m_MusicList; exactly one of the
			// three flags is true in each case.
			case GlobalEnum.SubMenus.MYALBUM_List:
			{
				m_MusicList.EnableMyAlbumEditable(false);
				m_MusicList.EnablePlayable(false);
				m_MusicList.EnableAddable(true);
			}
			break;
			case GlobalEnum.SubMenus.MYALBUM_Edit:
			{
				m_MusicList.EnableMyAlbumEditable(true);
				m_MusicList.EnablePlayable(false);
				m_MusicList.EnableAddable(false);
			}
			break;
			case GlobalEnum.SubMenus.MYALBUM_Play:
			{
				m_MusicList.EnableMyAlbumEditable(false);
				m_MusicList.EnablePlayable(true);
				m_MusicList.EnableAddable(false);
			}
			break;
			// Each search type clears the keyword, shows the text field, blocks other input and
			// focuses the field; OnKeyboardShowHandler lifts the block when the keyboard closes.
			case GlobalEnum.SubMenus.SEARCH_Title:
			case GlobalEnum.SubMenus.SEARCH_Artist:
			case GlobalEnum.SubMenus.SEARCH_Album:
			{
				Debug.Log("Search Select : " + selectedMenu);
				mSearchText = string.Empty;
				if(select == false)
				{
					mCurrentSubMenu = selectedMenu;
					mSubMenuInstance.SelectSubMenuButton(true, selectedMenu);
				}

                if (!m_SearchTextField.gameObject.active)
				    m_SearchTextField.gameObject.SetActiveRecursively(true);

				GUI_Main.Instance.BlockInput(true, false, true);

				m_SearchTextField.Init(OnKeyboardShowHandler, OnKeyboardInputHandler);
				m_SearchTextField.SetFocus();
			}			
			break;
			// When the NetworkData ad flag is set, the ad is closed while the chip sub menu is
			// used.
			case GlobalEnum.SubMenus.ChipSelect:
			{
                if (BRIVONOR.Singleton<NetworkData>.Instance.ADPopcorn == true)
                {
                    PBN_AD_Helper.Instance.CloseAD(PBN_AD_Helper.eType.Popcorn);
                }

			}
			break;
			default:
			{
				// Unknown sub menus restore the stored choice and return, skipping the GlobalData
				// update below.
				mCurrentSubMenu = GlobalData.Instance.MenuSubSelected;
			}
			return;
		}
		GlobalData.Instance.MenuSubSelected = mCurrentSubMenu;
	}

	/// <summary>
	/// On keyboard close, input is unblocked and the field closed; the search runs only when a
	/// keyword was typed and the keyboard was not cancelled, so an empty or cancelled entry leaves
	/// the list as it was.
	/// </summary>
	private void OnKeyboardShowHandler(bool bShow, bool isCanceled)
	{
		if(bShow == false)
		{
			GUI_Main.Instance.BlockInput(false, false, true);

			m_SearchTextField.Close();
		}
		if(bShow == false && string.IsNullOrEmpty(mSearchText) == false && isCanceled == false)
		{
			if(GlobalData.Instance.OptionMusicList)
			{
				m_MusicList.RefreshForSearch(true);
			}
			else
			{
				m_MusicList2.RefreshForSearch(true);
			}
		}
	}

	private void OnKeyboardInputHandler(string inputText)
	{
		// Kept in GlobalData as well, so ContentsInit can restore the keyword when returning to a
		// search view after play.
		mSearchText = inputText;
		GlobalData.Instance.g_SearchText = inputText;
	}
	
	/// <summary>
	/// A selected button always enables back. On deselect, only the song-view buttons keep back
	/// enabled, because they return to a list; list-level buttons disable it.
	/// </summary>
	private void CheckBackButtonState(GlobalEnum.MainMenus selectedMenu, bool bSelect)
	{
		if (bSelect)
		{
			mSubMenuInstance.BackButtonState(true);
		}
		else
		{
			switch (selectedMenu)
			{
				case GlobalEnum.MainMenus.SELECTMUSIC_Artist:
				case GlobalEnum.MainMenus.SELECTMUSIC_AddFavorite:
				case GlobalEnum.MainMenus.SELECTMUSIC_DetailInfo:
				case GlobalEnum.MainMenus.SELECTMUSIC_Purchase:
				case GlobalEnum.MainMenus.SELECTMUSIC_DelFavorite:
					mSubMenuInstance.BackButtonState(true);
					break;

				default:
					mSubMenuInstance.BackButtonState(false);
					break;
			}
		}
	}

	/// <summary>
	/// Only the four sort sub menus have a direction flag; any other value changes nothing.
	/// </summary>
	private void ChangeSortDesc(GlobalEnum.SubMenus sortMenu)
	{
		switch(sortMenu)
		{
			case GlobalEnum.SubMenus.SORT_Difficuty:
				GlobalData.Instance.g_SortDesc_Difficulty = !GlobalData.Instance.g_SortDesc_Difficulty;
				break;
			case GlobalEnum.SubMenus.SORT_Artist:
				GlobalData.Instance.g_SortDesc_Artist = !GlobalData.Instance.g_SortDesc_Artist;
				break;
			case GlobalEnum.SubMenus.SORT_Title:
				GlobalData.Instance.g_SortDesc_Title = !GlobalData.Instance.g_SortDesc_Title;
				break;
			case GlobalEnum.SubMenus.SORT_Inventory:
				GlobalData.Instance.g_SortDesc_Inventory = !GlobalData.Instance.g_SortDesc_Inventory;
				break;
		}
	}

	/// <summary>
	/// Tapping the widget title goes back to the top of the current view: My Album reselects
	/// itself, the main list deselects, and search reselects itself with the album search sub menu.
	/// The album song view is left in every case.
	/// </summary>
	private void OnTitleClick()
	{
		if(mCurrentMainMenu == GlobalEnum.MainMenus.MUSICLIST_MyAlbum)
		{
			mCurrentMainMenu = GlobalEnum.MainMenus.MUSICLIST_MyAlbum;
			mMainMenuInstance.SelectMainMenuButton(true, mCurrentMainMenu);
			OnMainMenuSelected(mCurrentMainMenu, true);
		}
		else if(mMusicListType == LIST_TYPE.MusicList)
		{
			mCurrentMainMenu = GlobalEnum.MainMenus.MUSICLIST_MusicList;
			mMainMenuInstance.SelectMainMenuButton(false, mCurrentMainMenu);
			OnMainMenuSelected(mCurrentMainMenu, false);
		}
		else if(mMusicListType == LIST_TYPE.Search)
		{
			mCurrentMainMenu = GlobalEnum.MainMenus.MUSICLIST_Search;
			mMainMenuInstance.SelectMainMenuButton(true, mCurrentMainMenu);
			OnMainMenuSelected(mCurrentMainMenu, true);
			mSubMenuInstance.SelectSubMenuButton(true, GlobalEnum.SubMenus.SEARCH_Album);
		}
		m_isAlbumList = false;
	}

	/// <summary>
	/// Back closes the most recent layer first: the detail view, then the selection panel, and only
	/// then the current main menu, which resets the request to the basic ALL list.
	/// </summary>
	public override void OnBackButtonClicked()
	{
		base.OnBackButtonClicked();

		Debug.Log(" _------------------------------------ mCurrentMainMenu - " + mCurrentMainMenu);

		if(mCurrentMainMenu == GlobalEnum.MainMenus.SELECTMUSIC_DetailInfo)
		{
			Debug.Log("1st check");
			mMainMenuInstance.SelectMainMenuButton(false, mCurrentMainMenu);
			OnMainMenuSelected(GlobalEnum.MainMenus.SELECTMUSIC_DetailInfo, false);
			return;
		}
		else if(m_MusicSelectBase.IsOpen() == true)
		{
			Debug.Log("2st check");
			m_MusicSelectBase.Close();
			// Close does not itself restore the menus, so the close handler is called directly to
			// rebuild them for the current mode.
			OnMusicSelectCloseHandler();

			if(GlobalData.Instance.OptionMusicList)
			{
				m_MusicList.UpdateSlideArrow();
			}
			return;
		}
	
		GlobalData.Instance.RefreshFilter();

		GlobalData.Instance.g_eRequestMusiclistType = GlobalEnum.REQUEST_MUSICLIST_TYPE.BASIC;
		GlobalData.Instance.g_eRequestMusiclistBasicType = MUSIC_LIST_TYPE.ALL;

		mMainMenuInstance.SelectMainMenuButton(false, mCurrentMainMenu);
		OnMainMenuSelected(mCurrentMainMenu, false);
	}

	/// <summary>
	/// Activation continues only when both menus finished and the content is not yet active, so
	/// whichever of OnMainMenuActivation or OnSubMenuActivation finishes last triggers it.
	/// </summary>
	private void CheckActiveContents()
	{
		Debug.Log("CheckActiveContenst");
		if(mMainMenuActiveDone == true &&
			mSubMenuActiveDone == true &&
			mIsActive == false)
		{
			// Returning with saved data selects the button for the saved mode (artist or My Album)
			// before activeInternal runs; without saved data, no main button is treated as
			// selected.
			if(mBeginData != null)
			{
				mMusicListType = mBeginData.mListType;

				if(mMusicListType == LIST_TYPE.ArtistAlbumList)
				{
					mMainMenuInstance.SelectMainMenuButton(true, GlobalEnum.MainMenus.SELECTMUSIC_Artist);
					mCurrentMainMenu = GlobalEnum.MainMenus.SELECTMUSIC_Artist;
				}
				else if(mMusicListType == LIST_TYPE.MyAlbumList)
				{
					mMainMenuInstance.SelectMainMenuButton(true, GlobalEnum.MainMenus.MUSICLIST_MyAlbum);
					Debug.Log(" ++++++++++++++++++ mCurrentMainMenu = GlobalEnum.MainMenus.MUSICLIST_MyAlbum; ");
					mCurrentMainMenu = GlobalEnum.MainMenus.MUSICLIST_MyAlbum;

					mSubMenuInstance.SelectSubMenuButton(true, GlobalEnum.SubMenus.MYALBUM_List);
					mSubMenuSelected = true;
				}
				mMainMenuSelected = true;
				
			}
			else
			{
				mMainMenuSelected = false;
				mSubMenuSelected = true;
			}


			activeInternal();
		}
	}

	/// <summary>
	/// Rebuilds menu state when the screen opens. A saved back stack from g_SavedMusicListState
	/// replaces the local one, and its top becomes mBeginData for PostActive; otherwise the menu is
	/// chosen from a promotion banner or from the main menu remembered in GlobalData.
	/// </summary>
	protected override void ContentsInit()
	{
		Debug.Log("MusicListContents::ContentInit()");
		mMainMenuSelected = true;
		mCurrentMainMenu = GlobalData.Instance.MenuMainSelected;

		mSubMenuSelected = true;
		mCurrentSubMenu = GlobalData.Instance.MenuSubSelected;
		mRequestEnable = true;

		Debug.Log("mRequestEnable - " + mRequestEnable);

		// Also writes the saved artist index into mSelectedArtistIndex through the ref argument.
		Stack<PrevData> prevmusicstack = GlobalData.Instance.g_SavedMusicListState.Get(ref mSelectedArtistIndex);
		if(prevmusicstack != null)
		{
			mPrevMusicStack = prevmusicstack;
		}

		if(mPrevMusicStack.Count > 0)
		{
			Debug.Log("SaveMusicList Data is not empty");
			mBeginData = mPrevMusicStack.Pop();
		}

		if(mBeginData != null)
		{
			// A saved search view needs its keyword back, since RequestMusicListDatabase sends
			// mSearchText.
			if(mBeginData.mListType == LIST_TYPE.Search)
			{
				mSearchText = GlobalData.Instance.g_SearchText;
			}

			switch(mBeginData.mListType)
			{
				case LIST_TYPE.MusicList:
				case LIST_TYPE.ArtistAlbumList:
				case LIST_TYPE.Sort:
				case LIST_TYPE.Search:
					Debug.Log("BeginData List Type - : " + mBeginData.mListType.ToString());
					mMainMenuInstance.ActiveMainMenu(this, MAIN_MENU_MUSIC_SELECTED);	
					mSubMenuInstance.ActiveSubMenu(this, SUB_MENU_DEFAULT);					
					mSubMenuInstance.BackButtonState(true);
					break;
				case LIST_TYPE.MyAlbumList:
					mMainMenuInstance.ActiveMainMenu(this, MAIN_MENU_MUSIC_LIST);			
					mSubMenuInstance.ActiveSubMenu(this, SUB_MENU_DEFAULT);
					mSubMenuInstance.BackButtonState(BackButtonControl.eBackBtnState.STATE_NONE);
					break;
			}		
		}
		else
		{
			// A pending promotion banner opens the plain list in song-selected state; PostActive
			// then opens the banner's album or song and clears it.
			if(GlobalData.Instance.m_promotionBanner != null)
			{
				mMusicListType = LIST_TYPE.MusicList;
				mMainMenuInstance.ActiveMainMenu(this, MAIN_MENU_MUSIC_SELECTED);	
				mSubMenuInstance.ActiveSubMenu(this, SUB_MENU_DEFAULT);					
				mSubMenuInstance.BackButtonState(true);
			}
			else
			{
				switch(GlobalData.Instance.MenuMainSelected)
				{
					case GlobalEnum.MainMenus.None:
						mMusicListType = LIST_TYPE.MusicList;
						mCurrentSubMenu = GlobalEnum.SubMenus.None;
						mMainMenuInstance.ActiveMainMenu(this, MAIN_MENU_MUSIC_LIST);
						mSubMenuInstance.ActiveSubMenu(this, SUB_MENU_DEFAULT);			
						mSubMenuInstance.BackButtonState(false);
						break;
					case GlobalEnum.MainMenus.MUSICLIST_MusicList:
						mMusicListType = LIST_TYPE.MusicList;
						mCurrentSubMenu = GlobalEnum.SubMenus.MUSICLIST_All;
						mMainMenuInstance.ActiveMainMenu(this, MAIN_MENU_MUSIC_LIST);
						mSubMenuInstance.ActiveSubMenu(this, SUB_MENU_MUSIC_LIST);
						mSubMenuInstance.BackButtonState(true);
						break;
					case GlobalEnum.MainMenus.MUSICLIST_MyAlbum:
						mMusicListType = LIST_TYPE.MyAlbumList;
						mCurrentSubMenu = GlobalEnum.SubMenus.MYALBUM_List;
						mMainMenuInstance.ActiveMainMenu(this, MAIN_MENU_MUSIC_LIST);
						mSubMenuInstance.ActiveSubMenu(this, SUB_MENU_MYALBUM_LIST);
						mSubMenuInstance.BackButtonState(true);
						GlobalData.Instance.g_PrevMenuIsMyAlbum = true;
						break;
					case GlobalEnum.MainMenus.MUSICLIST_Search:
						mMusicListType = LIST_TYPE.Search;
						mCurrentSubMenu = GlobalEnum.SubMenus.None;
						mMainMenuInstance.ActiveMainMenu(this, MAIN_MENU_MUSIC_LIST);
						mSubMenuInstance.ActiveSubMenu(this, SUB_MENU_SEARCH_LIST);
						mSubMenuInstance.BackButtonState(true);
						break;
					case GlobalEnum.MainMenus.MUSICLIST_Sort:
						mMusicListType = LIST_TYPE.Sort;
						mCurrentSubMenu = GlobalEnum.SubMenus.SORT_Difficuty;
						mMainMenuInstance.ActiveMainMenu(this, MAIN_MENU_MUSIC_LIST);
						mSubMenuInstance.ActiveSubMenu(this, SUB_MENU_SORT_LIST);
						mSubMenuInstance.BackButtonState(true);
						break;
					default:
						mCurrentMainMenu = GlobalEnum.MainMenus.None;
						mCurrentSubMenu = GlobalEnum.SubMenus.None;
		
						mMusicListType = LIST_TYPE.MusicList;
						mMainMenuInstance.ActiveMainMenu(this, MAIN_MENU_MUSIC_LIST);
						mSubMenuInstance.ActiveSubMenu(this, SUB_MENU_DEFAULT);	
						mSubMenuInstance.BackButtonState(false);
						Debug.Log("MenuMainSelected, MenuSubSelected value is Default...");
						break;
				}
				
				// The default-set sub menus (key, difficulty, speed, chip) are not restored as the
				// current sub menu.
				switch(GlobalData.Instance.MenuSubSelected)
				{
					case GlobalEnum.SubMenus.KeySelect:
					case GlobalEnum.SubMenus.DifficultySelect:
					case GlobalEnum.SubMenus.SpeedSelect:
					case GlobalEnum.SubMenus.ChipSelect:
						mCurrentSubMenu = GlobalEnum.SubMenus.None;
						break;
				}
			}
		}
	}

	/// <summary>
	/// Closes the ad when the NetworkData flag is set, then selects the buttons chosen in
	/// ContentsInit before the content appears.
	/// </summary>
	protected override void PreActive()
	{
		base.PreActive();

        if (BRIVONOR.Singleton<NetworkData>.Instance.ADPopcorn == true)
        {
            PBN_AD_Helper.Instance.CloseAD(PBN_AD_Helper.eType.Popcorn);
        }
		
		mMainMenuInstance.SelectMainMenuButton(true, mCurrentMainMenu);
		mSubMenuInstance.SelectSubMenuButton(true, mCurrentSubMenu);
	}

	/// <summary>
	/// Starts the widget in one of three ways: from a promotion banner, from data saved before
	/// play, or fresh. The banner and saved paths also reopen the selection panel; the fresh path
	/// activates only the widget chosen by OptionMusicList and deactivates the other.
	/// </summary>
	protected override void PostActive()
	{
		base.PostActive();

		L_Promotions promotionBanner = GlobalData.Instance.m_promotionBanner;

		if (promotionBanner != null)
		{
			if (GlobalData.Instance.OptionMusicList)
			{
				// A music_idx of -1 means the banner points at an album, so a _GetMusicInfo is
				// built from its fields and the album view is opened. Banner pages start at 1
				// while containers start at 0; for example, page 3 opens container 2.
				if(promotionBanner.music_idx == -1)
				{
					_GetMusicInfo musicInfo = new _GetMusicInfo();
					musicInfo.album_artist_name = promotionBanner.artist_name;
					musicInfo.album_asset_idx = promotionBanner.asset_idx;
					musicInfo.album_idx = promotionBanner.album_idx;
					musicInfo.title = promotionBanner.song_title;
					m_MusicList.ActiveAlbumList(musicInfo, promotionBanner.page-1);
				}
				else
				{
					m_MusicList.Active(promotionBanner.page - 1);
				}

			}
			else
			{
				if(promotionBanner.music_idx == -1)
				{
					_GetMusicInfo musicInfo = new _GetMusicInfo();
					musicInfo.album_artist_name = promotionBanner.artist_name;
					musicInfo.album_asset_idx = promotionBanner.asset_idx;
					musicInfo.album_idx = promotionBanner.album_idx;
					musicInfo.title = promotionBanner.song_title;
					m_MusicList2.ActiveAlbumList(musicInfo, promotionBanner.page-1);
				}
				else
				{
					m_MusicList2.Active(promotionBanner.page - 1);
				}
				// The banner's seq is 1-based too; seq 4 preselects song index 3 in the
				// m_MusicList2 path.
				GlobalData.Instance.g_SavedMusicListState.mSelectMusicIndex = promotionBanner.seq-1;

				Debug.Log("GlobalData.Instance.g_SavedMusicListState.mSelectMusicIndex - " + GlobalData.Instance.g_SavedMusicListState.mSelectMusicIndex);
			}

			// _bIsAlbum false opens the song panel for the banner's album with its music_idx,
			// which can still be -1 for album banners.
			OnAlbumSelected(GlobalData.Instance.m_promotionBanner.album_idx, Vector3.zero, false, promotionBanner.music_idx);

			// Cleared so the banner is handled once.
			GlobalData.Instance.m_promotionBanner = null;
		}
		else if (mBeginData != null && mBeginData.mMusicSelectData != null)
		{
			mSavedMusicListIndex = mBeginData.mSavedMusicListIndex;
			// A non-null saved album info means the user was inside an album's song view when play
			// started, so that view is rebuilt before the panel is restored.
			_GetMusicInfo info = GlobalData.Instance.g_SavedMusicListState.mAlbumMusicInfo;
			if (info == null)
			{
				if (GlobalData.Instance.OptionMusicList)
				{
					m_MusicList.Active(mSavedMusicListIndex);
				}
				else
				{
					m_MusicList2.Active(mSavedMusicListIndex);
				}

				m_MusicSelectBase.ActiveSavedData(
								RequestMusicInfo, OnMusicSelectCloseHandler, OnMusicPlayHandler, OnPurchaseEnableHandler, mBeginData.mMusicSelectData);
			}
			else
			{
				if (GlobalData.Instance.OptionMusicList)
				{
					m_MusicList.ActiveAlbumList(info, mSavedMusicListIndex);
				}
				else
				{
					m_MusicList2.ActiveAlbumList(info, mSavedMusicListIndex);
				}

				// In My Album the panel is not reopened from saved data after play.
				if(mCurrentMainMenu != GlobalEnum.MainMenus.MUSICLIST_MyAlbum)
				{
					m_MusicSelectBase.ActiveSavedDataAlbumList(
									RequestMusicInfo, OnMusicSelectCloseHandler, OnMusicPlayHandler, OnPurchaseEnableHandler, mBeginData.mMusicSelectData);
				}
				
			}

			mBeginData = null;
		}
		else
		{
			mBeginData = null;
			
			if(GlobalData.Instance.OptionMusicList)
			{
				m_MusicList.Active(true);
				m_MusicList2.Deactive();
			}
			else
			{
				m_MusicList.Deactive();
				m_MusicList2.Active(true);
			}
		}
	}

	/// <summary>
	/// Leaving the screen blocks requests, resets the artist, scroll and sort letter, empties every
	/// cache and the back stack, and closes both widgets and the panel, so the next visit fetches
	/// everything again.
	/// </summary>
	protected override void PostDeactive()
	{
		base.PostDeactive();


		mRequestEnable = false;
		
		mSelectedArtistIndex = 0;
		mSavedMusicListIndex = 0;

		mSortInitialChar = 'A';
		
		mPrevMusicStack.Clear();

		mMusicListBasic.Clear();
		mMusicListFilter.Clear();
		mMusicInfoCached.Clear();
		mMusicDetailInfoData.Clear();
		mAlbumByArtisPagenation.Clear();
		mMusicListSortPagenation.Clear();

		m_MusicList.Deactive();
		m_MusicList2.Deactive();

		// The argument passed to Close is the negation of OptionImage.
		m_MusicSelectBase.Close(!GlobalData.Instance.OptionImage);
	}

	/// <summary>
	/// Opens the detail view scrolled to its ranker part. The toggle's delegate is removed before
	/// its state is forced to Active, so the forced change does not fire a second selection, and it
	/// is restored afterwards.
	/// </summary>
	public void DoMusicDetailInfoToRanker(bool active)
	{
		MainMenuButton buttonInst = mMainMenuInstance.GetButton(GlobalEnum.MainMenus.SELECTMUSIC_DetailInfo);
		UIStateToggleBtn toggleButton = buttonInst.gameObject.GetComponent<UIStateToggleBtn>();
		if(toggleButton != null)
		{
			toggleButton.SetValueChangedDelegate(null);
			toggleButton.SetToggleState ("Active");
		}

		OnMainMenuSelected(GlobalEnum.MainMenus.SELECTMUSIC_DetailInfo, active);
		
		m_MusicDetail.ScrollRepostionToRanker();
		buttonInst.SetSelecte(true);	
		buttonInst.ResetToggleButtonDelegate();
	}
	
	/// <summary>
	/// Builds the detail view on first use. The prefab instance is parented here, copies the
	/// prefab's local position and rotation, and on non-HD devices marks each textured sprite as
	/// half texture before rescaling. It is left inactive until Active is called.
	/// </summary>
	private void DoMusicDetailInfo(bool active)
	{
		if(m_MusicDetail == null)
		{
			GameObject musicDetailPrefab = GUI_Base.PrefabLoad("MusicList/" + m_MusicDetailPrefabName);
			if(musicDetailPrefab == null)
			{
				Debug.LogError("Prefab Not Found - MusicList/" + m_MusicDetailPrefabName);
				return;			
			}

			GameObject musicDetail = (GameObject)Object.Instantiate(musicDetailPrefab);
			musicDetail.transform.parent = transform;
			musicDetail.transform.localPosition = musicDetailPrefab.transform.localPosition;
			musicDetail.transform.localEulerAngles = musicDetailPrefab.transform.localEulerAngles;

			List<GameObject> guiObjList = new List<GameObject>();
			EZCamera.GetAllGUIObject(musicDetail, ref guiObjList, false);
			if (GlobalData.IsHD() == false)
			{
				for (int i = 0; i < guiObjList.Count; ++i)
				{
					SimpleSprite tempSprite = guiObjList[i].GetComponent<SimpleSprite>();
					if (tempSprite != null && tempSprite.renderer.material.mainTexture != null)
					{
						tempSprite.IsHalfTexture = true;
					}
				}
			}
			EZCamera.Rescale(musicDetail);
			EZCamera.Sort();

			musicDetail.SetActiveRecursively(false);
			m_MusicDetail = musicDetail.GetComponent<MusicDetail>();
			m_MusicDetail.mContents = this;
		}
		
		// Slides the panel and list out and opens the detail view for the song currently in the
		// panel.
		if(active == true)
		{			
			m_MusicSelectBase.ScreenInOut(false, true);
			if(GlobalData.Instance.OptionMusicList)
			{
				m_MusicList.ScreenInOut(false, true);
			}
			else
			{
				m_MusicList2.ScreenInOut(false, true);
			}
			
			int iMusicIndex = 0;
			_GetMusicInfobyAlbumIDX musicinfo = m_MusicSelectBase.GetMusicInfo(ref iMusicIndex);
			m_MusicDetail.Active(iMusicIndex, musicinfo);
		}
		else
		{
			// Slides the panel and list back in, closes the detail view and resets the current
			// main menu to the one the detail view was opened from.
			m_MusicSelectBase.ScreenInOut(true, true);
			if(GlobalData.Instance.OptionMusicList)
			{
				m_MusicList.ScreenInOut(true, true);
			}
			else
			{
				m_MusicList2.ScreenInOut(true, true);
			}

			m_MusicDetail.Deactive();

			Debug.Log("mMusicListType : " + mMusicListType);

			// From My Album, the main menu returns to MUSICLIST_MyAlbum unless the add-favorite
			// view is current.
			if(mMusicListType == LIST_TYPE.MyAlbumList && mCurrentMainMenu != GlobalEnum.MainMenus.SELECTMUSIC_AddFavorite)
			{
				mCurrentMainMenu = GlobalEnum.MainMenus.MUSICLIST_MyAlbum;
			}

			if(mMusicListType == LIST_TYPE.ArtistAlbumList)
			{
				mCurrentMainMenu = GlobalEnum.MainMenus.SELECTMUSIC_Artist;
				mMainMenuInstance.SelectMainMenuButton(true, GlobalEnum.MainMenus.SELECTMUSIC_Artist);
			}
		}
	}

	/// <summary>
	/// Called after a sub-menu setting such as key or difficulty changes. Caches are keyed by key
	/// level type, so the list is reloaded and an open panel reloads its songs through the request
	/// that matches the current main menu.
	/// </summary>
	public override void ChangedMusicListType(GlobalEnum.SubMenus _eSubMenu)
	{
		base.ChangedMusicListType(_eSubMenu);

		if (m_isAlbumList == true)
		{
			if(GlobalData.Instance.OptionMusicList)
			{
				m_MusicList.RefreshAlbum();
			}
			else
			{
				m_MusicList2.RefreshAlbum();
			}
		}
		else
		{
			Debug.Log("@@@@@@@@@@@@@@@@@@@@@@@@@@@@ ChangedMusicListType");
			if(GlobalData.Instance.OptionMusicList)
			{
				m_MusicList.Refresh(GlobalData.Instance.CurrentContainerIndex, m_MusicSelectBase.IsOpen());
			}
			else
			{
				// After a difficulty or key change, m_MusicList2 updates its container positions
				// before reloading.
				if(_eSubMenu == GlobalEnum.SubMenus.DifficultySelect || _eSubMenu == GlobalEnum.SubMenus.KeySelect)
				{
					m_MusicList2.UpdateContainerPosition();
				}
				m_MusicList2.Refresh(GlobalData.Instance.CurrentContainerIndex, m_MusicSelectBase.IsOpen());
			}
		}

		if (m_MusicSelectBase.IsOpen() == true)
		{
			switch(mCurrentMainMenu)
			{
				case GlobalEnum.MainMenus.None:
				case GlobalEnum.MainMenus.MUSICLIST_MusicList:
				case GlobalEnum.MainMenus.MUSICLIST_Sort:
				case GlobalEnum.MainMenus.MUSICLIST_Search:
					RequestMusicInfo(m_MusicSelectBase.AlbumIndex);
					break;
				case GlobalEnum.MainMenus.MUSICLIST_MyAlbum:
					RequestMyAlbumMusicInfo(m_MusicSelectBase.AlbumIndex);
					break;
				case GlobalEnum.MainMenus.SELECTMUSIC_DetailInfo:
					RequestDetailInfo(m_MusicSelectBase.AlbumIndex);
					break;
				default:
					Debug.Log("ChangeDifficultyType failed...");
					break;
			}
		}
	}

	/// <summary>
	/// Widget callback for tapping an album or song. It does nothing but re-enable the widgets
	/// while menus are still animating or a panel is already open. An album tap opens the album's
	/// song view; a song tap opens the selection panel with the menu set and info request that suit
	/// the current mode.
	/// </summary>
	private void OnAlbumSelected(int albumIndex, Vector3 position, bool _bIsAlbum = true, int _nMusicIndex = -1)
	{	
		Debug.Log("********************* albumIndex - " + albumIndex);
		Debug.Log("mMusicListType - " + mMusicListType);
		
		Debug.Log("_bIsAlbum - " + _bIsAlbum);
		
		if(mMainMenuActiveDone == true &&
			mSubMenuActiveDone == true &&
			m_MusicSelectBase.IsOpen() == false)
		{
			if(_bIsAlbum == true)
			{
				mSubMenuInstance.BackButtonState(BackButtonControl.eBackBtnState.STATE_NONE);
				mSubMenuInstance.ActiveSubMenu(this, SUB_MENU_DEFAULT);

				// The My Album view is drawn in m_MusicList, so its album requests go there
				// regardless of OptionMusicList.
				if(mMusicListType == LIST_TYPE.MyAlbumList && m_isAlbumList == false)
				{
					m_MusicList.RequestAlbumList(albumIndex);
				}
				else if(GlobalData.Instance.OptionMusicList)
				{
					m_MusicList.RequestAlbumList(albumIndex);
				}
				else
				{
					m_MusicList2.RequestAlbumList(albumIndex);
				}
			}
			else
			{
				mSubMenuInstance.BackButtonState(true);

				m_MusicList.DeActiveSlideArrow();

				if(mMusicListType == LIST_TYPE.MusicList || mMusicListType == LIST_TYPE.Sort || mMusicListType == LIST_TYPE.Search)
				{
					// The returned flags tell the panel whether each menu switch happened, so it
					// can handle its own activation timing.
					bool mainMenu = mMainMenuInstance.ActiveMainMenu(this, MAIN_MENU_MUSIC_SELECTED);
					bool subMenu = mSubMenuInstance.ActiveSubMenu(this, SUB_MENU_DEFAULT);
	
					m_MusicSelectBase.Active(
											albumIndex,
											position,
											RequestMusicInfo,
											OnMusicSelectCloseHandler,
											OnMusicPlayHandler,
											_bIsAlbum,
											_nMusicIndex,
											mainMenu,
											subMenu);
				}
				else if(mMusicListType == LIST_TYPE.ArtistAlbumList)
				{
					m_MusicSelectBase.Active(
						albumIndex,
						position,
						RequestMusicInfo,
						OnMusicSelectCloseHandler,
						OnMusicPlayHandler,
						_bIsAlbum,
						_nMusicIndex);

					// In the artist view the artist button stays blocked, since the user is
					// already there, while the song buttons are released.
					mMainMenuInstance.BlockButton(true, GlobalEnum.MainMenus.SELECTMUSIC_Artist);
					mMainMenuInstance.BlockButton(false, GlobalEnum.MainMenus.SELECTMUSIC_AddFavorite);	
					mMainMenuInstance.BlockButton(false, GlobalEnum.MainMenus.SELECTMUSIC_DetailInfo);					
					mMainMenuInstance.BlockButton(false, GlobalEnum.MainMenus.SELECTMUSIC_DelFavorite);	
				}
				else if(mMusicListType == LIST_TYPE.MyAlbumList)
				{
					bool mainMenu = mMainMenuInstance.ActiveMainMenu(this, MAIN_MENU_MYALBUM_SELECTED);
					bool subMenu = mSubMenuInstance.ActiveSubMenu(this, SUB_MENU_DEFAULT);
	
					m_MusicSelectBase.Active(
											albumIndex,
											position,
											RequestMyAlbumMusicInfo,
											OnMusicSelectCloseHandler,
											OnMusicPlayHandler,
											_bIsAlbum,
											_nMusicIndex,
											mainMenu,
											subMenu);
				}
			}
			
		}
		else
		{
			m_MusicList.SetControlEnable(true);
			m_MusicList2.SetControlEnable(true);
		}
	}


	/// <summary>
	/// Saves where to come back to before play: the current mode and panel state, plus either the
	/// album scroll index and album info or the widget's current container.
	/// g_SavedMusicListState.Set also receives the back stack and artist index, and ContentsInit
	/// reads them back through Get.
	/// </summary>
	private void OnMusicPlayHandler(MusicSelectBase.SavedData saveddata)
	{
		PrevData prevdata = new PrevData();
		prevdata.mListType = mMusicListType;
		prevdata.mMusicSelectData = saveddata;

		Debug.Log("** m_isAlbumList - : " + m_isAlbumList);

		if(m_isAlbumList == true)
		{
			prevdata.mSavedMusicListIndex = mSavedMusicListIndex;
			if(GlobalData.Instance.OptionMusicList)
			{
				GlobalData.Instance.g_SavedMusicListState.mAlbumMusicInfo = m_MusicList.MusicInfo;
			}
			else
			{
				GlobalData.Instance.g_SavedMusicListState.mAlbumMusicInfo = m_MusicList2.MusicInfo;
			}
		}
		else
		{
			prevdata.mSavedMusicListIndex = GlobalData.Instance.CurrentContainerIndex;
			GlobalData.Instance.g_SavedMusicListState.mAlbumMusicInfo = null;
		}

		GlobalData.Instance.g_SavedMusicListState.Set(prevdata, mPrevMusicStack, mSelectedArtistIndex);
	}

	/// <summary>
	/// Panel close callback; it re-enables the widget and rebuilds the menus for the current mode.
	/// In album song views the back button is set to STATE_NONE; otherwise back is enabled, except
	/// on the plain list when no main menu is current.
	/// </summary>
	private void OnMusicSelectCloseHandler()
	{
		if(GlobalData.Instance.OptionMusicList)
		{
			m_MusicList.SetControlEnable(true);

			m_MusicList.UpdateSlideArrow();
		}
		else
		{
			m_MusicList2.SetControlEnable(true);
		}

		if(mMusicListType == LIST_TYPE.MusicList)
		{
			mMainMenuInstance.ActiveMainMenu(this, MAIN_MENU_MUSIC_LIST);	
			if(mCurrentMainMenu == GlobalEnum.MainMenus.None)
			{
				if(m_isAlbumList == true)
				{
					mSubMenuInstance.BackButtonState(BackButtonControl.eBackBtnState.STATE_NONE);
				}
				else
				{
					mSubMenuInstance.BackButtonState(false);
				}
				mSubMenuInstance.ActiveSubMenu(this, SUB_MENU_DEFAULT);		
			}
			else
			{
				if(m_isAlbumList == true)
				{
					mSubMenuInstance.BackButtonState(BackButtonControl.eBackBtnState.STATE_NONE);
				}
				else
				{
					mSubMenuInstance.BackButtonState(true);
				}
				mSubMenuInstance.ActiveSubMenu(this, SUB_MENU_MUSIC_LIST);
			}
		}
		else if(mMusicListType == LIST_TYPE.ArtistAlbumList)
		{
			// Back in the artist album list: the artist button is released and reselected while
			// the song buttons are blocked again.
			mMainMenuInstance.BlockButton(false, GlobalEnum.MainMenus.SELECTMUSIC_Artist);
			mMainMenuInstance.BlockButton(true, GlobalEnum.MainMenus.SELECTMUSIC_AddFavorite);	
			mMainMenuInstance.BlockButton(true, GlobalEnum.MainMenus.SELECTMUSIC_DelFavorite);	
			mMainMenuInstance.BlockButton(true, GlobalEnum.MainMenus.SELECTMUSIC_DetailInfo);					
			mMainMenuInstance.BlockButton(true, GlobalEnum.MainMenus.SELECTMUSIC_Purchase);

			mMainMenuInstance.SelectMainMenuButton(true, GlobalEnum.MainMenus.SELECTMUSIC_Artist);
			
			if(m_isAlbumList == true)
			{
				mSubMenuInstance.BackButtonState(BackButtonControl.eBackBtnState.STATE_NONE);
			}
			else
			{
				mSubMenuInstance.BackButtonState(true);
			}
		}
		else if(mMusicListType == LIST_TYPE.MyAlbumList)
		{
			mCurrentMainMenu = GlobalEnum.MainMenus.MUSICLIST_MyAlbum;
			if(m_isAlbumList == true)
			{
				mMainMenuInstance.ActiveMainMenu(this, MAIN_MENU_MUSIC_LIST);	
				mSubMenuInstance.ActiveSubMenu(this, SUB_MENU_DEFAULT);
				mSubMenuInstance.BackButtonState(BackButtonControl.eBackBtnState.STATE_NONE);
			}
			else
			{
			mMainMenuInstance.ActiveMainMenu(this, MAIN_MENU_MUSIC_LIST);	
			mSubMenuInstance.ActiveSubMenu(this, SUB_MENU_MYALBUM_LIST);
			mSubMenuInstance.BackButtonState(true);
			}
		}
		else if(mMusicListType == LIST_TYPE.Sort)
		{
			mCurrentMainMenu = GlobalEnum.MainMenus.MUSICLIST_Sort;
			mMainMenuInstance.ActiveMainMenu(this, MAIN_MENU_MUSIC_LIST);	
			mSubMenuInstance.ActiveSubMenu(this, SUB_MENU_SORT_LIST);
			mSubMenuInstance.BackButtonState(true);
		}
		else if(mMusicListType == LIST_TYPE.Search)
		{
			mCurrentMainMenu = GlobalEnum.MainMenus.MUSICLIST_Search;
			mMainMenuInstance.ActiveMainMenu(this, MAIN_MENU_MUSIC_LIST);	
			mSubMenuInstance.ActiveSubMenu(this, SUB_MENU_SEARCH_LIST);
			if(m_isAlbumList == true)
			{
				mSubMenuInstance.BackButtonState(BackButtonControl.eBackBtnState.STATE_NONE);
			}
			else
			{
				mSubMenuInstance.BackButtonState(true);
			}
		}
	}

	/// <summary>
	/// Any sub menu that is not artist, title or inventory sorts by difficulty.
	/// </summary>
	private SORT_MUSIC_LIST_TYPE GetSortListType()
	{
		switch(mCurrentSubMenu)
		{
			case GlobalEnum.SubMenus.SORT_Artist:
				return SORT_MUSIC_LIST_TYPE.ARTIST;
			case GlobalEnum.SubMenus.SORT_Title:
				return SORT_MUSIC_LIST_TYPE.TITLE;
			case GlobalEnum.SubMenus.SORT_Inventory:
				return SORT_MUSIC_LIST_TYPE.INVENTORY;
		}

		return SORT_MUSIC_LIST_TYPE.DIFFICULT;
	}

	/// <summary>
	/// Uses the same mapping as GetSortListType and returns the negation of the stored descending
	/// flag.
	/// </summary>
	private bool GetSortIsASC()
	{
		switch(mCurrentSubMenu)
		{
			case GlobalEnum.SubMenus.SORT_Artist:
				return !GlobalData.Instance.g_SortDesc_Artist;
			case GlobalEnum.SubMenus.SORT_Title:
				return !GlobalData.Instance.g_SortDesc_Title;
			case GlobalEnum.SubMenus.SORT_Inventory:
				return !GlobalData.Instance.g_SortDesc_Inventory;
		}

		return !GlobalData.Instance.g_SortDesc_Difficulty;
	}

	/// <summary>
	/// First page request from the widget. Sort mode asks for page 1 with an initial letter and
	/// lets the ack fetch the neighbouring pages; every other mode asks for containers 0 and 1,
	/// which are pages 1 and 2.
	/// </summary>
	private void FirstRequestMusicList()
	{
		m_isAlbumList = false;
	    if (mMusicListType == LIST_TYPE.Sort)
	    {
			mRequestIsFirst = true;
		
       	    C2G_RequestMusicListbySort reqMusicList = new C2G_RequestMusicListbySort();
        	reqMusicList.sort_music_list_type = (byte)GetSortListType();
        	reqMusicList.key_level_type = GlobalData.Instance.GetKeyLevelType();
        	reqMusicList.page = 1;
        	reqMusicList.is_asc = GetSortIsASC();
		
			if(GetSortIsASC() == true)
			{
				reqMusicList.initial = mSortInitialChar;
			}
			else
			{
				// Descending order starts from 'Z' instead of the stored initial.
				reqMusicList.initial = 'Z';
			}
		
        	BRIVONOR.Singleton<Network>.Instance.SendPacket(reqMusicList);
		}
		else
		{
			RequestMusicList(0);
			RequestMusicList(1);
		}
	}


	/// <summary>
	/// Fills the widget with one album's songs. In My Album it asks for that My Album's songs
	/// instead. Otherwise a cached album converts its song records to list rows (is_album false)
	/// and draws them at once; on a miss, it marks the request as album-list bound and sends it.
	/// </summary>
	private void RequestAlbumList(int albumIndex, int nContainer)
	{
		Debug.Log("xxxxxxxxxxxxxxxxxxxxxxx RequestAlbumList - " + mCurrentMainMenu);
		if(mCurrentMainMenu == GlobalEnum.MainMenus.MUSICLIST_MyAlbum)
		{
			Debug.Log("&&&&&&&&&&&&&&&&&&&&&&&&&&&& void RequestAlbumList(int albumIndex, int nContainer) ");
			m_isAlbumList = true;
			RequestMyAlbumMusicInfo(albumIndex);

			return;
		}

		m_isAlbumList = true;
	
		// -1 keeps the previous scroll index, for callers that are not opening the album from a
		// container.
		if (nContainer != -1)
		{
			mSavedMusicListIndex = nContainer;
		}
		
		byte keylevelType = GlobalData.Instance.GetKeyLevelType();
		foreach (MusicInfoData data  in mMusicInfoCached)
		{
			if (data.mAlbumIndex == albumIndex && data.mKeyLevelType == keylevelType)
			{
				Debug.Log("Find!!!!");

				// The basic cache now holds only this album as page 0; later lookups use page
				// containerIndex + 1, which is at least 1, so they miss and ask the server again.
				mMusicListBasic.Clear(); 
				
				List<_GetMusicInfo> msicList = new List<_GetMusicInfo>();
				for (int i = 0; i < data.mList.Count; i++)
				{
					_GetMusicInfo musicInfo = new _GetMusicInfo();
					musicInfo.album_artist_name = data.mList[i].music_artist_name;
					musicInfo.album_asset_idx = data.mList[i].album_asset_idx;
					musicInfo.album_idx = data.mAlbumIndex;
					musicInfo.grade = data.mList[i].grade;
					musicInfo.is_album = false;
					musicInfo.is_hot = data.mList[i].is_hot;
					musicInfo.is_new = data.mList[i].is_new;
					musicInfo.is_perfect = false;
					musicInfo.level = data.mList[i].level;
					musicInfo.music_idx = data.mList[i].music_idx;
					musicInfo.purchase_type = data.mList[i].purchase_type;
					musicInfo.title = data.mList[i].title;
					musicInfo.isLocked = data.mList[i].isLockMusic;
					musicInfo.isUnLocked = data.mList[i].isUnlocked;
					msicList.Add(musicInfo);
				}

				MusicListData musicListData = new MusicListData((byte)GlobalData.Instance.g_eRequestMusiclistBasicType, 0, msicList);  
				mMusicListBasic.Add(musicListData);
				if (mMusicListType == LIST_TYPE.MyAlbumList && m_isAlbumList == false)
				{
					m_MusicList.AddMusicList(0, msicList, true, GlobalEnum.SubMenus.None);
				}
				else if(GlobalData.Instance.OptionMusicList)
				{
					m_MusicList.AddMusicList(0, msicList, true, GlobalEnum.SubMenus.None);
				}
				else
				{
					if(!m_MusicList2.active)
					{
						m_MusicList.Deactive();
						m_MusicList2.Active(false);
					}
					m_MusicList2.AddMusicList(0, msicList, true, GlobalEnum.SubMenus.None);
				}
				msicList = null;
				m_MusicList.SetControlEnable(true);
				m_MusicList2.SetControlEnable(true);
				return;
			}
		}
		m_bSendAlbumInfo = true;
		
		C2G_RequestMusicInfoListbyAlbumIDX req_musicinfo = new C2G_RequestMusicInfoListbyAlbumIDX();
		req_musicinfo.album_idx = albumIndex;
		req_musicinfo.key_level_type = keylevelType;
		BRIVONOR.Singleton<Network>.Instance.SendPacket(req_musicinfo);
	}

	/// <summary>
	/// Widget callback for one container; page = containerIndex + 1, so container 0 is page 1. Each
	/// mode searches its own cache, draws a hit and returns; a miss, or a mode with no cache
	/// (bought, hidden, My Album, search), falls through to RequestMusicListDatabase.
	/// </summary>
	private void RequestMusicList(int containerIndex)
	{
		m_isAlbumList = false;
		int page = containerIndex + 1;
		byte keylevelType = GlobalData.Instance.GetKeyLevelType();

		if (mMusicListType == LIST_TYPE.MusicList)
		{
			byte listType = 0;
			GlobalEnum.REQUEST_MUSICLIST_TYPE requestMusiclistType = GlobalData.Instance.g_eRequestMusiclistType;
			if(requestMusiclistType == GlobalEnum.REQUEST_MUSICLIST_TYPE.BASIC)
			{
				listType = (byte)GlobalData.Instance.g_eRequestMusiclistBasicType;

				foreach (MusicListData data in mMusicListBasic)
				{
					if (data.Compare(keylevelType, listType, page) == true)
					{
						// Title and artist sub menus pass the sort direction to the widget; other
						// views always draw ascending.
						if(mCurrentSubMenu == GlobalEnum.SubMenus.SORT_Title || mCurrentSubMenu == GlobalEnum.SubMenus.SORT_Artist)
						{
							 if(GlobalData.Instance.OptionMusicList)
							 {
								m_MusicList.AddMusicList(data.mPage, data.mList, GetSortIsASC(), GlobalEnum.SubMenus.None);
							}
							else
							{
								if(!m_MusicList2.active)
								{
									m_MusicList.Deactive();
									m_MusicList2.Active(false);
								}
								m_MusicList2.AddMusicList(data.mPage, data.mList, GetSortIsASC(), GlobalEnum.SubMenus.None);
							}
						}
						else if(GlobalData.Instance.OptionMusicList)
						{
							m_MusicList.AddMusicList(data.mPage, data.mList, true, GlobalEnum.SubMenus.None);
						}
						else
						{
							if(!m_MusicList2.active)
							{
								m_MusicList.Deactive();
								m_MusicList2.Active(false);
							}
							m_MusicList2.AddMusicList(data.mPage, data.mList, true, GlobalEnum.SubMenus.None);
						}
						m_MusicList.SetControlEnable(true);
						m_MusicList2.SetControlEnable(true);
						return;
					}
				}
			}
			else if(requestMusiclistType == GlobalEnum.REQUEST_MUSICLIST_TYPE.FILTER)
			{
				listType = (byte)GlobalData.Instance.g_eRequestMusiclistFilterType;

				foreach (MusicListData data in mMusicListFilter)
				{
					if (data.Compare(keylevelType, listType, page) == true)
					{
						if(mCurrentSubMenu == GlobalEnum.SubMenus.SORT_Title || mCurrentSubMenu == GlobalEnum.SubMenus.SORT_Artist)
						{
							if(GlobalData.Instance.OptionMusicList)
							{
								m_MusicList.AddMusicList(data.mPage, data.mList, GetSortIsASC(), GlobalEnum.SubMenus.None);
							}
							else
							{
								if(!m_MusicList2.active)
								{
									m_MusicList.Deactive();
									m_MusicList2.Active(false);
								}
								m_MusicList2.AddMusicList(data.mPage, data.mList, GetSortIsASC(), GlobalEnum.SubMenus.None);
							}
						}
						else if(GlobalData.Instance.OptionMusicList)
						{
							m_MusicList.AddMusicList(data.mPage, data.mList, true, GlobalEnum.SubMenus.None);
						}
						else
						{
							if(!m_MusicList2.active)
							{
								m_MusicList.Deactive();
								m_MusicList2.Active(false);
							}
							m_MusicList2.AddMusicList(data.mPage, data.mList, true, GlobalEnum.SubMenus.None);
						}
						m_MusicList.SetControlEnable(true);
						m_MusicList2.SetControlEnable(true);
						return;
					}
				}
			}
			
			// The request gate is reopened while the widget still has containers past this page;
			// for example, 5 containers and page 3 reopen it, while 3 containers and page 3 leave
			// it as is.
			if (m_MusicList.ContainerCount > page)
			{
				mRequestEnable = true;			
			}
		}
		else if(mMusicListType == LIST_TYPE.ArtistAlbumList)
		{
			foreach (AlbumByArtisData data in mAlbumByArtisPagenation)
			{
				if(data.mArtistIndex == mSelectedArtistIndex && data.mPage == page)
				{
					if(mCurrentSubMenu == GlobalEnum.SubMenus.SORT_Title || mCurrentSubMenu == GlobalEnum.SubMenus.SORT_Artist)
					{
						if(GlobalData.Instance.OptionMusicList)
						{
							m_MusicList.AddMusicList(data.mPage, data.mList, GetSortIsASC(), GlobalEnum.SubMenus.None); 
						}
						else
						{
							if(!m_MusicList2.active)
							{
								m_MusicList.Deactive();
								m_MusicList2.Active(false);
							}
							m_MusicList2.AddMusicList(data.mPage, data.mList, GetSortIsASC(), GlobalEnum.SubMenus.None); 
						}
					}
					else if(GlobalData.Instance.OptionMusicList)
					{
						m_MusicList.AddMusicList(data.mPage, data.mList, true, GlobalEnum.SubMenus.None); 
					}
					else
					{
						if(!m_MusicList2.active)
						{
							m_MusicList.Deactive();
							m_MusicList2.Active(false);
						}
						m_MusicList2.AddMusicList(data.mPage, data.mList, true, GlobalEnum.SubMenus.None); 
					}
					m_MusicList.SetControlEnable(true);
					m_MusicList2.SetControlEnable(true);
					return;
				}
			}
		}
		else if(mMusicListType == LIST_TYPE.Sort)
		{
			SORT_MUSIC_LIST_TYPE listType = GetSortListType();

			foreach (MusicListSortData data in mMusicListSortPagenation)
			{
				if(data.mKeyLevelType == keylevelType &&
					data.mSortListType == listType &&
					data.mPage == page && data.mIsDESC  == !GetSortIsASC())
				{
					if(mCurrentSubMenu == GlobalEnum.SubMenus.SORT_Title || mCurrentSubMenu == GlobalEnum.SubMenus.SORT_Artist)
					{
						if(GlobalData.Instance.OptionMusicList)
						{
							m_MusicList.AddMusicList(data.mPage, data.mList, GetSortIsASC(), GlobalEnum.SubMenus.None);
						}
						else
						{
							if(!m_MusicList2.active)
							{
								m_MusicList.Deactive();
								m_MusicList2.Active(false);
							}
							m_MusicList2.AddMusicList(data.mPage, data.mList, GetSortIsASC(), GlobalEnum.SubMenus.None);
						}
					}
					else if(GlobalData.Instance.OptionMusicList)
					{
						m_MusicList.AddMusicList(data.mPage, data.mList, true, GlobalEnum.SubMenus.None);
					}
					else
					{
						if(!m_MusicList2.active)
						{
							m_MusicList.Deactive();
							m_MusicList2.Active(false);
						}
						m_MusicList2.AddMusicList(data.mPage, data.mList, true, GlobalEnum.SubMenus.None);
					}
					m_MusicList.SetControlEnable(true);
					m_MusicList2.SetControlEnable(true);
					return;
				}			
			}
		}

		RequestMusicListDatabase(page);
	}

	/// <summary>
	/// Sends the request packet that matches the mode, unless mRequestEnable is false. Pages go out
	/// as a byte, so the page number must stay within 0 to 255.
	/// </summary>
	private void RequestMusicListDatabase(int page)
	{
		m_isAlbumList = false;

		if(mRequestEnable == false)
		{
			return;
		}
		
		if(mMusicListType == LIST_TYPE.MusicList)
		{
			GlobalEnum.REQUEST_MUSICLIST_TYPE requestMusiclistType = GlobalData.Instance.g_eRequestMusiclistType;
			if(requestMusiclistType == GlobalEnum.REQUEST_MUSICLIST_TYPE.BASIC)
			{			
				C2G_RequestMusicList reqMusicList = new C2G_RequestMusicList();
				reqMusicList.page = (byte)page;
				reqMusicList.list_type = (byte)GlobalData.Instance.g_eRequestMusiclistBasicType;
				reqMusicList.key_level_type = GlobalData.Instance.GetKeyLevelType();	
				BRIVONOR.Singleton<Network>.Instance.SendPacket(reqMusicList);
			}
			else if(requestMusiclistType == GlobalEnum.REQUEST_MUSICLIST_TYPE.FILTER)
			{
				C2G_RequestMusicListFilter reqMusicList = new C2G_RequestMusicListFilter();
				reqMusicList.page = (byte)page;
				reqMusicList.list_type = (byte)GlobalData.Instance.g_eRequestMusiclistFilterType;
				reqMusicList.key_level_type = GlobalData.Instance.GetKeyLevelType();	
				BRIVONOR.Singleton<Network>.Instance.SendPacket(reqMusicList);
			}
			else if(requestMusiclistType == GlobalEnum.REQUEST_MUSICLIST_TYPE.BOUGHT)
			{
				C2G_RequestBoughtMusicList reqMusicList = new C2G_RequestBoughtMusicList();
				reqMusicList.page = (byte)page;
				reqMusicList.key_level_type = GlobalData.Instance.GetKeyLevelType();		
				BRIVONOR.Singleton<Network>.Instance.SendPacket(reqMusicList);
			}
			else if(requestMusiclistType == GlobalEnum.REQUEST_MUSICLIST_TYPE.HIDDEN)
			{
				C2G_RequestHiddenMusicList reqMusicList = new C2G_RequestHiddenMusicList();
				reqMusicList.page = (byte)page;
				reqMusicList.key_level_type = GlobalData.Instance.GetKeyLevelType();		
				BRIVONOR.Singleton<Network>.Instance.SendPacket(reqMusicList);
			}
		}
		else if(mMusicListType == LIST_TYPE.ArtistAlbumList)
		{
			// An artist index of 0 means no valid song supplied one, so no request is sent.
			if(mSelectedArtistIndex > 0)
			{
				C2G_RequestAlbumListbyArtistnameIDX reqAlbumList = new C2G_RequestAlbumListbyArtistnameIDX();
				reqAlbumList.artist_name_idx = mSelectedArtistIndex;
				reqAlbumList.page = (byte)page;
				BRIVONOR.Singleton<Network>.Instance.SendPacket(reqAlbumList);
			}
			else
			{
				Debug.LogWarning("ARTIST : invalid artist_name_idx");
			}
		}
		else if(mMusicListType == LIST_TYPE.MyAlbumList)
		{
			// My Album fetches its whole list in one request and then closes the gate, so later
			// container callbacks do not repeat it.
			GlobalData.Instance.ReqestCount = 0;

			C2G_RequestMyAlbumList reqMyAlbumList = new C2G_RequestMyAlbumList();
			BRIVONOR.Singleton<Network>.Instance.SendPacket(reqMyAlbumList);

			mRequestEnable = false;
		}
		else if(mMusicListType == LIST_TYPE.Sort)
		{
			C2G_RequestMusicListbySort reqMusicList = new C2G_RequestMusicListbySort();
        	reqMusicList.sort_music_list_type = (byte)GetSortListType();
        	reqMusicList.key_level_type = GlobalData.Instance.GetKeyLevelType();
        	reqMusicList.page = (byte)page;
        	reqMusicList.is_asc = GetSortIsASC(); 
        	BRIVONOR.Singleton<Network>.Instance.SendPacket(reqMusicList);
		}
		else if(mMusicListType == LIST_TYPE.Search)
		{
			// Keyword kinds: 0 title, 1 artist, 2 album. With no search sub menu chosen, the title
			// kind 0 is sent.
			byte searchtype = 0;
			if(mCurrentSubMenu == GlobalEnum.SubMenus.SEARCH_Title)
			{
				searchtype = 0;
			}
			else if(mCurrentSubMenu == GlobalEnum.SubMenus.SEARCH_Artist)
			{
				searchtype = 1;
			}
			else if(mCurrentSubMenu == GlobalEnum.SubMenus.SEARCH_Album)
			{
				searchtype = 2;
			}

			C2G_RequestMusicListbyKeyword reqMusicList = new C2G_RequestMusicListbyKeyword();
			reqMusicList.key_level_type = GlobalData.Instance.GetKeyLevelType();
			reqMusicList.keyword = mSearchText;
			reqMusicList.keyword_music_list_type = searchtype;
			reqMusicList.page = (byte)page;
			BRIVONOR.Singleton<Network>.Instance.SendPacket(reqMusicList);
		}
	}

	/// <summary>
	/// Fills the open panel with an album's songs. A cache hit reloads the panel but keeps the song
	/// index that was selected, since ClearMusicIndex resets it; a miss marks the request as
	/// panel-bound and sends it.
	/// </summary>
	private void RequestMusicInfo(int albumIndex)
	{
		byte keylevelType = GlobalData.Instance.GetKeyLevelType();
		foreach (MusicInfoData data  in mMusicInfoCached)
		{
			if (data.mAlbumIndex == albumIndex && data.mKeyLevelType == keylevelType)
			{
				int selectedMusicIndex = m_MusicSelectBase.CurrentInfoIndex;

				m_MusicSelectBase.ClearMusicIndex();
				m_MusicSelectBase.SetMusicList(albumIndex, data.mList, OnPurchaseEnableHandler);
				m_MusicSelectBase.SelectAlbumList(selectedMusicIndex);
				return;
			}
		}
		m_bSendAlbumInfo = false;
		
		C2G_RequestMusicInfoListbyAlbumIDX reqMusicInfo = new C2G_RequestMusicInfoListbyAlbumIDX();
		reqMusicInfo.album_idx = albumIndex;
		reqMusicInfo.key_level_type = keylevelType;	
		BRIVONOR.Singleton<Network>.Instance.SendPacket(reqMusicInfo);
	}

	/// <summary>
	/// Loads a My Album's songs for the panel and, in album song view, for the widget. A cache hit
	/// is skipped while bAddMyAlbum is set, so an album that just had a song added is fetched
	/// fresh; the flag is cleared only on a hit.
	/// </summary>
	private void RequestMyAlbumMusicInfo(int albumIndex)
	{
		Debug.Log("RequestMyAlbumMusicInfo - " + m_isAlbumList);
		

		m_MusicSelectBase.CurrentMyAlbumIndex = albumIndex;
		byte keylevelType = GlobalData.Instance.GetKeyLevelType();

		foreach (MusicDetailInfoData detailInfoData  in mMusicDetailInfoData)
		{
			if (detailInfoData.mMyAlbumIndex == albumIndex && detailInfoData.mKeyLevelType == keylevelType && !GlobalData.Instance.bAddMyAlbum)
			{
				if(m_MusicSelectBase.IsOpen() == true)
				{	
					int selectedMusicIndex = m_MusicSelectBase.CurrentInfoIndex;

					m_MusicSelectBase.ClearMusicIndex();
					m_MusicSelectBase.SetMyAlbumMusicList(albumIndex, detailInfoData.mDetailList, OnPurchaseEnableHandler);
					m_MusicSelectBase.SelectAlbumList(selectedMusicIndex);
				}

				if(m_isAlbumList == true)
				{
					Debug.Log("CCCCCCC");
					if(!GlobalData.Instance.OptionMusicList)
					{
						m_MusicList.Deactive();
						m_MusicList2.Active(false);
					}

					if(GlobalData.Instance.OptionMusicList)
					{
						m_MusicList.ResetSlideList();
						m_MusicList.AddMyalbumList(albumIndex, detailInfoData.mDetailList);
						m_MusicList.SetControlEnable(true);
					}
					else
					{
						if(!m_MusicList2.active)
						{
							m_MusicList.Deactive();
							m_MusicList2.Active(false);
						}
						// When m_MusicList2 has no album context, the context is moved over from
						// m_MusicList so the song view keeps its title and album index.
						if(m_MusicList2.MusicInfo == null || m_MusicList2.SelectAlbumIndex == -1)
						{
							m_MusicList2.MusicInfo = m_MusicList.MusicInfo;
							m_MusicList2.SelectAlbumIndex = m_MusicList.SelectAlbumIndex;
							m_MusicList.MusicInfo = null;
						}
						m_MusicList2.ClearList();
						m_MusicList2.AddMyalbumList(albumIndex, detailInfoData.mDetailList);
						m_MusicList2.SetControlEnable(true);
					}
					
				}
				
				GlobalData.Instance.bAddMyAlbum = false;
				return;
			}
		}
		
		C2G_RequestMyAlbumMusicList reqMusicInfo = new C2G_RequestMyAlbumMusicList();
		reqMusicInfo.myalbum_idx = albumIndex;
		reqMusicInfo.key_level_type = GlobalData.Instance.GetKeyLevelType();	
		BRIVONOR.Singleton<Network>.Instance.SendPacket(reqMusicInfo);
	}


	/// <summary>
	/// Delegates to the detail view, which must exist; DoMusicDetailInfo creates it the first time
	/// the detail view is opened.
	/// </summary>
	private void RequestDetailInfo(int albumIndex)
	{
		Debug.Log("RequestDetailInfo");
		m_MusicDetail.OnC2G_RequestMusicDetailInfo();
	}

	/// <summary>
	/// Basic list page ack. It is dropped outside list mode. Titles containing either of two fixed
	/// words have them replaced with "***" before the page is cached and drawn. An empty page 1
	/// shows an empty list, and m_MusicList2 is told the last page was reached; unlike the filter,
	/// bought and hidden acks, this one leaves mRequestEnable open.
	/// </summary>
	private void OnG2C_RequestMusicListAck(G2C_RequestMusicListAck packet)
	{
		if(IsProcessPacket(LIST_TYPE.MusicList) == false)
		{
			return;
		}


		// string.Format with no arguments returns the text unchanged.
		string forbiddenWord1 = string.Format("钓鱼岛");
		string forbiddenWord2 = string.Format("尖阁列岛");
		
		if (packet.musicList.Count > 0)
		{
			foreach(_GetMusicInfo MusicName  in packet.musicList )
			{
				if(MusicName.title.Contains(forbiddenWord1))
				{
					MusicName.title = MusicName.title.Replace(forbiddenWord1,"***");
					Debug.Log(MusicName.title);
				}
				if(MusicName.title.Contains(forbiddenWord2))
				{
					MusicName.title = MusicName.title.Replace(forbiddenWord2,"***");
					Debug.Log(MusicName.title);
				}
			}
			
			// Filed under the current basic list type and the packet's page, which
			// RequestMusicList matches through Compare on later visits.
			MusicListData data = new MusicListData((byte)GlobalData.Instance.g_eRequestMusiclistBasicType, packet.current_page, packet.musicList);  
			
			mMusicListBasic.Add(data);
			if(mCurrentSubMenu == GlobalEnum.SubMenus.SORT_Title || mCurrentSubMenu == GlobalEnum.SubMenus.SORT_Artist)
			{
				if(GlobalData.Instance.OptionMusicList)
				{
					m_MusicList.AddMusicList(data.mPage, data.mList, GetSortIsASC(), GlobalEnum.SubMenus.None);
				}
				else
				{
					if(!m_MusicList2.active)
					{
						m_MusicList.Deactive();
						m_MusicList2.Active(false);
					}
					m_MusicList2.AddMusicList(data.mPage, data.mList, GetSortIsASC(), GlobalEnum.SubMenus.None);
				}
			}
			else if(GlobalData.Instance.OptionMusicList)
			{
				m_MusicList.AddMusicList(data.mPage, data.mList, true, GlobalEnum.SubMenus.None);
			}
			else
			{
				if(!m_MusicList2.active)
				{
					m_MusicList.Deactive();
					m_MusicList2.Active(false);
				}
				m_MusicList2.AddMusicList(data.mPage, data.mList, true, GlobalEnum.SubMenus.None);
			}
			m_MusicList.SetControlEnable(true);
			m_MusicList2.SetControlEnable(true);
		}
		else
		{
			if(packet.current_page == 1)
			{
				if(GlobalData.Instance.OptionMusicList)
				{
					m_MusicList.EmptyMusicList();
				}
				else
				{
					m_MusicList2.EmptyMusicList();
				}
			}
			if(!GlobalData.Instance.OptionMusicList)
			{
				m_MusicList2.RequestEndPage = true;
			}
		}
	}

	/// <summary>
	/// Filtered page ack. It is cached under the current filter type; an empty page closes the
	/// request gate, and page 1 empty shows an empty list.
	/// </summary>
	private void OnG2C_RequestMusicListFilterAck(G2C_RequestMusicListFilterAck packet)
	{
		if(IsProcessPacket(LIST_TYPE.MusicList) == false)
		{
			return;
		}

		Debug.Log("OnG2C_RequestMusicListFilterAck(G2C_RequestMusicListFilterAck packet)");
		if (packet.musicList.Count > 0)
		{
			MusicListData data = new MusicListData((byte)GlobalData.Instance.g_eRequestMusiclistFilterType, packet.current_page, packet.musicList);
			
			mMusicListFilter.Add(data);
			if(mCurrentSubMenu == GlobalEnum.SubMenus.SORT_Title || mCurrentSubMenu == GlobalEnum.SubMenus.SORT_Artist)
			{			
				if(GlobalData.Instance.OptionMusicList)
				{
					m_MusicList.AddMusicList(data.mPage, data.mList, GetSortIsASC(), GlobalEnum.SubMenus.None);
				}
				else
				{
					if(!m_MusicList2.active)
					{
						m_MusicList.Deactive();
						m_MusicList2.Active(false);
					}
					m_MusicList2.AddMusicList(data.mPage, data.mList, GetSortIsASC(), GlobalEnum.SubMenus.None);
				}
			}			
			else if(GlobalData.Instance.OptionMusicList)
			{
				m_MusicList.AddMusicList(data.mPage, data.mList, true, GlobalEnum.SubMenus.None);
			}
			else
			{
				if(!m_MusicList2.active)
				{
					m_MusicList.Deactive();
					m_MusicList2.Active(false);
				}
				m_MusicList2.AddMusicList(data.mPage, data.mList, true, GlobalEnum.SubMenus.None);
			}
			m_MusicList.SetControlEnable(true);
			m_MusicList2.SetControlEnable(true);
		}
		else
		{
			mRequestEnable = false;
			Debug.Log(" mRequestEnable - " + mRequestEnable);
			if(packet.current_page == 1)
			{
				if(GlobalData.Instance.OptionMusicList)
				{
					m_MusicList.EmptyMusicList();
				}
				else
				{
					m_MusicList2.EmptyMusicList();
				}
			}
			if(!GlobalData.Instance.OptionMusicList)
			{
				m_MusicList2.RequestEndPage = true;
			}
		}
	}
	
	/// <summary>
	/// Bought list ack. The page is built with list type 0 but not stored in any cache, so
	/// RequestMusicList always asks the server again for bought pages; an empty page closes the
	/// request gate.
	/// </summary>
	private void OnG2C_RequestBoughtMusicListAck(G2C_RequestBoughtMusicListAck packet)
	{
		if(IsProcessPacket(LIST_TYPE.MusicList) == false)
		{
			return;
		}

		if (packet.musicList.Count > 0)
		{
			MusicListData data = new MusicListData(0, packet.current_page, packet.musicList);
			if(mCurrentSubMenu == GlobalEnum.SubMenus.SORT_Title || mCurrentSubMenu == GlobalEnum.SubMenus.SORT_Artist)
			{			
				if(GlobalData.Instance.OptionMusicList)
				{
					m_MusicList.AddMusicList(data.mPage, data.mList, GetSortIsASC(), GlobalEnum.SubMenus.None);
				}
				else
				{
					if(!m_MusicList2.active)
					{
						m_MusicList.Deactive();
						m_MusicList2.Active(false);
					}
					m_MusicList2.AddMusicList(data.mPage, data.mList, GetSortIsASC(), GlobalEnum.SubMenus.None);
				}
			}			
			else if(GlobalData.Instance.OptionMusicList)
			{
				m_MusicList.AddMusicList(data.mPage, data.mList, true, GlobalEnum.SubMenus.None);
			}
			else
			{
				if(!m_MusicList2.active)
				{
					m_MusicList.Deactive();
					m_MusicList2.Active(false);
				}
				m_MusicList2.AddMusicList(data.mPage, data.mList, true, GlobalEnum.SubMenus.None);
			}
			m_MusicList.SetControlEnable(true);
			m_MusicList2.SetControlEnable(true);
		}
		else
		{
			mRequestEnable = false;
			Debug.Log(" mRequestEnable - " + mRequestEnable);
			if(packet.current_page == 1)
			{
				if(GlobalData.Instance.OptionMusicList)
				{
					m_MusicList.EmptyMusicList();
				}
				else
				{
					m_MusicList2.EmptyMusicList();
				}
			}
			if(!GlobalData.Instance.OptionMusicList)
			{
				m_MusicList2.RequestEndPage = true;
			}
		}
	}

	/// <summary>
	/// Hidden list ack; it is handled like the bought list, uncached, and an empty page closes the
	/// request gate.
	/// </summary>
	private void OnG2C_RequestHiddenMusicListAck(G2C_RequestHiddenMusicListAck packet)
	{
		if(IsProcessPacket(LIST_TYPE.MusicList) == false)
		{
			return;
		}

		if (packet.musicList.Count > 0)
		{
			MusicListData data = new MusicListData(0, packet.current_page, packet.musicList);  
			if(mCurrentSubMenu == GlobalEnum.SubMenus.SORT_Title || mCurrentSubMenu == GlobalEnum.SubMenus.SORT_Artist)
			{			
				if(GlobalData.Instance.OptionMusicList)
				{
					m_MusicList.AddMusicList(data.mPage, data.mList, GetSortIsASC(), GlobalEnum.SubMenus.None);
				}
				else
				{
					if(!m_MusicList2.active)
					{
						m_MusicList.Deactive();
						m_MusicList2.Active(false);
					}
					m_MusicList2.AddMusicList(data.mPage, data.mList, GetSortIsASC(), GlobalEnum.SubMenus.None);
				}
			}			
			else if(GlobalData.Instance.OptionMusicList)
			{
				m_MusicList.AddMusicList(data.mPage, data.mList, true, GlobalEnum.SubMenus.None);
			}
			else
			{
				if(!m_MusicList2.active)
				{
					m_MusicList.Deactive();
					m_MusicList2.Active(false);
				}
				m_MusicList2.AddMusicList(data.mPage, data.mList, true, GlobalEnum.SubMenus.None);
			}
			m_MusicList.SetControlEnable(true);
			m_MusicList2.SetControlEnable(true);
		}
		else
		{
			mRequestEnable = false;
			Debug.Log(" mRequestEnable - " + mRequestEnable);
			if(packet.current_page == 1)
			{
				if(GlobalData.Instance.OptionMusicList)
				{
					m_MusicList.EmptyMusicList();
				}
				else
				{
					m_MusicList2.EmptyMusicList();
				}
			}
			if(!GlobalData.Instance.OptionMusicList)
			{
				m_MusicList2.RequestEndPage = true;
			}
		}
	}

	/// <summary>
	/// Album songs ack. It always updates the player's coin values and caches the songs, then sends
	/// them either to the panel (m_bSendAlbumInfo false) or, as converted rows, to the list widget,
	/// matching whichever of RequestMusicInfo or RequestAlbumList sent the request.
	/// </summary>
	private void OnG2C_RequestMusicInfoListbyAlbumIDXAck(G2C_RequestMusicInfoListbyAlbumIDXAck packet)
	{
		Debug.LogError ("mycoin: "+packet.my_coin);
		MusicInfoData data = new MusicInfoData(packet.album_idx, packet.list);  
		BRIVONOR.Singleton<NetworkData>.Instance.Coin = packet.my_coin;
		BRIVONOR.Singleton<NetworkData>.Instance.CoinRechargeAt = packet.CoinRechargeAt;
		BRIVONOR.Singleton<NetworkData>.Instance.CoinRechargeAtNumCoin = packet.my_coin;
		mMusicInfoCached.Add(data);
		Debug.Log(string.Empty + packet.list.Count + " / / / " + m_MusicSelectBase.IsOpen());
		if(m_bSendAlbumInfo == false)
		{
			// Keeps the song the panel had selected across the reload.
			int selectedMusicIndex = m_MusicSelectBase.CurrentInfoIndex;
			m_MusicSelectBase.ClearMusicIndex();
			m_MusicSelectBase.SetMusicList(packet.album_idx, packet.list, OnPurchaseEnableHandler);
			m_MusicSelectBase.SelectAlbumList(selectedMusicIndex);
		}
		else
		{
			mMusicListBasic.Clear(); 
			
			List<_GetMusicInfo> msicList = new List<_GetMusicInfo>();

			Debug.Log("packet.list.Count - " + packet.list.Count);
			for(int i=0; i<packet.list.Count; i++)
			{
				_GetMusicInfo musicInfo = new _GetMusicInfo();
				musicInfo.album_artist_name = packet.list[i].music_artist_name;
				musicInfo.album_asset_idx = packet.list[i].album_asset_idx;
				musicInfo.album_idx = packet.album_idx;
				musicInfo.grade = packet.list[i].grade;
				musicInfo.is_album = false;
				musicInfo.is_hot = packet.list[i].is_hot;
				musicInfo.is_new = packet.list[i].is_new;
				musicInfo.is_perfect = false;
				musicInfo.level = packet.list[i].level;
				musicInfo.music_idx = packet.list[i].music_idx;
				musicInfo.purchase_type = packet.list[i].purchase_type;
				musicInfo.title = packet.list[i].title;

				musicInfo.isLocked = packet.list[i].isLockMusic;
				musicInfo.isUnLocked = packet.list[i].isUnlocked;

				msicList.Add(musicInfo);
			}

			Debug.Log("list.Count - " + msicList.Count);
			MusicListData musicListData = new MusicListData((byte)GlobalData.Instance.g_eRequestMusiclistBasicType, 0, msicList);  
			mMusicListBasic.Add(musicListData);
			if (mMusicListType == LIST_TYPE.MyAlbumList && m_isAlbumList == false)
			{
				m_MusicList.AddMusicList(0, msicList, true, GlobalEnum.SubMenus.None);
			}
			else if(GlobalData.Instance.OptionMusicList)
			{
				m_MusicList.AddMusicList(0, msicList, true, GlobalEnum.SubMenus.None);
			}
			else
			{
				if(!m_MusicList2.active)
				{
					m_MusicList.Deactive();
					m_MusicList2.Active(false);
				}
				m_MusicList2.AddMusicList(0, msicList, true, GlobalEnum.SubMenus.None);
			}
				
			msicList = null;
			m_MusicList.SetControlEnable(true);
			m_MusicList2.SetControlEnable(true);
		}
	}

	/// <summary>
	/// Called by the panel after a purchase. It updates the purchase type in the cached album songs
	/// so later cache hits show the new state; only the first matching song is changed, and nothing
	/// happens if the album or song is not cached.
	/// </summary>
	private void OnPurchaseEnableHandler(int _nAlbumIndex, int _nMusicIndex, byte _bPurchaseType)
	{
		byte keylevelType = GlobalData.Instance.GetKeyLevelType();
		foreach (MusicInfoData data  in mMusicInfoCached)
		{
			
			if (data.mAlbumIndex == _nAlbumIndex && data.mKeyLevelType == keylevelType)
			{
				foreach (_GetMusicInfobyAlbumIDX musicinfo  in data.mList)
				{
					if(musicinfo.music_idx == _nMusicIndex)
					{
						musicinfo.purchase_type = _bPurchaseType;
						return;
					}
				} 
			}
		}
	}
	
	/// <summary>
	/// My Album songs ack. It refreshes the open panel while keeping its selection, and in album
	/// song view redraws the widget, moving album context to m_MusicList2 if it has none.
	/// </summary>
	private void OnG2C_RequestMyAlbumMusicListAck(G2C_RequestMyAlbumMusicListAck packet)
	{
		MusicDetailInfoData data = new MusicDetailInfoData(packet.myalbum_idx, packet.musicList);  
		
		if(m_MusicSelectBase.IsOpen() == true)
		{
			int selectedMusicIndex = m_MusicSelectBase.CurrentInfoIndex;
			m_MusicSelectBase.ClearMusicIndex();
			m_MusicSelectBase.SetMyAlbumMusicList(packet.myalbum_idx, packet.musicList, OnPurchaseEnableHandler);
			m_MusicSelectBase.SelectAlbumList(selectedMusicIndex);
		}

		if(m_isAlbumList == true)
		{
			if(GlobalData.Instance.OptionMusicList)
			{
				m_MusicList.ResetSlideList();
				m_MusicList.AddMyalbumList(packet.myalbum_idx, packet.musicList);
			}
			else
			{
				if(!m_MusicList2.active)
				{
					m_MusicList.Deactive();
					m_MusicList2.Active(false);
				}
				if(m_MusicList2.MusicInfo == null || m_MusicList2.SelectAlbumIndex == -1)
				{
					m_MusicList2.SelectAlbumIndex = m_MusicList.SelectAlbumIndex;
					m_MusicList2.MusicInfo = m_MusicList.MusicInfo;
					m_MusicList.MusicInfo = null;
				}
				m_MusicList2.ClearList();
				m_MusicList2.AddMyalbumList(packet.myalbum_idx, packet.musicList);
				m_MusicList2.SetControlEnable(true);
			}
		}
	}


	/// <summary>
	/// Artist albums ack. It has no mode check, so it is drawn even if the mode changed meanwhile;
	/// pages are cached per artist, and an empty page closes the request gate.
	/// </summary>
	private void OnG2C_RequestAlbumListbyArtistnameIDXAck(G2C_RequestAlbumListbyArtistnameIDXAck packet)
	{
		if (packet.musicList.Count > 0)
		{

			AlbumByArtisData data = new AlbumByArtisData(packet.artist_name_idx, packet.current_page, packet.musicList);  
			
			mAlbumByArtisPagenation.Add(data);
			if(mCurrentSubMenu == GlobalEnum.SubMenus.SORT_Title || mCurrentSubMenu == GlobalEnum.SubMenus.SORT_Artist)
			{
				if(GlobalData.Instance.OptionMusicList)
				{
					m_MusicList.AddMusicList(data.mPage, data.mList, GetSortIsASC(), GlobalEnum.SubMenus.None); 
				}
				else
				{
					if(!m_MusicList2.active)
					{
						m_MusicList.Deactive();
						m_MusicList2.Active(false);
					}
					m_MusicList2.AddMusicList(data.mPage, data.mList, GetSortIsASC(), GlobalEnum.SubMenus.None); 
				}
			}
			else if(GlobalData.Instance.OptionMusicList)
			{
				m_MusicList.AddMusicList(data.mPage, data.mList, true, GlobalEnum.SubMenus.None); 
			}
			else
			{
				if(!m_MusicList2.active)
				{
					m_MusicList.Deactive();
					m_MusicList2.Active(false);
				}
				m_MusicList2.AddMusicList(data.mPage, data.mList, true, GlobalEnum.SubMenus.None); 
			}
			m_MusicList.SetControlEnable(true);
			m_MusicList2.SetControlEnable(true);
		}
		else
		{
			mRequestEnable = false;
			Debug.Log("OnG2C_RequestMusicListAck(G2C_RequestMusicListAck packet)");
			if(packet.current_page == 1)
			{
				if(GlobalData.Instance.OptionMusicList)
				{
					m_MusicList.EmptyMusicList();
				}
				else
				{
					m_MusicList2.EmptyMusicList();
				}
			}
			if(!GlobalData.Instance.OptionMusicList)
			{
				m_MusicList2.RequestEndPage = true;
			}
		}
	}


	/// <summary>
	/// My Album list ack. It always draws in m_MusicList and pads the list with empty slots so at
	/// least one free slot shows, up to 4 entries in total. For example, 0 albums get 2 slots with
	/// indices -1 and -2, 2 albums get one slot with -3, and 4 or more albums get none.
	/// </summary>
	private void OnG2C_RequestMyAlbumListAck(G2C_RequestMyAlbumListAck packet)
	{
        if (IsProcessPacket(LIST_TYPE.MyAlbumList) == false)
        {
            return;
        }

		Debug.Log("OnG2C_RequestMyAlbumListAck");
		
		m_MusicList.Deactive();
		m_MusicList2.Deactive();
		
		m_MusicList.Active(false);

		if (packet.albumList.Count < 1)
		{
			GlobalData.Instance.isExistMyAlbum = false;
		}
		else
		{
			GlobalData.Instance.isExistMyAlbum = true;
		}

		int listcount = (packet.albumList.Count==0)? 2:(packet.albumList.Count+1);
		listcount = (listcount>4)? 4:listcount;
		// GetRange makes a new list, so the placeholders do not change the packet's list.
		List<_GetMyAlbumInfo> getAlbumList = packet.albumList.GetRange(0, packet.albumList.Count);
		for(int i=getAlbumList.Count ; i<listcount ; i++)
		{
			_GetMyAlbumInfo info = new _GetMyAlbumInfo();
			// Negative indices mark empty slots and cannot collide with real album indices from
			// the server.
			info.myalbum_idx = (i+1)*-1;
			info.title = string.Empty;
			info.album_music_idx1 = -1;
			info.album_music_idx2 = -1;
			info.album_music_idx3 = -1;
			info.album_music_idx4 = -1;
			info.album_music_idx5 = -1;
			info.album_music_idx6 = -1;
			info.album_music_idx7 = -1;
			info.album_music_idx8 = -1;
			info.album_music_idx9 = -1;
			info.album_music_idx10 = -1;
			getAlbumList.Add(info);
		}
		
		m_MusicList.AddMyalbumList(1, getAlbumList, OnMyAlbumMusicAdded);
		
		// The list came in one response, so further requests are blocked until a menu is picked
		// again.
		mRequestEnable = false;	
		Debug.Log("mRequestEnable - " + mRequestEnable);
	}

	/// <summary>
	/// Sort page ack. The first response after FirstRequestMusicList uses the widget's initial-page
	/// overload and then asks for the pages on both sides. For example, if the initial letter lands
	/// on page 4, containers 2 and 4 are requested, which are pages 3 and 5; on page 1 only page 2
	/// is requested.
	/// </summary>
	private void OnG2C_RequestMusicListbySortAck(G2C_RequestMusicListbySortAck packet)
	{
		if(IsProcessPacket(LIST_TYPE.Sort) == false)
		{
			return;
		}

		if (packet.musicList.Count > 0)
		{
			if(mRequestIsFirst == true)
			{
				mRequestIsFirst = false;
				Debug.Log("First Request Type - " + mCurrentSubMenu.ToString());
				if(mCurrentSubMenu == GlobalEnum.SubMenus.SORT_Title || mCurrentSubMenu == GlobalEnum.SubMenus.SORT_Artist)
				{
					if(GlobalData.Instance.OptionMusicList)
					{
						m_MusicList.AddMusicList(true, (int)packet.current_page, packet.musicList, true, GetSortIsASC(), mCurrentSubMenu);
					}
					else
					{
						if(!m_MusicList2.active)
						{
							m_MusicList.Deactive();
							m_MusicList2.Active(false);
						}
						m_MusicList2.AddMusicList(true, (int)packet.current_page, packet.musicList, true, GetSortIsASC(), mCurrentSubMenu);
					}
				}
				else if(GlobalData.Instance.OptionMusicList)
				{
					m_MusicList.AddMusicList(true, (int)packet.current_page, packet.musicList, true, true, mCurrentSubMenu);
				}
				else
				{
					if(!m_MusicList2.active)
					{
						m_MusicList.Deactive();
						m_MusicList2.Active(false);
					}
					m_MusicList2.AddMusicList(true, (int)packet.current_page, packet.musicList, true, true, mCurrentSubMenu);
				}
				m_MusicList.SetControlEnable(true);
				m_MusicList2.SetControlEnable(true);

				if ((packet.current_page - 1) > 0)
                {
					RequestMusicList((int)(packet.current_page - 2));
				}

				RequestMusicList((int)packet.current_page);
			}
			else
			{
                if (mCurrentSubMenu == GlobalEnum.SubMenus.SORT_Title || mCurrentSubMenu == GlobalEnum.SubMenus.SORT_Artist)
				{
					if(GlobalData.Instance.OptionMusicList)
					{
						m_MusicList.AddMusicList((int)packet.current_page, packet.musicList, GetSortIsASC(), mCurrentSubMenu);
					}
					else
					{
						if(!m_MusicList2.active)
						{
							m_MusicList.Deactive();
							m_MusicList2.Active(false);
						}
						m_MusicList2.AddMusicList((int)packet.current_page, packet.musicList, GetSortIsASC(), mCurrentSubMenu);
					}
				}
                else if(GlobalData.Instance.OptionMusicList)
				{
					m_MusicList.AddMusicList((int)packet.current_page, packet.musicList, true, mCurrentSubMenu);
				}
				else
				{
					if(!m_MusicList2.active)
					{
						m_MusicList.Deactive();
						m_MusicList2.Active(false);
					}
					m_MusicList2.AddMusicList((int)packet.current_page, packet.musicList, true, mCurrentSubMenu);
				}
				m_MusicList.SetControlEnable(true);
				m_MusicList2.SetControlEnable(true);
			}
		}
		else
		{
			// An empty first page, or a page number of 0, shows an empty list.
			if(packet.current_page <= 1)
			{
				if(GlobalData.Instance.OptionMusicList)
				{
					m_MusicList.EmptyMusicList();
				}
				else
				{
					m_MusicList2.EmptyMusicList();
				}
			}
			if(!GlobalData.Instance.OptionMusicList)
			{
				m_MusicList2.RequestEndPage = true;
			}
		}
	}
	
	
	/// <summary>
	/// Keyword search ack. It is dropped outside search mode; results are not cached, so each page
	/// is asked for again when needed.
	/// </summary>
	private void OnG2C_RequestMusicListbyKeywordAck(G2C_RequestMusicListbyKeywordAck packet)
	{
		if(IsProcessPacket(LIST_TYPE.Search) == false)
		{
            return;
		}


		if (packet.musicList.Count > 0)
		{

			if(mCurrentSubMenu == GlobalEnum.SubMenus.SORT_Title || mCurrentSubMenu == GlobalEnum.SubMenus.SORT_Artist)
			{
				if(GlobalData.Instance.OptionMusicList)
				{
					m_MusicList.AddMusicList((int)packet.current_page, packet.musicList, GetSortIsASC(), GlobalEnum.SubMenus.None);
				}
				else
				{
					if(!m_MusicList2.active)
					{
						m_MusicList.Deactive();
						m_MusicList2.Active(false);
					}
					m_MusicList2.AddMusicList((int)packet.current_page, packet.musicList, GetSortIsASC(), GlobalEnum.SubMenus.None);
				}
			}
			else if(GlobalData.Instance.OptionMusicList)
			{
				m_MusicList.AddMusicList((int)packet.current_page, packet.musicList, true, GlobalEnum.SubMenus.None);
			}
			else
			{
				if(!m_MusicList2.active)
				{
					m_MusicList.Deactive();
					m_MusicList2.Active(false);
				}
				m_MusicList2.AddMusicList((int)packet.current_page, packet.musicList, true, GlobalEnum.SubMenus.None);
			}
			
			m_MusicList.SetControlEnable(true);
			m_MusicList2.SetControlEnable(true);
		}
		else
		{
			if(packet.current_page == 1)
			{
				if(GlobalData.Instance.OptionMusicList)
				{
					m_MusicList.EmptyMusicList();
				}
				else
				{
					m_MusicList2.EmptyMusicList();
				}
			}
			if(!GlobalData.Instance.OptionMusicList)
			{
				m_MusicList2.RequestEndPage = true;
			}
		}
	}


	/// <summary>
	/// Reply to adding a song to a My Album. Input is unblocked whatever the result; only return
	/// code 0 goes on.
	/// </summary>
	private void OnG2C_SetMyAlbumMusicListAck(G2C_SetMyAlbumMusicListAck packet)
	{
		GUI_Main.Instance.BlockInput(false, null);
		if(packet.return_code != 0)
		{
			return;
		}

		OnMyAlbumMusicAdded();
	}
	
	/// <summary>
	/// Also passed as the callback to AddMyalbumList. Once a song has been added, it leaves the
	/// add-favorite view through the back logic, which pops the saved PrevData.
	/// </summary>
	private void OnMyAlbumMusicAdded()
	{
		if(mCurrentMainMenu == GlobalEnum.MainMenus.SELECTMUSIC_AddFavorite)
		{
			OnBackButtonClicked();
		}
	}

	/// <summary>
	/// Lets an ack through only when it matches the current mode; otherwise both widgets stop their
	/// loading state so a stale reply cannot leave a spinner running.
	/// </summary>
	private bool IsProcessPacket(LIST_TYPE _eListType)
	{
		if (mMusicListType != _eListType)
        {
            m_MusicList2.EndLoading();
            m_MusicList.EndLoading();
            return false;
        }

		return true;
	}
	/// <summary>
	/// Chooses the normal or lock panel and initializes it. The swap takes effect for every later
	/// panel call, and Initialize keeps the choice because it only sets a default when the field is
	/// null.
	/// </summary>
	public void LockEnable(bool _enable)
	{
		if (_enable)
			m_MusicSelectBase = m_MusicSelectLock;
		else
			m_MusicSelectBase = m_MusicSelect;

		m_MusicSelectBase.Initialize();
		
		m_MusicSelectBase.mContents = this;
	}
}
