/*
 * Shows one song at a time from the inherited song list. The prev and next buttons move the index,
 * spin the panel and refresh the details when the spin ends. UpdateMusicInfo is the central
 * refresh: it settles the index, chooses demo mode by comparing coins with the song's cost and the
 * ticket flags, and fills the texts, grade, purchase panel and ranking panel. Play and store both
 * copy the screen state into a SavedData for the play handler before handing off to loading or the
 * store. A purchase reply updates coins and gems, rewrites the current song's purchase type and
 * cost, and shows a thank-you alert.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// 음악선택 화면
public class MusicSelect : MusicSelectBase
{
	// 포인트 젬 구매 패널
	public CashPanel m_PointGemPanel;
	// 랭킹 패널
	public RankingPanel m_RankingPanel;
	// 게임에 관한 간단한 정보
	public GameObject m_DetailInfo = null;
	// 닫기 버튼
	public UIButton m_CloseBtn = null;
	// 아티스트 이름
	public FT_Text m_ArtistText = null;
	// 레벨
	public FT_Text m_LevelText = null;
	// 최고점수
	public FT_Text m_BestScoreText = null;
	// 이전 버튼
	public UIButton m_PrevBtn = null;
	// 다음 버튼
	public UIButton m_NextBtn = null;
	// 게임 시작 / 악보 다운로드 버튼
	public UIButton m_PlayBtn = null;
	// 젬 & 코인 구매
	public UIButton m_StoreBtn = null;
	// 현재 곡 이름 - 데모 버전에서는 생짜로 다 넣는다
	public FT_Text m_TitleText = null;
	/// <summary>
	/// Cost text. It shows with the coin icon when the cost is above zero, gives way to the FREE
	/// sprite at zero, and shows "-" for purchase types 6 and 7.
	/// </summary>
	public FT_Text m_PayCashText = null;
	// 비용 (FREE)
	public SimpleSprite m_PayCashFree = null;
	// 코인 아이콘
	public PackedSprite m_CoinIcon = null;
	/// <summary>
	/// Grade sprite, hidden in Initialize and shown again by every UpdateMusicInfo.
	/// </summary>
	public PackedSprite m_grade = null;
	// 데모재생 아이콘 스프라이트
	public PackedSprite m_DemoIcon = null;
	// 닫기 버튼 눌린 뒤 화면 Close 까지 구매 관련 버튼들 블럭
	bool mBlockClicked = false;
	
	/// <summary>
	/// Hooks each button to its handler and keeps OnStoreClick in mStoreClick. The UIButton on this
	/// object is also hooked to OnCloseClicked, so clicking the screen body closes it. The demo
	/// icon and store button start hidden until UpdateMusicInfo decides.
	/// </summary>
	public override void Initialize()
    {
        mBlockClicked = false;
		m_CloseBtn.SetValueChangedDelegate(OnCloseClicked);
		m_PrevBtn.SetValueChangedDelegate(OnPrevClicked);
		m_NextBtn.SetValueChangedDelegate(OnNextClicked);
		m_PlayBtn.SetValueChangedDelegate(OnPlayClicked);
		m_StoreBtn.SetValueChangedDelegate(OnStoreClick);
		mStoreClick = OnStoreClick;
		

		m_grade.gameObject.active = false;

		m_DemoIcon.Hide( true );
		m_StoreBtn.gameObject.SetActiveRecursively( false );
		UIButton btn = this.gameObject.GetComponent<UIButton>();
		btn.SetValueChangedDelegate(OnCloseClicked);
		mbDefPosition = true;

        // The ranking panel's detail callback is wired only when the parent carries a
        // MusicListContents.
        MusicListContents gui = this.transform.parent.GetComponent<MusicListContents>();
        if (gui != null)
        {
            m_RankingPanel.OnDetailInfo = gui.DoMusicDetailInfoToRanker;
        }

    }

	// 닫기 버튼 클릭
	void OnCloseClicked( IUIObject obj )
    {
		// Clicks are ignored until both menu flags are set and the screen is open. The close sound
		// and close handler run only after Close.
		if (mMainMenuDone == false || mSubMenuDone == false)
			return;

        if (mIsOpen == false)
			return;
        
        Close();

        PB_Audio.PlaySound(m_closeSoundName);

        if (mOnCloseClickedHandler != null)
            mOnCloseClickedHandler();
    }
	
	// 이전버튼 클릭
	void OnPrevClicked ( IUIObject obj )
    {
		// Moves back only when not on the first song. The details refresh at once, the panel turns
		// 360 degrees over 0.5 s, and the detail block stays hidden until onFlipAnimationEnded
		// shows it and refreshes again.
		if (mCurrentInfoIndex > 0){
            PB_Audio.PlaySound(m_slideSoundName);
			mCurrentInfoIndex--;
			UpdateMusicInfo();
			AnimateRotation.Do( m_Panel, EZAnimation.ANIM_MODE.By, Vector3.zero,
				new Vector3( 0.0f, 360.0f, 0.0f ), 
				EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.CubicEaseInOut), 0.5f, 0.0f, null, onFlipAnimationEnded );
			m_DetailInfo.SetActiveRecursively( false );
		}
    }
	
	// 다음버튼 클릭
	void OnNextClicked ( IUIObject obj )
    {
		// Uses -360 degrees so the spin runs the other way. The button itself is shown only when
		// UpdateMusicInfo finds another song after the current one.
		if (mCurrentInfoIndex < mMusicList.Count){

             PB_Audio.PlaySound(m_slideSoundName);
			mCurrentInfoIndex++;
			UpdateMusicInfo();
			AnimateRotation.Do( m_Panel, EZAnimation.ANIM_MODE.By, Vector3.zero,
				new Vector3( 0.0f, -360.0f, 0.0f ), 
				EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.CubicEaseInOut), 0.5f, 0.0f, null, onFlipAnimationEnded );

			m_DetailInfo.SetActiveRecursively( false );
		}
    }
	
	// 플레이 버튼 클릭
	void OnPlayClicked(int btnIndex, PopupControl.Kind popupKind)
    {
        // Popup-callback form. Closing the chip advice popup re-enters the play path with a null
        // sender.
        OnPlayClicked(null);
    }
	void OnPlayClicked ( IUIObject obj )
    {
		// Set further down once a play starts and cleared only by OnLoadingCanceled or Initialize,
		// so repeated presses don't start a second load.
		if (mBlockClicked) return;

		if (mCurrentInfoIndex < 0 || mCurrentInfoIndex >= mMusicList.Count)
        {
            Debug.LogWarning("OnPlayClicked : invalid current music info index:" + mCurrentInfoIndex + " count:" + mMusicList.Count);
            return;
        }

		// While IsShowFreeChip is set, play only shows the chip advice popup and stops.
		if( GlobalData.Instance.IsShowFreeChip == true )
		{
			PopupBackground pb = GUI_Main.Instance.Popup( PopupControl.Kind.ChipAdivce, OnPlayClicked );
			pb.EnableBackgroundTranslate( true );
			return;
		}
        
        PB_Audio.PlaySound(m_startSoundName);
        
        MusicInfoData data = mMusicList[mCurrentInfoIndex];
        
		// 코인이 없고 무료서비스기간도 아니면 데모 버젼
		if( BRIVONOR.Singleton<NetworkData>.Instance.Coin < data.MusicInfo.purchase_cash_cost )
		{
			if( GUI_Main.Instance.IsTicketTime == true || GUI_Main.Instance.IsEventTicketTime == true )
			{
				Debug.Log("!@#(!@*#$!(@$*!@(*$!(*@$(!*$(!*@$!");
				GlobalData.Instance.IsDemoPlay = false;
			}
			else
			{
				GlobalData.Instance.IsDemoPlay = true;
			}
		}
		else if( BRIVONOR.Singleton<NetworkData>.Instance.GEM < GlobalData.Instance.GemCountOfChip )
		{
			GlobalData.Instance.ChipActiveSelected		= GlobalEnum.CHIP.None;
			GlobalData.Instance.ChipPassiveSelected		= GlobalEnum.CHIP.None;
			GlobalData.Instance.ChipPatternSelected		= GlobalEnum.CHIP.None;
		}
		else
		{
			GlobalData.Instance.IsDemoPlay = false;
		}

        // 중복 차단
		mBlockClicked = true;

        // Keeps the list order, so mCurrentInfoIndex passed to MusicLoadingActive points at the
        // same song.
        List<_GetMusicInfobyAlbumIDX> musics = new List<_GetMusicInfobyAlbumIDX>();
        for (int i = 0; i < mMusicList.Count; i++)
        {
            musics.Add(mMusicList[i].MusicInfo);
        }

        // 음악선택 화면 상태 저장
        SavedData savedData = new SavedData();
        // GetRange(0, Count) makes a new list holding the same entries, so later adds or removes
        // on mMusicList don't change the snapshot.
        savedData.mSavedMusicList = mMusicList.GetRange(0, mMusicList.Count);
		savedData.mSavedCurrentInfoIndex = mCurrentInfoIndex;
        savedData.mSavedAlbumIndex = mAlbumIndex;
        savedData.mSavedAnimPosition = mAnimPosition;
		savedData.bIsAlbum = m_bIsAlbum;
		savedData.nMusicIndex = m_nMusicIndex;

        if (mOnMusicPlayHandler != null)
            mOnMusicPlayHandler(savedData);

		// 선곡화면에서 선택한 곡의 리듬타입 판별
		GlobalData.Instance.g_NowPlayData.Clear();
		
		// OnLoadingCanceled is the cancel callback; it lifts the click block.
		GUI_Main.Instance.MusicLoadingActive(musics, data.AlbumIndex, mCurrentInfoIndex, OnLoadingCanceled);

		// 게임 시작하면 팝콘 광고창 내림
		if( BRIVONOR.Singleton<NetworkData>.Instance.ADPopcorn == true )
		{
			PBN_AD_Helper.Instance.CloseAD( PBN_AD_Helper.eType.Popcorn );
		}
    }
	
	// 매장 호출
	void OnStoreClick ( IUIObject _Obj )
	{
		// Takes the same state snapshot as the play path, but with no click block and no demo
		// check. The flag records that the store was opened from this screen.
		GlobalData.Instance.g_SelectedStoreAtMusicSelect	= true;

		List<_GetMusicInfobyAlbumIDX> musics	= new List<_GetMusicInfobyAlbumIDX>();
		for( int i=0; i < mMusicList.Count; ++i )
		{
			musics.Add( mMusicList[i].MusicInfo );
		}

		// 음악선택 화면 상태 저장
		SavedData savedData			= new SavedData();
		savedData.mSavedMusicList	= mMusicList.GetRange(0, mMusicList.Count);
		savedData.mSavedCurrentInfoIndex = mCurrentInfoIndex;
		savedData.mSavedAlbumIndex	= mAlbumIndex;
		savedData.mSavedAnimPosition	= mAnimPosition;
		savedData.bIsAlbum			= m_bIsAlbum;
		savedData.nMusicIndex		= m_nMusicIndex;

		if( mOnMusicPlayHandler != null )
			mOnMusicPlayHandler(savedData);

		// Opens the store at the menu and submenu currently stored in GlobalData.
		GUI_Main.Instance.ActiveStoreGUI( GlobalData.Instance.g_eSelectedStoreMainmenu, GlobalData.Instance.g_eSelectedStoreSubmenu );
	}
	
	// 로딩화면에서 취소 눌렀을 때
    void OnLoadingCanceled()
    {
		// Lets play be pressed again and resumes the main BGM.
		mBlockClicked = false;
        GUI_Main.Instance.PlayMainBGM(true);
    }

	// 곡 구매 완료 후 갱신
	public void RefreshSelectData( MusicSelectBase.deleagteCloseClickedHandler closeHandler )
	{
		// After a purchase, an empty list closes the screen and calls the given handler. Otherwise
		// it resets to the first song, spins and refreshes.
		if( mMusicList.Count == 0 )
		{
             Close();

            closeHandler();
		}
		else
		{
			mCurrentInfoIndex	= 0;
			
             PB_Audio.PlaySound(m_slideSoundName);
			
			UpdateMusicInfo();
			AnimateRotation.Do( m_Panel, EZAnimation.ANIM_MODE.By, Vector3.zero,
				new Vector3( 0.0f, -360.0f, 0.0f ), 
				EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.CubicEaseInOut), 0.5f, 0.0f, null, onFlipAnimationEnded );

			m_DetailInfo.SetActiveRecursively( false );
		}
	}

	// 음악선택 창 열림
	public override void Active( int albumIndex, Vector3 position, MusicSelectBase.delegateRequestInfo requestHandler,
								MusicSelectBase.deleagteCloseClickedHandler closeHandler, MusicSelectBase.delegateOnMusicPlay playHandler,
								bool _bIsAlbum, int _nMusicIndex, bool bWaitMainMenuActive, bool bWaitSubMenuActive )
    {
        // A second Active while already open is ignored.
        if (mIsOpen == true)
			return;

		base.Active( albumIndex, position, requestHandler, closeHandler, playHandler,
					_bIsAlbum, _nMusicIndex, bWaitMainMenuActive, bWaitSubMenuActive  );
		
		// The detail block stays hidden until ActiveDetail or the end of a flip shows it. The cash
		// panel is given UpdateInfoInCashPannel as its callback.
		m_DetailInfo.SetActiveRecursively( false );
		
		// 구매 버튼 관련 패널 초기화
		m_PointGemPanel.Active( UpdateInfoInCashPannel );
		
		Debug.Log("B");
    }

	// 상세 정보 완전히 표시
	public override void ActiveDetail()
	{
		// With no songs, the title shows the NOMUSIC text and the detail block stays hidden.
		m_LoadingDetailIndicator.StopAnim();
		m_LoadingDetailIndicator.gameObject.active = false;

		if( mMusicList.Count <= 0 )
		{
			m_TitleText.SetText( GlobalData.GetString( StringDataEnum.UITEXT.NOMUSIC ) );
			m_TitleText.gameObject.active = true;
		}
		else
		{
			m_DetailInfo.SetActiveRecursively( true );
			UpdateMusicInfo();
		}
    }

    public override void UpdateMusicInfo()
    {
		// An out-of-range index leaves the whole display unchanged.
		if (mCurrentInfoIndex < 0 || mCurrentInfoIndex >= mMusicList.Count)
            return;

        // Single-song mode: prev and next are hidden and the index jumps to the entry whose
        // music_idx matches. Example: songs 10, 20, 30 with m_nMusicIndex 20 give index 1. If
        // nothing matches, the index stays as it is.
        if (m_bIsAlbum == false && m_nMusicIndex != -1)
            {
                m_PrevBtn.gameObject.active = false;
                m_NextBtn.gameObject.active = false;

                for (int i = 0, cnt = mMusicList.Count; i < cnt; ++i)
                {
                    if (mMusicList[i].MusicInfo.music_idx == m_nMusicIndex)
                    {
                        mCurrentInfoIndex = i;
                        break;
                    }
                }
            }
        else
        {
            if (mMusicList.Count > 1)
            {
                // Example with 3 songs: at index 0 prev is hidden and next shown; at index 2 next
                // is hidden.
                m_PrevBtn.gameObject.active = 	(mCurrentInfoIndex - 1) < 0 ? false : true;
                m_NextBtn.gameObject.active = 	(mCurrentInfoIndex + 1) < mMusicList.Count ? true : false;
            }
            else
            {
                m_PrevBtn.gameObject.active = false;
                m_NextBtn.gameObject.active = false;
            }
        }
        
        MusicInfoData	data = mMusicList[mCurrentInfoIndex];

		// 코인이 없고 무료서비스기간도 아니면 데모 버젼
		if( BRIVONOR.Singleton<NetworkData>.Instance.Coin < data.MusicInfo.purchase_cash_cost
			&& GUI_Main.Instance.IsTicketTime == false && GUI_Main.Instance.IsEventTicketTime == false )
		{
			m_DemoIcon.Hide( false );
			m_StoreBtn.gameObject.SetActiveRecursively( true );
			GlobalData.Instance.IsDemoPlay = true;
		}
		else
		{
			m_DemoIcon.Hide( true );
			m_StoreBtn.gameObject.SetActiveRecursively( false );
			GlobalData.Instance.IsDemoPlay = false;
		}

		_GetMusicInfobyAlbumIDX	musicInfo	= data.MusicInfo;

		m_ArtistText.SetText( musicInfo.music_artist_name );
		m_LevelText.SetText( "" + musicInfo.level );
        m_TitleText.SetText( musicInfo.title );
		
		// Defaults for a paid song, which the free and purchase-type branches below may override.
		m_CoinIcon.gameObject.active	= true;	
		m_PayCashText.gameObject.active	= true;
		m_PayCashFree.gameObject.active	= false;

		// 랭킹 정보
		if (musicInfo.ranker_best_score != 0)
			m_BestScoreText.SetText( "" + musicInfo.ranker_best_score );
		else
			m_BestScoreText.SetText( "-" );

		// 비용 텍스트
		if( musicInfo.purchase_cash_cost > 0 )
		{
			// Shows the cost with comma grouping.
			m_PayCashText.SetText( DRATERIA_Text.ConvertNumberTo3DigitComma( musicInfo.purchase_cash_cost ) );
		}
		else
		{
			m_PayCashText.gameObject.active = false;
			m_PayCashFree.gameObject.active = true;
			m_CoinIcon.gameObject.active = false;
		}

		// 등급 정보

		m_grade.gameObject.active = true;

		// A best score of zero counts as having no grade.
		if (musicInfo.ranker_best_score == 0)
		{
			// 자신의 등급이 없을 경우
			m_grade.PlayAnim( "-" );
		}
		else
		{
			string gradeTable = GlobalData.Instance.GetRankTabel( musicInfo.grade );
			m_grade.PlayAnim( gradeTable );
		}
		
		// Types 6 and 7 override the cost display with "-" and no icon, whatever the branch above
		// chose. OnG2C_PurchaseMusicAck gives songs these types after a purchase.
		if( musicInfo.purchase_type == 6 || musicInfo.purchase_type == 7 )
		{
			m_PayCashText.gameObject.active = true;
			m_PayCashText.SetText( "-" );
			m_CoinIcon.gameObject.active = false;
			m_PayCashFree.gameObject.active = false;
		}

		// purchase_gem_cost is filled from play_gem_cost and the sale cost from
		// origin_purchase_cost.
		AddMusicInfo addInfo = new AddMusicInfo();
		addInfo.album_asset_idx			= musicInfo.album_asset_idx;
		addInfo.music_idx				= musicInfo.music_idx;
		addInfo.title					= musicInfo.title;
		addInfo.purchase_gem_cost		= musicInfo.play_gem_cost;
		addInfo.purchase_sale_gem_cost	= musicInfo.origin_purchase_cost;
		addInfo.purchase_type			= musicInfo.purchase_type;

		// Passes OnStoreClick so the panel can open the store.
		m_PointGemPanel.UpdatePurchaseType( addInfo, OnStoreClick );

		// 현재 곡, 난이도의 랭킹 정보
		m_RankingPanel.UpdateInfo( musicInfo );

		// Runs after every refresh, so each song change requests its image.
		DownloadImage();
    }
	
	// 곡 번호로 곡 정보 찾기
	MusicInfoData FindMusicInfoData( int music_idx )
	{
		// Linear search that skips entries without MusicInfo and returns null when nothing
		// matches.
		foreach( MusicInfoData info in mMusicList )
		{
			if( info.MusicInfo != null && info.MusicInfo.music_idx == music_idx )
			{
				return info;
			}
		}
		
		return null;
	}
	
	// 악보 다운로드 진행상황
	void OnDownloadProgress( int id, string key, DownloadData.DATA_TYPE type, float progress )
	{
	}

    protected void onCompleteImageLoad(Texture2D texture)
    {
    }

	// 플립 에니메이션 종료
    protected void onFlipAnimationEnded( EZAnimation anim )
    {
        // Ends the spin: shows the details again and refreshes them.
        m_DetailInfo.SetActiveRecursively( true );
        UpdateMusicInfo();
    }
	
	void UpdateInfoInCashPannel()
	{
		// Cash panel callback. It toggles only the demo icon by coins against cost, leaving the
		// ticket flags and store button alone.
		if( mCurrentInfoIndex < 0 || mCurrentInfoIndex >= mMusicList.Count )
		{
			return;
		}
		
		MusicInfoData	data	= mMusicList[mCurrentInfoIndex];
		
		// 코인이 없으면 데모 버젼
		if( BRIVONOR.Singleton<NetworkData>.Instance.Coin < data.MusicInfo.purchase_cash_cost )
		{
			m_DemoIcon.Hide( false );
		}
		else
		{
			m_DemoIcon.Hide( true );
		}
	}

    // 곡 구매 요청 응답
    protected override void OnG2C_PurchaseMusicAck(G2C_PurchaseMusicAck packet)
	{
        // For codes 90002 and 90003, only the base handling runs; balances and song data stay
        // untouched.
        base.OnG2C_PurchaseMusicAck(packet);

		if( packet.return_code == 90002 ||
			packet.return_code == 90003 )
		{
			// 이미 구매되어 있는 상태. 데이터가 다를 경우 갱신 필요
			return;
		}
		
		// 코인 | 젬 갱신
		BRIVONOR.Singleton<NetworkData>.Instance.Coin	= packet.now_coin;
		// Balances are replaced with the server's values.
		BRIVONOR.Singleton<NetworkData>.Instance.GEM 	= packet.now_gem;
		
		// 가격 정보 패널 갱신
        m_PointGemPanel.PurchaseMusicAck(packet);

		// 구매시 타입 코드 변경
		byte purchaseType = mMusicList[CurrentInfoIndex].MusicInfo.purchase_type;
		// Example: type 1 becomes 6 and type 2 becomes 7; other types stay. Zeroing the cost makes
		// later coin checks pass, so the song is no longer demo.
		if( purchaseType == 1 )
		{
			purchaseType = 6;
		}
		if( purchaseType == 2 )
		{
			purchaseType = 7;
		}
		
		// 앨범 | 곡 business 데이터 갱신
		mMusicList[CurrentInfoIndex].MusicInfo.purchase_type		= purchaseType;
		mMusicList[CurrentInfoIndex].MusicInfo.purchase_cash_cost	= 0;

        // Reports the album, song and new type so the song lists can update.
        mOnPurchaseEnableHandler(mMusicList[CurrentInfoIndex].AlbumIndex, mMusicList[CurrentInfoIndex].MusicInfo.music_idx, purchaseType);

		// 상세정보 갱신
		m_PayCashText.SetText( "-" );
		m_CoinIcon.gameObject.active = false;
		m_DemoIcon.Hide( true );
		m_StoreBtn.gameObject.SetActiveRecursively( false );

		// Closing the alert calls OnClickedPurchaseAlert.
		PopupBackground purchaseAlert	= GUI_Main.Instance.Popup( PopupControl.Kind.PurchaseAlert, OnClickedPurchaseAlert );
		purchaseAlert.UpdateParam( 1, GlobalData.GetString( StringDataEnum.UITEXT.ALERT ), mMusicList[CurrentInfoIndex].MusicInfo.title
									, GlobalData.GetString( StringDataEnum.StoreText.THANKYOU ) );
	}
	
	void OnClickedPurchaseAlert( int _nIndex, PopupControl.Kind _eKind)
	{
		// 게스트 로그인일 경우
		// 뭔가 구매하면 유도창
		if( GlobalData.Instance.CurrentLoginType == GlobalEnum.LoginType.GuestLogin
			&& GlobalData.Instance.ShowInduceFormal == true )
		{
			// Guest logins with ShowInduceFormal set get the InduceFormal popup after a purchase.
			GUI_Main.Instance.Popup( PopupControl.Kind.InduceFormal );
		}
	}
    
	/// <summary>
	/// Deactivates the cash panel that Active started, after the base closing animation ends.
	/// </summary>
	protected override void OnDeactiveAnimEnd(EZAnimation anim)
	{
		base.OnDeactiveAnimEnd(anim);

		m_PointGemPanel.DeActive();
	}	
}
