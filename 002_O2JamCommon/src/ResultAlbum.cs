/*
 * Drives the album result screen: Active slides the panel in and, once the slide ends,
 * UpdateResult builds one ResultMusic row per played song, broadcasts the play data to the rows
 * and the reward panel, and sends the results to the server with input blocked. The server's ack
 * goes to UpdateResult(packet), which fills in the rewards, unblocks input and starts DoUpdate's
 * timed per-row stamp animation. A separate mission-spot packet assigns mission progress to the
 * rows. After a short delay it runs the word-collect animation, whose end starts a chain of
 * popups: class-up, mission reward, mission clear, event submit and ads. Close tears the rows down
 * and lets Active run again.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class ResultAlbum : ContentsPanelBase {

	/// <summary>
	/// Selects the target of SNSPost; each value maps to one posting helper.
	/// </summary>
	public enum eSNS_KIND {
		FACEBOOK,
		TWITTER,
		WEIBO,
	};

	public string m_MusicListPrefabName;
	public FT_Text	m_AlbumNameText;
	public FT_Text	m_UserInfoText;
	public SimpleSprite m_UserClass;
	public PackedSprite	m_KeyLevelType_Key;
	public PackedSprite	m_KeyLevelType_Difficult;
	public FT_Text	m_RewardValueText;
	public FT_Text	m_RewardGemText;
	public FT_Text	m_RewardExpValueText;
	public FT_Text	m_RewardExpText;
	public PackedSprite	m_RewardIcon;
	public UIScrollList	m_ScrollList;
	public UIListItemContainer	m_Container;
	
	/// <summary>
	/// Signature shared with the ResultMusic rows; the album relays row clicks through
	/// OnDetailClickedHandler to the handler passed to Active.
	/// </summary>
	public delegate void	delegateDetailClicked(PlayMusicData playMusicData, int gem,byte grade, long exp);
	public delegate void	ResultAlbumUpdateDelegate( List<PlayMusicData> playMusicData );
	/// <summary>
	/// Multicast broadcast of the album's play data; UpdateResult subscribes the reward panel and
	/// every row, invokes it once, then unsubscribes them all again.
	/// </summary>
	public ResultAlbumUpdateDelegate		OnResultAlbumUpdate;
	
	private delegateDetailClicked			mOnDetailClickedHandler;
	private bool							mIsActive;
	private string							mAlbumName = string.Empty;
	private List< PlayMusicData >			mPlayMusicDataList;
	private List< ResultMusic >				mMusicList = new List<ResultMusic>();

	/// <summary>
	/// Gem amount added by the server ack, reused in the SNS post text.
	/// </summary>
	private int								mGem;
	private int								mCoin;
	
	//Animation
	public ResultStampList m_stampList;
	/// <summary>
	/// Gap in milliseconds between successive row stamp animations in DoUpdate.
	/// </summary>
	public int				m_nIntervalSpeed ;
	private DateTime		m_StartTime;
	/// <summary>
	/// Next row in mMusicList whose animation DoUpdate will try; the ack resets it to 0.
	/// </summary>
	private int				m_nCurrentResultMusicIndex = 0;

	//Update On,Off
	private bool			m_bUpdate = false;

	private int 			m_nExp;
	private bool 			m_bLevelUp;
	/// <summary>
	/// Number of level-up rewards as received in the ack, kept apart from the GUI's reward list,
	/// which ShowClassUpPopup checks again on every pass.
	/// </summary>
	private int				nLevelupRewardInfoCount;
	public List<PackedSprite> m_ResultIconList;
	public PlayResultReward m_PlayResultReward;

	public delegate void PlayerMissionSpotDelegate(G2C_PlayerMissionSpot packet);
	public PlayerMissionSpotDelegate OnPlayerMissionSpot;
	/// <summary>
	/// Last mission-spot packet; the word-collect coroutine, the notice and the popup chain read
	/// it, and it is null until the first packet arrives.
	/// </summary>
	private G2C_PlayerMissionSpot m_missionSpotData = null;
	private MissionReward m_rewardPopup;

	public delegate void ClosedPopupDelegate(GlobalEnum.PopupType closedPopupType);
	public ClosedPopupDelegate OnClosedPopup;

	/// <summary>
	/// One arrow per word step 1 to 4; ShowWordCollectNotice shows at most one of them.
	/// </summary>
	public PackedSprite[] m_WordCollectArrow = new PackedSprite[4];
	public PackedSprite		m_WordCollectNotice;
	public FT_Text			m_remainWordNotice;
	public GameObject		m_RemainWordObject;

	public delegate void ResultAnimationEndDelegate();
	/// <summary>
	/// One-shot callback: OnWordCollectAnimationEnded invokes it and then sets it to null.
	/// </summary>
	public ResultAnimationEndDelegate OnResultAnimationEnd;

	/// <summary>
	/// Entry point; Close returns early unless this has set mIsActive. The result rows are built
	/// only after the slide-in animation reports completion.
	/// </summary>
	public void Active( string albumName, bool bleft, delegateDetailClicked detailClickedHandler ) {
		Debug.Log("Active(string albumName, List<PlayMusicData> playMusicDataList, bool bleft, delegateDetailClicked detailClickedHandler)");
		mDefPosition = transform.position;
		
		m_stampList.gameObject.SetActiveRecursively( false ) ;
		
		mAlbumName                 = albumName;
		// The play data comes from the global current play, not from a parameter.
		mPlayMusicDataList		   = GlobalData.Instance.g_NowPlayData.GetPlayMusicData() ; 
		mOnDetailClickedHandler    = detailClickedHandler;
			
		if( m_PlayResultReward != null ) {
			// Added here and removed again in UpdateResult right after the single broadcast.
			OnResultAlbumUpdate += m_PlayResultReward.OnResultAlbumUpdate;
		}
		
		mIsActive = true;

		m_RewardExpText.SetText( "EXP" );
		m_UserClass.Hide(true);
		
		// OnActiveAnimEnd runs when the slide finishes, and its flag decides whether the rows are
		// built.
		ScreenInOut( true, bleft, OnActiveAnimEnd );
	}
	
	private void OnActiveAnimEnd( bool bActive ) {

		if( bActive ) {
			UpdateResult();
		}

		if( BRIVONOR.Singleton<NetworkData>.Instance.ADPopcorn == true )
		{
			PBN_AD_Helper.Instance.ShowAD( PBN_AD_Helper.eType.Popcorn );
		}

	}
	
	#region unity_function
	protected override void DoOnEnable()
	{
		// The reward icon is shown when mCoin is zero and hidden otherwise; the ack handler later
		// forces it on.
		if( mCoin == 0 ) {
			m_RewardIcon.gameObject.active = true;
		}
		else {
			m_RewardIcon.gameObject.active = false;
		}

		for( int i = 0; i < mMusicList.Count; ++i ) {
			mMusicList[ i ].Refresh();
		}

		foreach (PackedSprite icon in m_ResultIconList) {
			icon.gameObject.SetActiveRecursively(false);
		}

		// Passing false never reads m_missionSpotData, so this call works even before any mission
		// packet has arrived.
		ShowWordCollectNotice (false);
	}	
	#endregion
	
	public void Close() {
		// Repeated calls do nothing until Active runs again.
		if( !mIsActive ) {
			return;
		}
		
		mIsActive = false;
		for( int i = 0; i < mMusicList.Count; ++i ) {
			mMusicList[ i ].Close();
		}
		
		// The container is cleared before the row objects are destroyed, and the list is emptied
		// so that the next UpdateResult starts from zero rows.
		m_Container.Clear();
		for( int i = 0; i < mMusicList.Count; ++i ) {
			Destroy( mMusicList[ i ].gameObject );
		}
		mMusicList.Clear();
		
		gameObject.SetActiveRecursively( false );

		if( BRIVONOR.Singleton<NetworkData>.Instance.ADPopcorn == true )
		{
			PBN_AD_Helper.Instance.CloseAD( PBN_AD_Helper.eType.Popcorn );
		}
	}
	
	private void UpdateResult() {

		m_AlbumNameText.SetText( mAlbumName );
		m_UserInfoText.SetText( BRIVONOR.Singleton<NetworkData>.Instance.UserNickname );
		
		if ( GUI_Base.LevelLoad (BRIVONOR.Singleton<NetworkData>.Instance.UserLevel, m_UserClass)) {
			m_UserClass.Hide (false);
		}

		m_KeyLevelType_Key.		PlayAnim( GlobalData.Instance.OptionKey.	ToString() );
		m_KeyLevelType_Difficult.PlayAnim( GlobalData.Instance.OptionDifficulty.ToString() );

		float listPosY = 0f ;
		// Converts layout units to world units at the container's depth; the row spacing below
		// uses it.
		float factor   = EZCamera.GetPerspectiveScale(m_Container.transform.position.z ) * EZCamera.CameraScale;
		
		// music prefab 
		GameObject loadedObject = GUI_Base.PrefabLoad( "NotePrefabs/" + m_MusicListPrefabName ) ;
		
		for( int i = 0; i < mPlayMusicDataList.Count; i++ ) {
			// Instantiate the pratice list and set parent as 
			// results_music_album_current
			GameObject instantiatedListItem 
			= (GameObject)Instantiate( loadedObject );
			instantiatedListItem.transform.parent = m_Container.transform.transform;
			
			instantiatedListItem.transform.localPosition = Vector3.zero;
			
			List<GameObject> pObjArray = new List<GameObject>() ;
			EZCamera.GetAllGUIObject(instantiatedListItem, ref pObjArray, false) ;
			EZCamera.Rescale(ref pObjArray) ;
			
			// On non-HD devices each sprite that has a texture is flagged to use a half-size
			// texture; sprites without one are only logged.
			if (!GlobalData.IsHD())
			{
				for (int n = 0; n < pObjArray.Count; n++)
				{
					SimpleSprite sprite = pObjArray[n].GetComponent<SimpleSprite>();
					if (sprite != null)
					{
						if(sprite.renderer.material.mainTexture != null)
							sprite.IsHalfTexture = true;
						else
							Debug.LogWarning("Texture is null - : ");
					}
				}
			}
			
			instantiatedListItem.SetActiveRecursively( true );
			
			Vector3 rsltMusicPos = instantiatedListItem.transform.localPosition;
			
			// Rows step down 100 units from a 50-unit offset, scaled by factor: with factor 1, row
			// 0 sits at y -50, row 1 at -150 and row 2 at -250.
			rsltMusicPos.y = (listPosY - ( i ) * 100 -50) * factor ;
			
			instantiatedListItem.transform.localPosition = rsltMusicPos;
			instantiatedListItem.transform.localEulerAngles = Vector3.zero;
			
			// Add player's music listing and associated resources to
			// our containe
			ResultMusic resultMusic = instantiatedListItem.GetComponent( typeof( ResultMusic ) ) as ResultMusic;
			
			// Each row receives its position and data and joins both the broadcast and the
			// mission-spot event; the mission subscription stays in place after this method
			// returns.
			resultMusic.m_IndexInAlbum = i ;
			resultMusic.UpdateMusicPlayData( mPlayMusicDataList[ i ], OnDetailClickedHandler );
			mMusicList.Add( resultMusic );
			OnResultAlbumUpdate += resultMusic.OnResultAlbumUpdate ;
			OnPlayerMissionSpot += resultMusic.OnPlayerMissionSpot;
		}
		
		if( OnResultAlbumUpdate != null ) {
			OnResultAlbumUpdate( mPlayMusicDataList );
		}


		
		// Removing the handlers after the single call means rows destroyed by Close are not
		// invoked by a later broadcast, and the reward panel handler that Active adds again is not
		// doubled.
		foreach( ResultMusic item in mMusicList ) {
			OnResultAlbumUpdate -= item.OnResultAlbumUpdate;
		}
		OnResultAlbumUpdate -= m_PlayResultReward.OnResultAlbumUpdate;

		// Rebuilds the container's child list and bounds so the scroll list can lay out the new
		// rows.
		m_Container.ScanChildren();
		m_Container.FindOuterEdges();
		m_ScrollList.RepositionItems();
		EZCamera.Sort();
		
		
		C2G_SetMyAlbumGameplayResult packet = new C2G_SetMyAlbumGameplayResult();
		packet.user_idx   = BRIVONOR.Singleton<NetworkData>.Instance.UserIndex;
		packet.key_level_type  = GlobalData.Instance.GetKeyLevelType();
		
		// One result entry per played song, in the same order as the rows.
		packet.resultList = new List<C2G_AlbumPlayResult>();
		for(int i=0; i<mPlayMusicDataList.Count; i++)
		{
			Debug.LogWarning( "1: SetMyAlbumGameplayResult:nPlayMusicDataList: " + i ) ;
			PlayMusicData playMusicData = mPlayMusicDataList[i];

			C2G_AlbumPlayResult info  = new C2G_AlbumPlayResult();
			info.album_idx 			  = GlobalData.Instance.g_NowPlayData.album_idx; 
			info.music_idx			  = playMusicData.mMusicInfo.music_idx;
			info.score				  = playMusicData.m_nScoreBoard;
			info.total_note           = (short) playMusicData.total_note;
			info.max_combo_count      = (short) playMusicData.max_combo_count;
			info.excellent_count      = (short) playMusicData.excellent_count;
			info.good_count           = (short) playMusicData.good_count;
			info.miss_count           = (short) playMusicData.miss_count;

			info.isDemo				  = GlobalData.Instance.IsDemoPlay;

			// Each selected chip's name goes through ChipSelectedForPacket, which may rewrite it,
			// and is then parsed back to a CHIP value; Enum.Parse throws if the resulting name is
			// not a CHIP member.
			string nResult = string.Empty;
			nResult 				  = GlobalData.Instance.ChipActiveSelected.ToString();
			GlobalData.Instance.ChipSelectedForPacket(ref nResult);
			info.used_active 		  = (CHIP)System.Enum.Parse(typeof(CHIP), nResult);

			nResult                   = GlobalData.Instance.ChipPassiveSelected.ToString();
			GlobalData.Instance.ChipSelectedForPacket(ref nResult);
			info.used_passive 		  = (CHIP)System.Enum.Parse(typeof(CHIP), nResult);

			nResult                   = GlobalData.Instance.ChipPatternSelected.ToString();
			GlobalData.Instance.ChipSelectedForPacket(ref nResult);
			info.used_pattern 		  = (CHIP)System.Enum.Parse(typeof(CHIP), nResult);

			info.user_level			  = (byte)BRIVONOR.Singleton<NetworkData>.Instance.UserLevel;
			info.music_level          = playMusicData.mMusicInfo.level;
				
			info.elapsed_time         = playMusicData.elapsedTime;
			info.music_time           = playMusicData.musicTime;
			info.raisedResume_Count   = playMusicData.raisedResume_Count;
			packet.resultList.Add(info);
			Debug.LogWarning( "2: SetMyAlbumGameplayResult:nPlayMusicDataList: " + i ) ;
		}
		Debug.LogWarning( "3: SetMyAlbumGameplayResult: " + packet.resultList ) ;
		BRIVONOR.Singleton<Network>.Instance.SendPacket(packet);

		// Input stays blocked until the ack reaches UpdateResult(packet), which unblocks it.
		O2Singleton<GUI_GamePlay>.Ptr.Inputblock (true, true);
	}
	
	/// <summary>
	/// Row clicks arrive here; nothing happens when Active received a null handler.
	/// </summary>
	private void OnDetailClickedHandler( PlayMusicData playMusicData,int gem, byte grade, long exp ) {
		Debug.Log("ResultAlbum Detail Click");
		if( mOnDetailClickedHandler != null ) {
			mOnDetailClickedHandler(playMusicData,gem,grade,exp );
		}
	}
	
	/// <summary>
	/// Server ack for the results sent by UpdateResult(); it updates the stored user profile, fills
	/// in the reward texts and hands the per-song rewards to the matching rows.
	/// </summary>
	public void UpdateResult(G2C_SetMyAlbumGameplayResultAck packet)
	{
		O2Singleton<GUI_GamePlay>.Ptr.Inputblock (false, false);

		mGem = (int) packet.added_gem ;
		// The level thresholds are replaced only on a level-up; the current exp is set every time.
		if(packet.beLevelUp)
		{
			BRIVONOR.Singleton<NetworkData>.Instance.current_level_need_exp = packet.current_level_exp;
			BRIVONOR.Singleton<NetworkData>.Instance.User_next_level_exp = packet.next_level_exp;
		}
		BRIVONOR.Singleton<NetworkData>.Instance.User_exp = packet.now_exp ; 
		
		m_RewardIcon.gameObject.active = true;
		m_RewardValueText.SetText(DRATERIA_Text.ConvertNumberTo3DigitComma((int)packet.added_gem));
		m_RewardExpValueText.SetText(DRATERIA_Text.ConvertNumberTo3DigitComma((int)packet.added_exp));
		m_RewardGemText.SetText(GlobalData.GetString(StringDataEnum.UITEXT.GEM));
		
		// A reported level of 0 is stored as 1.
		BRIVONOR.Singleton<NetworkData>.Instance.UserLevel = packet.now_level == 0 ? 1 : (int) packet.now_level;
		BRIVONOR.Singleton<NetworkData>.Instance.GEM += packet.added_gem;

		// The previous level-up reward list is emptied before the ack's list replaces it;
		// ShowClassUpPopup later keeps showing popups while this list is non-empty.
		if (O2Singleton<GUI_GamePlay>.Ptr.m_listLevelUpReward != null) {
			O2Singleton<GUI_GamePlay>.Ptr.m_listLevelUpReward.Clear();
		}
		O2Singleton<GUI_GamePlay>.Ptr.m_listLevelUpReward = packet.levelupRewardInfo;

		m_bLevelUp = packet.beLevelUp;
		nLevelupRewardInfoCount = (int)packet.levelupRewardInfo.Count;

		// Each ack entry goes to the first row with the same music index; entries with no matching
		// row are dropped.
		for(int i=0; i<packet.list.Count; i++)
		{ 
			for( int j = 0; j < mMusicList.Count; ++j ) {
				if( mMusicList[j].MusicIndex == packet.list[i].music_idx ) {
					mMusicList[j].UpdateMusicPlayData(packet.list[i].added_gem, packet.list[i].grade, packet.list[i].added_exp);
					break;
				}
			}
		}
		
		Debug.Log("m_nIntervalSpeed - : " + m_nIntervalSpeed );
		// Starts the timed stamp animation in DoUpdate from the first row.
		m_bUpdate               = true ;
		m_StartTime            = DateTime.Now ;
		m_nCurrentResultMusicIndex = 0 ;
		GlobalData.Instance.CheckedChipAsFromLadderLevel();
	}

	public void SNSPost(eSNS_KIND _sns)
	{
		// Fills the localized template with the row count, the added gems, and the key and
		// difficulty options.
		string strText = string.Format(GlobalData.GetString(StringDataEnum.SNSText.MYALBUM_DEFAULT), mMusicList.Count, mGem, GlobalData.Instance.OptionKey, GlobalData.Instance.OptionDifficulty);
		string caption = string.Format(GlobalData.GetString(StringDataEnum.SNSText.CAPTION));

		// Picks one of three consecutive description strings starting at DESCRIPTION_TYPE1; Range
		// excludes the upper bound 3.
		int nRandIndex = UnityEngine.Random.Range(0, 3);
		string description = string.Format(GlobalData.GetString(StringDataEnum.SNSText.DESCRIPTION_TYPE1 + nRandIndex));

		switch(_sns)
		{
			case eSNS_KIND.FACEBOOK:
				FacebookPost(strText, caption, description);
				break;
			case eSNS_KIND.TWITTER:
				TwitterPost(strText);
				break;
			case eSNS_KIND.WEIBO:
				WeiboPost(strText);
				break;
			default:
				//unknown sns
				break;
		}		
	}

	private void FacebookPost(string str, string caption, string description)
	{
		// The response handler is a static slot, so it is set before each publish to route the
		// reply to this instance.
		SOLVETRA_Facebook.OnFacebookResponseHandler = OnTriggerFacebookResponse;
		SOLVETRA_Facebook_Helper.Instance.PublishFeed(str, caption, description);
	}

	private void WeiboPost(string str)
	{
		SOLVETRA_Weibo.OnWeiboResponseHandler = OnTriggerWeiboResponse;
		PBN_Weibo_Helper.Instance.WeiboPublishFeed(str);
	}

	private void TwitterPost(string str)
	{
		// The login result sets the input block to the login outcome, while the post result always
		// clears it.
		SOLVETRA_Twitter.twitterAuthResultHandle = OnLoginResult;
		SOLVETRA_Twitter.twitterPostResultHandle = OnPostResult;
		// The text is wrapped in the same hashtag on both sides.
		SOLVETRA_Twitter_Helper.Instance.TwitterPublishFeed("#O2JamU " + str + " #O2JamU ");
	}

	private void OnTriggerFacebookResponse(SOLVETRA_Facebook.eFacebookResponse response, SOLVETRA_Facebook.eFacebookError errorCode, string message)
	{
		O2Singleton<GUI_GamePlay>.Ptr.Inputblock(false, false);		
	}
	
	private void OnTriggerWeiboResponse(SOLVETRA_Weibo.eWeiboResponse response, SOLVETRA_Weibo.eWeiboError errorCode, string message)
	{
		// Clears the static Weibo handler after one response; the Facebook handler is left in
		// place.
		SOLVETRA_Weibo.OnWeiboResponseHandler = null;
		O2Singleton<GUI_GamePlay>.Ptr.Inputblock(false, false);		
	}
	
	private void OnPostResult(bool result)
	{
		O2Singleton<GUI_GamePlay>.Ptr.Inputblock(false, false);		
	}
	
	private void OnLoginResult(bool result)
	{
		O2Singleton<GUI_GamePlay>.Ptr.Inputblock(result, result);		
	}


	/// <summary>
	/// Gated by the shared update switch; any exception is passed to the common handler instead of
	/// escaping the frame.
	/// </summary>
	protected void Update() {
		try {
			if (UnityBehaviour.MonoBehaviourUpdateAllow) {
				DoUpdate ();
			}
		} catch (System.Exception e) {
			UnityBehaviour.HandleException (e);
		}
	}

	protected override void DoUpdate() {
		
		base.DoUpdate ();

		if( !m_bUpdate ) {
			return ;
		}

		// Wall-clock time is used, so the pace does not follow Unity's time scale.
		TimeSpan diff    = DateTime.Now - m_StartTime;
		int nElapse_time = (int)diff.TotalMilliseconds   ;
			
		// Once more than m_nIntervalSpeed ms have passed, the loop restarts the timer and advances
		// the index, and a row whose PlayAnimation returns false is skipped in the same tick.
		// Example: interval 300 with rows A, B, C, where B returns false. A plays after more than
		// 300 ms; after the next 300 ms, B is skipped and C plays in one tick. When the index
		// passes the last row, updating stops.
		if( nElapse_time > m_nIntervalSpeed ) {
				while(true){
				m_StartTime  = DateTime.Now	;
					
				if(mMusicList.Count <= m_nCurrentResultMusicIndex) {
						Debug.Log("PlayAinimation End");
						m_bUpdate = false ;
						break;
					} else {
						if(!mMusicList[m_nCurrentResultMusicIndex++].PlayAnimation())
							continue;
					}
					break;
				}
			}

	}


	/// <summary>
	/// Stores the packet for the later steps, then gives each row its mission data: a row whose
	/// index appears in the played-order list gets the player step and a position relative to
	/// forward_count, and every other row gets -1, -1.
	/// </summary>
	public void OnG2C_PlayerMissionSpotAck(G2C_PlayerMissionSpot packet)
	{		
		m_missionSpotData = packet;

		GlobalData.Mission.UpdateWithPacket(packet);
		List<int> playedMusicIndexList = GlobalData.Instance.g_NowPlayData.GetPlayedMusicIndexWithOrder();

		int i = 0;
		bool findPlayed = false;
		int j = 0;
		for(i=0;i<mMusicList.Count;i++)
		{
			for(j=0;j<playedMusicIndexList.Count;j++)
			{
				// The first match j sets the position to j - forward_count + 1: with forward_count
				// 2, j values 0, 1, 2 become -1, 0, 1.
				if(i == playedMusicIndexList[j])
				{
					findPlayed = true;
					mMusicList[i].UpdateMission((int)packet.player_step, j - packet.forward_count + 1);
				}
				if(findPlayed)
					break;
			}
			if(findPlayed == false)
				mMusicList[i].UpdateMission(-1, -1);
			else
				findPlayed = false;
		}
		// The word-collect animation starts after half a second.
		StartCoroutine(WordCollectProcess(0.5f));
	}

	IEnumerator WordCollectProcess(float timeDelay)
	{
		yield return new WaitForSeconds(timeDelay);

		if(m_missionSpotData != null)
		{
			m_PlayResultReward.WordCollectAnimationStart
			(m_missionSpotData.player_step, 
			 m_missionSpotData.forward_count, 
				OnWordCollectAnimationEnded
			 );
			// With forward_count 0 the end handler is called here directly, so the popup chain
			// still runs.
			if(m_missionSpotData.forward_count == 0)
				OnWordCollectAnimationEnded(null);
		}
		else
		{
			Debug.LogError("m_missionSpotData is null!");
		}
		yield return null;
	}

	/// <summary>
	/// Last step of the event branch: shows the preset ad once (clearing its flag and recording the
	/// time), optionally the optimize popup, then sets the reward panel's mission-clear state.
	/// </summary>
	void OnCloseMissionSubmit()
	{
		if(GlobalData.Instance.ShowInmobiPreset)
		{
			GlobalData.Instance.ShowInmobiPreset = false;
			GlobalData.Instance.InmobiShowTime = DateTime.Now;
			PBN_AD_Helper.Instance.ShowAD( PBN_AD_Helper.eType.InmobiPreset );
		}

		if(GlobalData.Instance.ShowOptimizePreset)
		{			
			O2Singleton<GUI_GamePlay>.Ptr.ShowOptimizePresetPopup(null);
		}

		m_PlayResultReward.MissionClear(true);
	}
	
	void OnCloseMissionClear()
	{
		// Event missions get an extra submit popup whose close handler finishes the chain; other
		// mission types finish here with the same ad and clear steps.
		if(GlobalData.Mission.MissionRewardType == eMissionType.EVENT)
		{
			MissionSubmit.Popup(gameObject.transform.parent.gameObject, OnCloseMissionSubmit);
		}
		else
		{
			if(GlobalData.Instance.ShowInmobiPreset)
			{
				GlobalData.Instance.ShowInmobiPreset = false;
				GlobalData.Instance.InmobiShowTime = DateTime.Now;
				PBN_AD_Helper.Instance.ShowAD( PBN_AD_Helper.eType.InmobiPreset );
			}
			if(GlobalData.Instance.ShowOptimizePreset)
			{			
				O2Singleton<GUI_GamePlay>.Ptr.ShowOptimizePresetPopup(null);
			}
		
			m_PlayResultReward.MissionClear(true);
		}
	}
	
	/// <summary>
	/// Close handler of the mission reward popup: a completed mission or a completed gold card
	/// leads to the mission-clear popup; otherwise the ad steps run and the chain ends.
	/// </summary>
	void OnCloseMissionReward(bool isGoldCardComplete)
	{
		if(BRIVONOR.Singleton<NetworkData>.Instance.ADPopcorn == true)
		{
			PBN_AD_Helper.Instance.ShowAD( PBN_AD_Helper.eType.Popcorn );
		}
		if(m_missionSpotData == null)
			return;
		if(m_missionSpotData.isComplete || isGoldCardComplete)
		{
			MissionClear.Popup(gameObject, OnCloseMissionClear);
			return;
		}
		else if(m_PlayResultReward != null)
		{
			if(GlobalData.Instance.ShowInmobiPreset)
			{
				GlobalData.Instance.ShowInmobiPreset = false;
				GlobalData.Instance.InmobiShowTime = DateTime.Now;
				PBN_AD_Helper.Instance.ShowAD( PBN_AD_Helper.eType.InmobiPreset );
			}
			if(GlobalData.Instance.ShowOptimizePreset)
			{			
				O2Singleton<GUI_GamePlay>.Ptr.ShowOptimizePresetPopup(null);
			}
			m_PlayResultReward.MissionClear(true);
		}
	}
	
	void OnWordCollectAnimationEnded(WordSlot slot)
	{
		// Fires the result-animation callback once; clearing it keeps later calls from repeating
		// it.
		if(OnResultAnimationEnd != null)
			OnResultAnimationEnd();
		
		OnResultAnimationEnd = null;

		ShowWordCollectNotice(true);
		if(m_missionSpotData == null)
		{
			Debug.LogError("m_missionSpotData==null");
			return;
		}
		if(m_missionSpotData.cardRewardInfo == null)
		{
			Debug.LogError("m_missionSpotData.cardRewardInfo==null");
			return;
		}
		// A level-up comes first, with class-up popups, and ShowClassUpPopup moves on to the
		// mission reward afterwards. Without a level-up, card rewards open the reward popup; with
		// neither, at most one of the preset ad or the optimize popup is shown.
		if(m_bLevelUp)
		{
			ClassUpInfo info = new ClassUpInfo();
			info.classType = (GlobalEnum.CLASS_TYPE)BRIVONOR.Singleton<NetworkData>.Instance.UserLevel;
			info.msg = GlobalData.GetString(StringDataEnum.UITEXT.LELVEL_UP_CONGRATULATION);
			
			// When the ack listed no level-up rewards, a class-up popup without items is shown
			// before the regular path.
			if(nLevelupRewardInfoCount == 0)
			{
				O2Singleton<GUI_GamePlay>.Ptr.ShowClassUpPopupNoItem(info);
				ShowClassUpPopup();
			}
			else
			{
				ShowClassUpPopup();
			}
		}
		else if(m_missionSpotData.cardRewardInfo != null && m_missionSpotData.cardRewardInfo.Count > 0)
		{
			MissionReward.Popup(gameObject, OnCloseMissionReward);
		
			if(BRIVONOR.Singleton<NetworkData>.Instance.ADPopcorn == true)
			{
				PBN_AD_Helper.Instance.CloseAD( PBN_AD_Helper.eType.Popcorn );
			}
		}
		else
		{
			if(GlobalData.Instance.ShowInmobiPreset)
			{
				GlobalData.Instance.ShowInmobiPreset = false;
				GlobalData.Instance.InmobiShowTime = DateTime.Now;
				PBN_AD_Helper.Instance.ShowAD( PBN_AD_Helper.eType.InmobiPreset );
			}
			else if(GlobalData.Instance.ShowOptimizePreset)
			{			
				O2Singleton<GUI_GamePlay>.Ptr.ShowOptimizePresetPopup(null);
			}
		}
	}

	/// <summary>
	/// Re-entered as the close callback of each class-up popup, so it keeps showing popups while
	/// the GUI's level-up reward list is non-empty, then moves on to the mission reward popup or
	/// the ad step.
	/// </summary>
	private void ShowClassUpPopup()
	{
		if(O2Singleton<GUI_GamePlay>.Ptr.m_listLevelUpReward.Count == 0)
		{
			if(m_missionSpotData.cardRewardInfo != null && m_missionSpotData.cardRewardInfo.Count > 0)
			{
				MissionReward.Popup(gameObject, OnCloseMissionReward);
				if(BRIVONOR.Singleton<NetworkData>.Instance.ADPopcorn == true)
				{
					PBN_AD_Helper.Instance.CloseAD( PBN_AD_Helper.eType.Popcorn );
				}
			}
			else
			{
				if(GlobalData.Instance.ShowInmobiPreset)
				{
					GlobalData.Instance.ShowInmobiPreset = false;
					GlobalData.Instance.InmobiShowTime = DateTime.Now;
					PBN_AD_Helper.Instance.ShowAD( PBN_AD_Helper.eType.InmobiPreset );
				}
				else if(GlobalData.Instance.ShowOptimizePreset)
				{			
					O2Singleton<GUI_GamePlay>.Ptr.ShowOptimizePresetPopup(null);
				}
			}
			return;
		}
		
		O2Singleton<GUI_GamePlay>.Ptr.ShowClassUpPopup(ShowClassUpPopup);
	}
	
	/// <summary>
	/// Sets the reward panel's mission-clear state directly, skipping the popup chain; does nothing
	/// without a reward panel.
	/// </summary>
	public void TestMissionClear(bool isAlbum)
	{
		if(m_PlayResultReward != null)
			m_PlayResultReward.MissionClear(isAlbum);
	}

	/// <summary>
	/// The notice is never shown at step 5 or once the FirstClearMission preference is 1. The
	/// remaining word count is 5 - player_step, with the singular text when that is 1. Example:
	/// step 3 gives 2 remaining, the plural text, and arrow index 2.
	/// </summary>
	private void ShowWordCollectNotice(bool show)
	{
		if(show && m_missionSpotData.player_step == 5)
			show = false;
		if(show && PlayerPrefs.GetInt("FirstClearMission", 0) == 1)
			show = false;
		m_RemainWordObject.SetActiveRecursively(show);
		m_remainWordNotice.gameObject.SetActiveRecursively(show);
		if(show)
		{
			if((5 - m_missionSpotData.player_step) == 1)
			{
				m_remainWordNotice.SetText(string.Format(GlobalData.GetString(StringDataEnum.UITEXT.MISSION_REMAIN_COUNT), 
				                                         5 - m_missionSpotData.player_step));
			}
			else
			{
				m_remainWordNotice.SetText(string.Format(GlobalData.GetString(StringDataEnum.UITEXT.MISSION_REMAIN_COUNTS), 
				                                         5 - m_missionSpotData.player_step));
			}
		}
		if(show)
		{
			for(int i=0;i<4;i++)
			{
				// Only the arrow at index player_step - 1 is shown; step 0 shows none.
				if(show && m_missionSpotData.player_step > 0 && m_missionSpotData.player_step - 1 == i)
				{
					m_WordCollectArrow[i].Hide(false);
				}
				else
				{
					m_WordCollectArrow[i].Hide(true);
				}
			}
		}
		else
		{
			for(int i=0;i<4;i++)
			{
				m_WordCollectArrow[i].Hide(true);
			}
		}
		m_WordCollectNotice.Hide(!show);
	}

	/// <summary>
	/// Hides the notice without touching the mission data.
	/// </summary>
	void OnTouchedRemainWordNotice()
	{
		ShowWordCollectNotice(false);
	}
}
