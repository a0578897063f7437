/*
 * Runs the song detail view: a scroll list of detail rows, whose layout depends on the song's
 * purchase type, that slides in and out. Active stores the album and song, blocks input on the
 * main and sub menus, builds or reconciles the rows, activates each row and slides the view in.
 * When the slide ends, the rows are notified, a detail request is sent and input is restored. The
 * reply, handled only while the view is enabled, is passed to every row. Removed rows are parked
 * under the pool object, keyed by detail type, and reused when that type is needed again instead
 * of loading a new prefab. m_lstDetailItem is kept in the same order as the scroll list, so
 * indexes match between the two.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MusicDetail : UnityBehaviour
{
	private const string DETAILITEM_RESOURCE_PATH = "MusicList";
	private const string DETAILITEM_TAIL = "_DetailItem";

	// 일반곡
	public GlobalEnum.DetailInfoItems[] DETAIL_DEFAULT = new GlobalEnum.DetailInfoItems[0];

	// 다운로드곡
	public GlobalEnum.DetailInfoItems[] DETAIL_PURCHASE = new GlobalEnum.DetailInfoItems[0];

	// 상세 아이템 스크롤리스트 객체
	public UIScrollList m_ScrollList;
	/// <summary>
	/// Holds the DetailItemBase of each scroll list item, at the same index the item has in the
	/// list.
	/// </summary>
	private List<DetailItemBase> m_lstDetailItem = new List<DetailItemBase>();

	// 스크롤리스트 객체 풀
	public GameObject m_objListItemPool;
	/// <summary>
	/// Detached list items keyed by detail type, so the pool holds at most one item per type; an
	/// item is taken out again when its type is added back.
	/// </summary>
	private Dictionary<GlobalEnum.DetailInfoItems, UIListItem> m_dctPrefab = new Dictionary<GlobalEnum.DetailInfoItems, UIListItem>();

	private int mAlbumIndex;  // 선정된 앨범의 인덱스
	private _GetMusicInfobyAlbumIDX mMusicInfo;  // 메인뷰에 상세 정보에 사용될 곡 정보
	private Vector3 mDefPosition;  // 최초 위치
	private bool mNeedRefresh;
	private bool mIsOpen;

	[HideInInspector]
	public MenuContentsBase mContents;

	protected override void DoOnEnable()
	{
		// The ack handler is registered only while the view is enabled, so a reply that arrives
		// while it is disabled reaches no row.
		NetworkHandler.Instance.Add_G2C_Handler<G2C_RequestMusicDetailInfoAck>(OnG2C_RequestMusicDetailInfoAck);
	}
	
	protected override void DoOnDisable()
	{
		NetworkHandler.Instance.Remove_G2C_Handler<G2C_RequestMusicDetailInfoAck>(OnG2C_RequestMusicDetailInfoAck);		
	}

	protected override void DoOnDestroy()
	{
		base.DoOnDestroy();
		m_lstDetailItem.Clear();
		m_dctPrefab.Clear();
	}

	public bool IsOpen()
	{
		return mIsOpen;
	}	

	// 상세뷰 On
	public void Active(int albumIndex, _GetMusicInfobyAlbumIDX musicInfo)
	{
		Debug.Log("MusicDetail::Active()");

		mIsOpen = true;

		// The position at open time becomes the slide origin and the place the view returns to
		// after closing.
		mDefPosition = this.transform.position;

		// 앨범 인덱스, 곡 정보 비교
		if (mAlbumIndex == albumIndex &&
		    mMusicInfo != null && mMusicInfo.music_idx == musicInfo.music_idx)
		{
			// mNeedRefresh records whether the album or song changed since the last open; the
			// stored album and song are replaced only on a change.
			mNeedRefresh = false;
		}
		else
		{
			mNeedRefresh = true;
			mAlbumIndex = albumIndex;
			mMusicInfo = musicInfo;
		}

		// Menu input stays off until a slide animation ends, and both end handlers turn it back
		// on.
		mContents.mMainMenuInstance.EnableInputAll(false);
		mContents.mSubMenuInstance.EnableInputAll(false);

		// 리스트 생성
		if (m_ScrollList.Count == 0)
		{
			// The first open, while the list is empty, rescales and sorts every GUI object of the
			// view.
			List<GameObject> gos = new List<GameObject>();
			EZCamera.GetAllGUIObject(gameObject, ref gos, false);
			EZCamera.Rescale(ref gos);
			EZCamera.Sort();
		}

		
		if (mMusicInfo != null)
		{
			CreateScrollListItem();
			EZCamera.Sort();
		}
		
		if (m_objListItemPool.active)
		{
			m_objListItemPool.SetActiveRecursively(false);
		}
			
		foreach (DetailItemBase item in m_lstDetailItem)
		{
			item.Active(mMusicInfo);
		}
			
		ScreenInOut(true, false);
	}

	private void CreateScrollListItem()
	{
		GlobalEnum.DetailInfoItems[] DETAIL_INFO;

		byte purchageType = mMusicInfo.purchase_type;
		// Purchase types 0, 6 and 7 use the default layout and every other type uses the purchase
		// layout, the same split MusicInfo uses to hide its buy button.
		if (purchageType == 0 || purchageType == 6 || purchageType == 7)
		{
			DETAIL_INFO = DETAIL_DEFAULT; 
		}
		else
		{
			DETAIL_INFO = DETAIL_PURCHASE; 
		}

		int Count = DETAIL_INFO.Length;
		if (m_ScrollList.Count == 0)
		{
			for (int i = 0; i < Count; i++)
			{
				AddScrollList(DETAIL_INFO[i], i);
			}
		}
		else
		{
			// Existing rows are compared with the wanted layout one index at a time. A matching
			// row stays and a missing row is added. At a differing row, every row from there to
			// the end goes to the pool before the wanted row is inserted. For example, rows A,B,C
			// against a wanted A,D keep A, then pool C and B and add D at index 1.
			for( int i = 0; i < Count; i++ )
			{
				UIListItem trItem = (UIListItem) m_ScrollList.GetItem(i);
				if( trItem == null)
				{
					AddScrollList(DETAIL_INFO[i], i);
					continue;
				}
				
				if( (GlobalEnum.DetailInfoItems)trItem.Data == DETAIL_INFO[i] )
				{
					continue;
				}
				
				int nItemCount = m_ScrollList.Count;
				if( i < nItemCount )
				{
					for( int n = nItemCount - 1; n >= i; n-- )
						RemoveScrollList(n);
				}
				
				AddScrollList(DETAIL_INFO[i], i);
			}
		}
	}

	private DetailItemBase AddScrollList(GlobalEnum.DetailInfoItems _eDetailItem, int _nIndex)
	{
		UIListItem listItem;
		
		if ( m_dctPrefab.ContainsKey(_eDetailItem) )
		{
			// A pooled item of this type is reinserted and removed from the pool, so its prefab is
			// not loaded again.
			listItem = m_dctPrefab[_eDetailItem];
			m_ScrollList.InsertItem(listItem, _nIndex);
			m_dctPrefab.Remove(_eDetailItem);
		}
		else
		{
			// The prefab path is the resource folder, then the enum name, then the suffix, so a
			// type named X loads MusicList/X_DetailItem.
			string itemName = string.Format("{0}{1}", _eDetailItem.ToString(), DETAILITEM_TAIL);
			
			GameObject prefab = GUI_Base.PrefabLoad(string.Format("{0}/{1}", DETAILITEM_RESOURCE_PATH, itemName));
			
			listItem = (UIListItem) m_ScrollList.CreateItem(prefab, _nIndex);
			
			// The detail type stored in Data is what reconciliation compares and what
			// RemoveScrollList uses as the pool key.
			listItem.Data = _eDetailItem;
			
			// 복장 HD 감안
			// 모든 옵젝트 조회
			List<GameObject> gameObjects = new List<GameObject>();
			EZCamera.GetAllGUIObject(listItem.gameObject, ref gameObjects, false);
	
			// On non-HD displays, sprites with a texture switch to half-size textures before the
			// item is rescaled and sized.
			if (!GlobalData.IsHD())
			{
				for(int i = 0; i < gameObjects.Count; ++i)
				{
					SimpleSprite sprite = gameObjects[i].GetComponent<SimpleSprite>();
					if (sprite != null && sprite.renderer.material.mainTexture != null)
					{
							sprite.IsHalfTexture = true;
					}
				}
			}
			EZCamera.Rescale(ref gameObjects);
			
			listItem.CalcSize();
			prefab = null;
		}
		
		DetailItemBase item = listItem.GetComponent<DetailItemBase>();
		item.nItemIndex = _nIndex;
		// Rows get these handlers so they can add, remove or swap rows themselves, and both lists
		// stay in step.
		item.OnAddHandler = AddScrollList;
		item.OnRemoveHandler = RemoveScrollList;
		item.OnSwitchHandler = SwitchScrollList;
		m_lstDetailItem.Insert(_nIndex, item);
		
		return item;
	}

	
	private void RemoveScrollList(int _nIndex)
	{
		// The item is fetched before removal so it can be parked under the pool object and filed
		// under its detail type.
		UIListItem removeItem = (UIListItem) m_ScrollList.GetItem(_nIndex);
		m_ScrollList.RemoveItem(_nIndex, false);
		m_lstDetailItem.RemoveAt(_nIndex);
		removeItem.transform.parent = m_objListItemPool.transform;
		m_dctPrefab.Add( (GlobalEnum.DetailInfoItems) (int) removeItem.data, removeItem);
	}
	
	
	private DetailItemBase SwitchScrollList(int _nRemoveIndex, GlobalEnum.DetailInfoItems _eAddItem)
	{
		// The new row is inserted after the old one and then the old one is removed, so the new
		// row ends up at the old index. For example, switching row 2 inserts at 3 and removes 2,
		// and the new row becomes row 2; that is why its index is reset.
		DetailItemBase item = AddScrollList(_eAddItem, _nRemoveIndex + 1);
		RemoveScrollList(_nRemoveIndex);
		item.nItemIndex = _nRemoveIndex;
		EZCamera.Sort();
		return item;
	}

	// 상세뷰를 닫는다.
	public void Deactive()
	{
		// Closing a view that is already closed does nothing, so rows are not deactivated twice.
		if (!mIsOpen)
		{
			return;
		}
		
		mIsOpen = false;

		foreach (DetailItemBase item in m_lstDetailItem)
		{
			item.DeActive();
		}
		
		ScreenInOut(false, false);
	}

	// 상세뷰 열고 닫기
	public void ScreenInOut(bool screenIn, bool bLeft)
	{
		EZAnimation.CompletionDelegate CompleteDelegate = null;

		if (screenIn)  // 열기
		{
			// 초기화
			m_ScrollList.ScrollListTo(0.0f);

			// 오브젝트 활성화
			gameObject.SetActiveRecursively(true);
				
			// 스크롤 리스트 아이템 풀 비활성화
			m_objListItemPool.SetActiveRecursively(false);
			
			// The open path resets the list to the top, activates the view and keeps the pool
			// object inactive before sliding in.
			CompleteDelegate = OnActiveAnimEnd;
		}
		else  // 닫기
		{
			CompleteDelegate = OnDeactiveAnimEnd;
		}
		
		// 화면 인-아웃 애니메이션
		if (GlobalData.Instance.CurrentDisplay == ScreenOrientation.Portrait)
		{
			// In portrait the first direction argument carries the slide, and in landscape the
			// second one does. bLeft picks -1 instead of 1. Both cases run a linear 0.3 second
			// animation that starts from the stored default position.
			AnimateScreenInOut.Do(gameObject,
			                      bLeft ? -1.0f : 1.0f, 0.0f,
			                      screenIn,
			                      mDefPosition,
			                      ContentsControl.CONTENT_SIZE,
			                      EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear),
			                      0.3f, 0, null, CompleteDelegate);	
		}
		else
		{
			AnimateScreenInOut.Do(gameObject,
			                      0.0f, bLeft ? -1.0f : 1.0f,
			                      screenIn,
			                      mDefPosition,
			                      ContentsControl.CONTENT_SIZE,
			                      EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear),
			                      0.3f, 0, null, CompleteDelegate);
		}
	}
	
	// 활성화 애니메이션 종료
	private void OnActiveAnimEnd(EZAnimation anim)
	{
		// 곡 정보 및 상세정보 갱신
		if (mMusicInfo != null && mAlbumIndex > 0)
		{
			// Rows are notified and details requested only when a song is set and the album index
			// is above zero; otherwise only a warning is logged.
			foreach (DetailItemBase item in m_lstDetailItem)
			{
				item.OnActiveAnimEnd(mMusicInfo);
			}
			OnC2G_RequestMusicDetailInfo();
		}
		else
		{
			Debug.LogWarning("Invalid Music Info");
		}

		// Input comes back on whether or not the song was valid.
		mContents.mMainMenuInstance.EnableInputAll(true);
		mContents.mSubMenuInstance.EnableInputAll(true);
	}
	
	// 비활성화 애니메이션 종료
	private void OnDeactiveAnimEnd(EZAnimation anim)
	{
		// 원위치
		transform.position = mDefPosition;

		// 오브젝트 비활성화
		gameObject.SetActiveRecursively(false);

		// By this point the view is back at its default position and inactive; rows are then
		// notified and their text cleared.
		mContents.mMainMenuInstance.EnableInputAll(true);
		mContents.mSubMenuInstance.EnableInputAll(true);

        foreach (DetailItemBase item in m_lstDetailItem)
        {
            item.OnDeActiveAnimEnd();
        }

		// 텍스트 초기화
		ClearText();
	}
	
	public void OnC2G_RequestMusicDetailInfo()
	{
		C2G_RequestMusicDetailInfo packet = new C2G_RequestMusicDetailInfo();
		// The request carries the current album, the current song and the player's key level type.
		// mMusicInfo must be set here, which OnActiveAnimEnd checks before it calls this.
		packet.album_idx = mAlbumIndex;
		packet.music_idx = mMusicInfo.music_idx;
		packet.key_level_type = GlobalData.Instance.GetKeyLevelType();
		Network.Instance.SendPacket(packet);
	}

    private void OnG2C_RequestMusicDetailInfoAck(G2C_RequestMusicDetailInfoAck packet)
    {
		// Old text is cleared before each row fills itself from the reply.
		ClearText();
       	foreach (DetailItemBase item in m_lstDetailItem)
       	{
            item.OnRequestMusicDetailInfoAck(packet);
       	}
    }

	private void ClearText()
	{
		foreach (DetailItemBase item in m_lstDetailItem)
		{
			item.CleanUp();
		}
	}
	
	public void ScrollRepostionToRanker()
	{
		// The target scroll fraction depends on which layout is shown, and the layout is
		// recognised by whether the row count equals the default layout's length.
		if( m_ScrollList.Count == DETAIL_DEFAULT.Length)
		{
			m_ScrollList.ScrollListTo(0.616f);
		}
		else
		{
			m_ScrollList.ScrollListTo(0.68f);
		}
	}
}
