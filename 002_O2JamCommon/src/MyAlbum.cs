/*
 * Drives one album slot in a music selection screen. It shows the album's title and an "n/10" song
 * count, and turns taps into server requests to create, buy, fill, rename, clear or play that
 * album. The slot kind comes from myalbum_idx: -1 is a default album not yet created, below -1 is
 * a locked slot to buy whose price is Album_Cost[-idx-1], and any other value is an existing
 * album. Init copies the ten song slots into mMusicList and counts them, and the display and mode
 * methods read that state. Replies come back through handlers registered in DoOnEnable; the create
 * and buy handlers act only when the packet's pre_album_idx matches this slot's index, then update
 * local state and call back the owner.
 */
using UnityEngine;
using System;

public class MyAlbum : UnityBehaviour
{
	//----------------------------------------------------------------------------
	public readonly int MAX_MUSIC_IN_MYALBUM_COUNT = 10;
	//----------------------------------------------------------------------------
	public delegate void delegateOnSelected(_GetMusicInfo musicInfo, Vector3 position);
	//----------------------------------------------------------------------------
	private delegateOnSelected mOnSelectedHandler;
	//----------------------------------------------------------------------------
	public ImageLoader m_ImageLoader;
	//----------------------------------------------------------------------------
	public FT_Text m_AlbumNameText;
	public FT_Text m_AlbumCountText;
	//----------------------------------------------------------------------------
	public UIButton m_RenameBtn;
	public UIButton m_ClearBtn;
	/// <summary>
	/// Server record for this slot; its myalbum_idx picks the slot kind and is replaced by the new
	/// index when a create or buy ack succeeds. Null after Close.
	/// </summary>
	private _GetMyAlbumInfo mAlbumInfo = null;

	/// <summary>
	/// Reads mAlbumInfo without a null check, so it is only valid between Init and Close.
	/// </summary>
	public int AlbumIndex
	{
		get
		{
			return mAlbumInfo.myalbum_idx;
		}
	}

	public PackedSprite m_RenameText;
	public PackedSprite m_ClearText;
	/// <summary>
	/// Number of entries in mMusicList above 0; Init counts it, then add, clear and the ack
	/// handlers adjust it directly instead of recounting.
	/// </summary>
	private int mAlbumMusicCount = 0;
	/// <summary>
	/// Ten song indexes copied from album_music_idx1..10, with negatives turned into 0, so 0 marks
	/// an empty slot.
	/// </summary>
	private int[] mMusicList = new int[10];
	private UIButton mButton = null;

	/// <summary>
	/// Title typed into the purchase popup's text field, sent by the create and buy packets.
	/// </summary>
	private string mNewAlbumTitle = string.Empty;
	/// <summary>
	/// Title before an edit, put back if the server rejects the rename.
	/// </summary>
	private string mPreAlbumTitle = string.Empty;
	/// <summary>
	/// Set just before this slot sends a rename, so the title ack rolls back only the slot that
	/// asked.
	/// </summary>
	private bool mRenameRequested = false;
	//----------------------------------------------------------------------------
	private MenuContentsBase mBackButton = null;

	public MusicList m_MusicList;
	/// <summary>
	/// True while mAddMusicInfo holds a song waiting to be added; a tap then adds the song instead
	/// of selecting the album.
	/// </summary>
	private bool mIsAddState = false;
	private _GetMusicInfobyAlbumIDX mAddMusicInfo = null;
	/// <summary>
	/// Mode flags stored here so UpdateActive can apply them again after the object is re-enabled.
	/// </summary>
	private bool mEnableEditable = false;
	private bool mEnablePlayable = false;
	/// <summary>
	/// Chosen in the play popup (button 1 means random) and read when the music list ack arrives.
	/// </summary>
	private bool mIsPlayRandom = false;
	public TextFieldControl m_RenameTextField;
	public UIButton m_btnRenameTextField;
	public FT_Text m_txtRenameTextField;
	public UIButton m_PlayBtn;
	public UIButton m_AddBtn;
	public PackedSprite m_AddText;
	//----------------------------------------------------------------------------
	public delegate void delegateOnAdded();
	/// <summary>
	/// Called after a song is added or an album is created with one, so the owner can refresh.
	/// </summary>
	private delegateOnAdded mOnAddedHandler;

	public delegate void delegateOnRename( int albumIndex );
	public delegate void delegateOnRenameFinish();

	/// <summary>
	/// The rename handler gets AlbumIndex when editing starts; the finish handler runs when the
	/// keyboard closes, whether canceled or not.
	/// </summary>
	private delegateOnRename mOnRenameHandler;
	private delegateOnRenameFinish mOnRenameFinishHandler;

	//----------------------------------------------------------------------------
	void Update() {
		// Exceptions from the per-frame work go to HandleException, and nothing runs while
		// MonoBehaviourUpdateAllow is false.
		try {
			if( MonoBehaviourUpdateAllow ) {
				DoUpdate();
			}
		} catch( Exception e ) {
			HandleException( e );
		}
	}

	protected override void DoUpdate() {
		// Each frame, a label sprite shows frame 1 while its button is ACTIVE and frame 0
		// otherwise.
		if( this.m_RenameBtn.controlState == UIButton.CONTROL_STATE.ACTIVE ){
			m_RenameText.SetState(1);
		}else{
			m_RenameText.SetState(0);
		}
		if( this.m_ClearBtn.controlState == UIButton.CONTROL_STATE.ACTIVE ){
			m_ClearText.SetState(1);
		}else{
			m_ClearText.SetState(0);
		}
		if( this.m_AddBtn.controlState == UIButton.CONTROL_STATE.ACTIVE ){
			m_AddText.SetState(1);
		}else{
			m_AddText.SetState(0);
		}
	}

	protected override void DoOnEnable() {
		// Visibility is applied before the reply handlers are attached.
		this.UpdateActive();
		
		// These five acks stay registered only while the object is enabled; the music list ack is
		// added for each play request instead.
		BRIVONOR.Singleton<NetworkHandler>.Instance.Add_G2C_Handler< G2C_AddNewMyAlbumAck >( OnG2C_AddNewMyAlbumAck );
		BRIVONOR.Singleton<NetworkHandler>.Instance.Add_G2C_Handler< G2C_SetMyAlbumNewTitleAck >( OnG2C_SetMyAlbumNewTitleAck );
		BRIVONOR.Singleton<NetworkHandler>.Instance.Add_G2C_Handler< G2C_AddNewMyAlbumAndAddMusicAck >( OnG2C_AddNewMyAlbumAndAddMusicAck );
		BRIVONOR.Singleton<NetworkHandler>.Instance.Add_G2C_Handler< G2C_TwiceAddMyAlbumAck >( OnG2C_TwiceAddMyAlbumPlusAddMusicAck );
		BRIVONOR.Singleton<NetworkHandler>.Instance.Add_G2C_Handler< G2C_SetMyAlbumMusicListAck >( OnG2C_SetMyAlbumMusicListAck );
	}
	
	protected override void DoOnDisable() {
		BRIVONOR.Singleton<NetworkHandler>.Instance.Remove_G2C_Handler< G2C_AddNewMyAlbumAck >( OnG2C_AddNewMyAlbumAck );
		BRIVONOR.Singleton<NetworkHandler>.Instance.Remove_G2C_Handler< G2C_SetMyAlbumNewTitleAck >( OnG2C_SetMyAlbumNewTitleAck );
		BRIVONOR.Singleton<NetworkHandler>.Instance.Remove_G2C_Handler< G2C_AddNewMyAlbumAndAddMusicAck >( OnG2C_AddNewMyAlbumAndAddMusicAck );
		BRIVONOR.Singleton<NetworkHandler>.Instance.Remove_G2C_Handler< G2C_TwiceAddMyAlbumAck >( OnG2C_TwiceAddMyAlbumPlusAddMusicAck );
		BRIVONOR.Singleton<NetworkHandler>.Instance.Remove_G2C_Handler< G2C_SetMyAlbumMusicListAck >( OnG2C_SetMyAlbumMusicListAck );
	}
	
	//----------------------------------------------------------------------------
	private void UpdateActive() {
		if( this.mAlbumInfo != null ) Debug.Log("Myalbum_idx - : " + mAlbumInfo.myalbum_idx);
		m_ImageLoader.gameObject.SetActiveRecursively( false );

		if( this.mAlbumInfo != null && this.mAlbumInfo.myalbum_idx == -1 ) {
			this.m_AlbumCountText.gameObject.active = true;
			this.m_AlbumNameText.gameObject.active = true;

			this.m_AddBtn.active = false;
			this.m_AddText.active = false;
		}else if( this.mAlbumInfo != null && this.mAlbumInfo.myalbum_idx < 0 ) {
			this.m_AlbumCountText.gameObject.active = false;
			this.m_AlbumNameText.gameObject.active = false;

			this.m_AddBtn.active = true;
			this.m_AddText.active = true;
		}else{
			this.m_AlbumCountText.gameObject.active = true;
			this.m_AlbumNameText.gameObject.active = true;

			this.m_AddBtn.active = false;
			this.m_AddText.active = false;
		}

		// The stored mode flags are applied again because the branches above do not touch the edit
		// or play buttons.
		this.EnableEditable(this.mEnableEditable);
		this.EnablePlayable(this.mEnablePlayable);
	}
	
	//----------------------------------------------------------------------------
	public void Init(	_GetMyAlbumInfo albumInfo, 
						delegateOnSelected selectedHandler, 
						bool isAddState, 
						_GetMusicInfobyAlbumIDX musicInfo, 
						delegateOnAdded addedHandler,
						delegateOnRename renameHandler,
						delegateOnRenameFinish renameFinishHandler ) {

		// albumInfo must be non-null, because UpdateAlbumInfo reads its index without a check.
		Debug.Log("xxxxxxxxxxxxxxxxxxx   MyAlbum - ");

		this.mOnRenameHandler = renameHandler;
		this.mOnAddedHandler = addedHandler;
		this.mOnRenameFinishHandler = renameFinishHandler;

		this.mAlbumMusicCount = 0;

		// The slot's own UIButton, the add button and the play button all go to OnClicked, which
		// needs a UIButton on this GameObject.
		this.mButton = gameObject.GetComponent<UIButton>();
		this.mButton.SetValueChangedDelegate( OnClicked );

		this.m_AddBtn.SetValueChangedDelegate( OnClicked );
		
		this.m_PlayBtn.SetValueChangedDelegate( OnClicked );
		
		this.m_RenameBtn.SetValueChangedDelegate( OnRenameClicked );
		this.m_ClearBtn.SetValueChangedDelegate( OnClearClicked );
		
		this.mOnSelectedHandler = selectedHandler;
		
		this.mAlbumInfo = albumInfo;

		// Must follow the assignment of mAlbumInfo; on a null record it returns early and leaves
		// the old slots in place.
		this.ConvertSlotToArray();

		// Only positive indexes count, e.g. slots [5, 9, 0, 0, ...] give a count of 2.
		foreach( int music_idx in this.mMusicList ) {
			if( music_idx > 0 ) {
				this.mAlbumMusicCount++;
			}
		}
		
		this.mIsAddState = isAddState;
		this.mAddMusicInfo = musicInfo;


		// EnableEditable(false) short-circuits before reading the record; UpdateActive runs last
		// so visibility matches the new slot kind.
		this.EnableEditable( false );
		this.UpdateAlbumInfo();
		this.mEnableEditable = false;
		this.mEnablePlayable = false;
		this.EnableAddBtn( true );
		this.UpdateActive();
	}

	//----------------------------------------------------------------------------
	private void ConvertSlotToArray() {
		// With no record the array is left as it is.
		if( this.mAlbumInfo == null )
			return;
		
		this.mMusicList[0] = this.mAlbumInfo.album_music_idx1;
		this.mMusicList[1] = this.mAlbumInfo.album_music_idx2;
		this.mMusicList[2] = this.mAlbumInfo.album_music_idx3;
		this.mMusicList[3] = this.mAlbumInfo.album_music_idx4;
		this.mMusicList[4] = this.mAlbumInfo.album_music_idx5;
		this.mMusicList[5] = this.mAlbumInfo.album_music_idx6;
		this.mMusicList[6] = this.mAlbumInfo.album_music_idx7;
		this.mMusicList[7] = this.mAlbumInfo.album_music_idx8;
		this.mMusicList[8] = this.mAlbumInfo.album_music_idx9;
		this.mMusicList[9] = this.mAlbumInfo.album_music_idx10;

		// Negative values become 0, so the count (above 0) and the empty test in DoAddIntoAlbum (0
		// or less) agree.
		for(int i=0; i<mMusicList.Length; i++)
		{
			if(mMusicList[i] < 0)
			{
				mMusicList[i] = 0;
			}
		}
	}
	
	//----------------------------------------------------------------------------
	private void UpdateAlbumInfo() {
		// Reads mAlbumInfo.myalbum_idx with no null check, so callers need a record; the logging
		// check above does not guard it.
		Debug.Log("UpdateAlbumInfo");
		if( this.mAlbumInfo != null ) Debug.Log("Myalbum Idx - : " + mAlbumInfo.myalbum_idx);
		// Default album: an empty title falls back to DEFAULT_ALBUM_NAME1.
		if( this.mAlbumInfo.myalbum_idx == -1 ) {
			string title = this.mAlbumInfo.title;
			
			if( string.IsNullOrEmpty( title ) ) {
				title = GlobalData.Instance.DEFAULT_ALBUM_NAME1;
			}
				
			this.m_AlbumCountText.gameObject.active = true;
			this.m_AlbumNameText.SetText( title );
			this.m_AlbumCountText.SetText( string.Format( "{0}/{1}", this.mAlbumMusicCount, MAX_MUSIC_IN_MYALBUM_COUNT ) );
		} else if( this.mAlbumInfo.myalbum_idx < -1 ) {
			this.m_AlbumNameText.gameObject.active = false;
			this.m_AlbumCountText.gameObject.active = false;
			
			this.m_AddBtn.active = true;
			this.m_AddText.active = true;
		}else{
			// Existing album: an empty title falls back to the localized NEW text.
			string title = this.mAlbumInfo.title;
			
			if( string.IsNullOrEmpty( title ) ) {
				title = GlobalData.GetString( StringDataEnum.UITEXT.NEW );
			}
				
			this.m_AlbumCountText.gameObject.active = true;
			this.m_AlbumNameText.SetText( title );
			this.m_AlbumCountText.SetText( string.Format( "{0}/{1}", this.mAlbumMusicCount, MAX_MUSIC_IN_MYALBUM_COUNT ) );
		}
	}
	
	//----------------------------------------------------------------------------
	public void Close() {
		// Returns the slot to an empty state for reuse; the add, rename and rename-finish handlers
		// are not cleared here.
		this.mAlbumInfo = null;

		this.mAlbumMusicCount = 0;

		for( int i = 0; i < this.mMusicList.Length; ++i ) {
			this.mMusicList[i] = 0;
		}

		this.mIsAddState = false;
		this.mAddMusicInfo = null;
		this.mNewAlbumTitle = string.Empty;
		this.mPreAlbumTitle = string.Empty;

		this.EnableEditable( false );
		this.EnablePlayable( false );
		this.EnableAddBtn( false );

		this.mOnSelectedHandler = null;

		m_ImageLoader.Close();
		m_RenameTextField.Close();
	}
	
	//----------------------------------------------------------------------------
	private void OnClicked( IUIObject obj ) {
		// The slot button is disabled until the highlight finishes, so a second tap cannot start
		// another request; without an EZButtonEffect a click does nothing.
		EZButtonEffect buttonEffect =  gameObject.GetComponent<EZButtonEffect>();
		if( buttonEffect != null ) {
			this.mButton.controlIsEnabled = false;

            buttonEffect.BeginHighlight(OnHighlighted);
		}
	}
	
	/// <summary>
	/// Calls with isBeginEnd true are ignored; the work happens on a call with it false.
	/// </summary>
	private void OnHighlighted( bool isBeginEnd, object[] param )
    {
		if( isBeginEnd )
			return;
		
		if( this.mAlbumInfo == null )
			return;

        // The button is enabled again only after the record null check, so a closed slot keeps it
        // disabled.
        this.mButton.controlIsEnabled = true;
		
		// Play mode opens the play popup only for an album with songs; either way the tap ends
		// here.
		if( this.mEnablePlayable )
		{
			if( mAlbumMusicCount > 0 ) 
			{
				GUI_Main.Instance.Popup(	PopupControl.Kind.AlbumPlay,
											ContentsControl.CONTENTS_POSITION,
											OnAlbumPlayNotify	);
			}
			return;
		}
		
		// In edit mode a tap on the slot does nothing.
		if( mEnableEditable )
			return;
		
		// 임시저장
		GlobalData.Instance.tryCreateAlbum = this.mAlbumInfo.myalbum_idx;
		
		// 추가 상태
		if( this.mAlbumInfo.myalbum_idx == -1 ) {
			// 새 앨범입니다
			if( this.mIsAddState ) {
				// Default album in add state: creates the album and puts the pending song in slot
				// 1, with the other nine set to 0.
				C2G_AddNewMyAlbumAndAddMusic packet = new C2G_AddNewMyAlbumAndAddMusic();
				
				// pre_album_idx is -1 here; the ack handler matches on it.
				packet.pre_album_idx = this.mAlbumInfo.myalbum_idx;
				packet.new_myalbum_title = GlobalData.Instance.DEFAULT_ALBUM_NAME1;
				packet.slot1_music_idx = this.mAddMusicInfo.music_idx;
				packet.slot2_music_idx = 0;
				packet.slot3_music_idx = 0;
				packet.slot4_music_idx = 0;
				packet.slot5_music_idx = 0;
				packet.slot6_music_idx = 0;
				packet.slot7_music_idx = 0;
				packet.slot8_music_idx = 0;
				packet.slot9_music_idx = 0;
				packet.slot10_music_idx = 0;
				
				// Input stays blocked until the ack or the BlockInput callback OnAdded runs.
				BRIVONOR.Singleton<Network>.Instance.SendPacket( packet );
				
				// 대기
				GUI_Main.Instance.BlockInput( true, OnAdded );
			}
		}else if( this.mAlbumInfo.myalbum_idx < -1 ) {
			// 구매 합시다.
			if( !GlobalData.Instance.isExistMyAlbum ) {
				// Locked slot: price index is -idx-1, e.g. -2 gives 1 and -3 gives 2. With no
				// album yet, the confirm goes to OnTwiceAddMyAlbumNotify; otherwise it goes to
				// OnBuyMyAlbumNotify.
				int cash = BRIVONOR.Singleton<NetworkData>.Instance.Album_Cost[ this.mAlbumInfo.myalbum_idx * -1  - 1 ];
				
				GUI_Main.Instance.Popup( PopupControl.Kind.PurchaseMyAlbum,
										ContentsControl.CONTENTS_POSITION,
										OnTwiceAddMyAlbumNotify,
										null,
										cash );
			}else{
				int cash = BRIVONOR.Singleton<NetworkData>.Instance.Album_Cost[ this.mAlbumInfo.myalbum_idx * -1  - 1 ];
				
				GUI_Main.Instance.Popup(	PopupControl.Kind.PurchaseMyAlbum,
											ContentsControl.CONTENTS_POSITION,
											OnBuyMyAlbumNotify,
											null,
											cash	);
			}
		}else{
			// Existing album: in add state the pending song goes in; otherwise a non-empty album
			// is reported to the owner.
			if( this.mIsAddState ) {
				// 추가 상태
				this.DoAddIntoAlbum();
			}else{
				if( this.mAlbumMusicCount > 0 ) {
					if( this.mOnSelectedHandler != null ) {
						// music_idx -1 with is_album true marks the selection as a whole album,
						// and the title travels in album_artist_name.
						_GetMusicInfo musicInfo = new _GetMusicInfo();
						musicInfo.album_idx = mAlbumInfo.myalbum_idx;
						musicInfo.is_album = true;
						musicInfo.music_idx = -1;
						musicInfo.album_artist_name = mAlbumInfo.title;
						mOnSelectedHandler( musicInfo, this.transform.localPosition );
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Button 0 plays in order and button 1 plays at random; any other button closes the popup with
	/// no request.
	/// </summary>
	private void OnAlbumPlayNotify(int btnIndex, PopupControl.Kind kind)
	{
		if( btnIndex == 0 ) {
			this.mIsPlayRandom = false;
		}else if( btnIndex == 1 ) {
			this.mIsPlayRandom = true;
		}
		
		if( btnIndex == 0 || btnIndex == 1 ) {
			GUI_Main.Instance.BlockInput( true, true, true );
			
			// Registered only for this request; the ack handler removes itself.
			BRIVONOR.Singleton<NetworkHandler>.Instance.Add_G2C_Handler< G2C_RequestMyAlbumMusicListAck >( this.OnG2C_RequestMyAlbumMusicListAck );
	
			C2G_RequestMyAlbumMusicList packet = new C2G_RequestMyAlbumMusicList();
			packet.myalbum_idx = this.mAlbumInfo.myalbum_idx;
			// The request carries the current key level type along with the album index.
			packet.key_level_type = GlobalData.Instance.GetKeyLevelType();
	
			BRIVONOR.Singleton<Network>.Instance.SendPacket( packet );
		}
	}
	
	//----------------------------------------------------------------------------
	private void DoAddIntoAlbum() {
		// Without a pending song there is nothing to add.
		if( this.mAddMusicInfo == null )
			return;
		
		bool check = false;
		
		// A song already in the album shows an alert and sends nothing.
		for( int i = 0; i < this.mMusicList.Length; ++i ) {
			if( this.mMusicList[i] == this.mAddMusicInfo.music_idx ) {
				AlertData alert = new AlertData( 	GlobalData.GetString( StringDataEnum.AlertMsg.MYALBUM_ADD ),
					                             	string.Format( GlobalData.GetString( StringDataEnum.AlertMsg.MYALBUM_ADD_ALREADY ), this.mAddMusicInfo.title ),
					                             	GlobalData.GetString( StringDataEnum.UITEXT.OK ) 	);
				
				GUI_Main.Instance.Popup( PopupControl.Kind.Alert, ContentsControl.CONTENTS_POSITION, null, alert );
				return;
			}
		}

		// Takes the first empty slot, e.g. [5, 9, 0, ...] adding 12 gives [5, 9, 12, ...].
		for( int i = 0; i < this.mMusicList.Length; ++i ) {
			if( this.mMusicList[i] <= 0 ) {
				this.mMusicList[i] = this.mAddMusicInfo.music_idx;
				check = true;
				break;
			}
		}
		
		// The full ten-slot list is sent, not just the new song.
		if( check ) {
			C2G_SetMyAlbumMusicList packet = new C2G_SetMyAlbumMusicList();
			
			packet.myalbum_idx = this.mAlbumInfo.myalbum_idx;
			packet.slot1_music_idx = this.mMusicList[0];
			packet.slot2_music_idx = this.mMusicList[1];
			packet.slot3_music_idx = this.mMusicList[2];
			packet.slot4_music_idx = this.mMusicList[3];
			packet.slot5_music_idx = this.mMusicList[4];
			packet.slot6_music_idx = this.mMusicList[5];
			packet.slot7_music_idx = this.mMusicList[6];
			packet.slot8_music_idx = this.mMusicList[7];
			packet.slot9_music_idx = this.mMusicList[8];
			packet.slot10_music_idx = this.mMusicList[9];

			BRIVONOR.Singleton<Network>.Instance.SendPacket( packet );
			
			// The count and text are updated before the ack arrives, e.g. 2 becomes 3 and shows
			// "3/10".
			this.mAlbumMusicCount++;
			this.UpdateAlbumInfo();
			
			this.mAddMusicInfo = null;

			GlobalData.Instance.bAddMyAlbum = true;

			GUI_Main.Instance.BlockInput( true, OnAdded );
		}else{
			// No empty slot among the ten: shows the full alert and leaves the list unchanged.
			AlertData alert = new AlertData( GlobalData.GetString( StringDataEnum.AlertMsg.MYALBUM ), GlobalData.GetString( StringDataEnum.AlertMsg.MYALBUM_FULL ), GlobalData.GetString( StringDataEnum.UITEXT.OK ) );
			
			GUI_Main.Instance.Popup( PopupControl.Kind.Alert, ContentsControl.CONTENTS_POSITION, null, alert );
		}
	}
	
	//----------------------------------------------------------------------------
	private void OnNewAlbumTitleInputHandler( string text ) {
		// Receives the purchase popup's text field input; the last value is kept for the packet.
		this.mNewAlbumTitle = text;
	}

	/// <summary>
	/// Button 1 is the OK button set as ButtonText2 in OnTwiceAddMyAlbumNotify; it sends the typed
	/// title along with DEFAULT_ALBUM_NAME1 for the first album.
	/// </summary>
	private void OnConfirmTwiceAddMyAlbumNotify( int btnIndex, PopupControl.Kind kind ) {
		if( btnIndex == 1 ) {
			C2G_TwiceAddMyAlbum packet = new C2G_TwiceAddMyAlbum();
			
			packet.pre_album_idx = this.mAlbumInfo.myalbum_idx;
			packet.myalbum_title = this.mNewAlbumTitle;
			packet.firstAlbum_title = GlobalData.Instance.DEFAULT_ALBUM_NAME1;
			
			BRIVONOR.Singleton<Network>.Instance.SendPacket( packet );
		}
	}

	//2013.02.15 플레이어 데이터 없을 때 만들고, 앨범 하나 만들기
	private void OnTwiceAddMyAlbumNotify( int btnIndex, PopupControl.Kind kind ) {
		// Button 1 confirms the purchase. GEM is checked against Album_Cost[1], then a popup with
		// a text field asks for the new title.
		if( btnIndex == 1 ) {
			// GEM 체크
			if( BRIVONOR.Singleton<NetworkData>.Instance.GEM >= BRIVONOR.Singleton<NetworkData>.Instance.Album_Cost[1] ) {
				//빈앨범 생성 후 입력하고 다음 패킷을 보내야함
				AlertData alert = new AlertData(	GlobalData.GetString( StringDataEnum.AlertMsg.NEWMYALBUM ),
					                            	GlobalData.GetString( StringDataEnum.AlertMsg.NEWMYALBUM_NEW ),
					                             	GlobalData.GetString( StringDataEnum.UITEXT.CANCEL ) );
				
				// The first button is Cancel and ButtonText2 is OK, so OK arrives as index 1.
				alert.UseTextField = true;
				alert.ButtonText2 = GlobalData.GetString( StringDataEnum.UITEXT.OK );
				alert.TextFieldInputHandler = OnNewAlbumTitleInputHandler;
				
				GUI_Main.Instance.Popup( PopupControl.Kind.Alert, ContentsControl.CONTENTS_POSITION, OnConfirmTwiceAddMyAlbumNotify, alert );
			}else{
				AlertData alert = new AlertData(	GlobalData.GetString( StringDataEnum.ShopText.SHOP_GEM), 
					                             	string.Format( "{0}", GlobalData.GetString( StringDataEnum.ShopText.SHOP_GEMFailed) ),
					                             	GlobalData.GetString( StringDataEnum.UITEXT.OKTEXT ) );
				
				GUI_Main.Instance.Popup( PopupControl.Kind.Alert, ContentsControl.CONTENTS_POSITION, null, alert );
			}
		}
	}

	//2013.02.15 이미 플레이어 데이터 있고 앨범 하나 만들기
	private void OnBuyEmptyAlbumNotify( int btnIndex, PopupControl.Kind kind ) {
		// Button 1 (OK) sends the create request with the title typed into the popup.
		if( btnIndex == 1 ) {
			C2G_AddNewMyAlbum packet = new C2G_AddNewMyAlbum();
			
			packet.pre_album_idx = this.mAlbumInfo.myalbum_idx;
			packet.new_myalbum_title = this.mNewAlbumTitle;
			
			BRIVONOR.Singleton<Network>.Instance.SendPacket( packet );
		}
	}
	
	//2013.02.15 플레이어 데이터 있고 추가앨범 1개 이상 구입을 하려고 할 시에
	private void OnBuyMyAlbumNotify( int btnIndex, PopupControl.Kind kind ) {
		// Same flow as OnTwiceAddMyAlbumNotify, but GEM is checked against the price at this
		// slot's own -idx-1 entry.
		if( btnIndex == 1 ) {

			// GEM체크 
			if( BRIVONOR.Singleton<NetworkData>.Instance.GEM >= BRIVONOR.Singleton<NetworkData>.Instance.Album_Cost[ this.mAlbumInfo.myalbum_idx * -1  - 1 ] ) { 

				AlertData alert = new AlertData(	GlobalData.GetString( StringDataEnum.AlertMsg.NEWMYALBUM ),
					                          	GlobalData.GetString( StringDataEnum.AlertMsg.NEWMYALBUM_NEW ),
					                            GlobalData.GetString( StringDataEnum.UITEXT.CANCEL ) );
				
				alert.UseTextField = true;
				alert.ButtonText2 = GlobalData.GetString( StringDataEnum.UITEXT.OK );
				alert.TextFieldInputHandler = OnNewAlbumTitleInputHandler;
				
				GUI_Main.Instance.Popup( PopupControl.Kind.Alert, ContentsControl.CONTENTS_POSITION, OnBuyEmptyAlbumNotify, alert );
			}
			else{
				AlertData alert = new AlertData(	GlobalData.GetString( StringDataEnum.ShopText.SHOP_GEM), 
					                           	string.Format( "{0}", GlobalData.GetString( StringDataEnum.ShopText.SHOP_GEMFailed) ),
					                           	GlobalData.GetString( StringDataEnum.UITEXT.OKTEXT ) );
				
				GUI_Main.Instance.Popup( PopupControl.Kind.Alert, ContentsControl.CONTENTS_POSITION, null, alert );
			}
		}
	}
	
	//----------------------------------------------------------------------------
	private void OnRenameClicked( IUIObject obj )
	{
		// Starts inline rename: the clear button is disabled, the name text is hidden, and the
		// rename field is shown and filled with the current title.
		Debug.Log("!!!");
		
		this.EnableClearBtn( false );
		
		this.m_AlbumNameText.gameObject.SetActiveRecursively(false);
		this.m_btnRenameTextField.Hide( false );
		this.m_txtRenameTextField.SetText( string.Empty );
		
		this.m_RenameTextField.Init(OnInputShowHandler, OnInputHandler);	
		this.m_RenameTextField.SetText( this.mAlbumInfo.title );
		// Kept so a rejected rename can be undone in OnG2C_SetMyAlbumNewTitleAck.
		this.mPreAlbumTitle = this.mAlbumInfo.title;

		if( this.mOnRenameHandler != null ) {
			this.mOnRenameHandler(this.AlbumIndex);
		}

		// The keyboard helper uses the same show and input handlers as the text field, starting
		// from the current title.
		PBN_KeyboardHelper.Instance.SetInputDelegate( OnInputShowHandler, OnInputHandler );
		PBN_KeyboardHelper.Instance.Open( this.mAlbumInfo.title, false, false );
		PBN_KeyboardHelper.Instance.UpdateNewText( this.mAlbumInfo.title );
		this.m_RenameTextField.SetFocus();
	}


	/// <summary>
	/// On show, the rename button is disabled. On hide, the owner is told and the button is enabled
	/// again; then the rename is sent if it was not canceled and the text changed.
	/// </summary>
	void OnInputShowHandler(bool bShow, bool isCanceled)
	{
		if(bShow)
		{
			this.EnableRenameBtn(false);
		}
		else
		{	
			if(this.mOnRenameFinishHandler != null)
			{
				this.mOnRenameFinishHandler();
			}
			this.EnableRenameBtn(true);

			if(!isCanceled && this.mAlbumInfo.title != m_RenameTextField.GetText())
			{
				// The title is changed locally before the server replies; the ack restores
				// mPreAlbumTitle on failure.
				this.mAlbumInfo.title = this.m_RenameTextField.GetText();
				this.UpdateAlbumInfo();
				
				C2G_SetMyAlbumNewTitle packet = new C2G_SetMyAlbumNewTitle();
				
				packet.myalbum_idx = this.mAlbumInfo.myalbum_idx;
				packet.new_myalbum_title = this.mAlbumInfo.title;
				
				// Set before sending so this slot's ack handler knows the reply is its own.
				this.mRenameRequested = true;
				BRIVONOR.Singleton<Network>.Instance.SendPacket( packet );
			}
			
			
			// The field is closed and hidden whether or not a rename was sent.
			m_RenameTextField.Close();
			this.m_btnRenameTextField.Hide( true );
			this.m_txtRenameTextField.SetText( string.Empty );
			
		}
	}

	void OnInputHandler(string inputText)
	{
		//입력버튼 패킷을 받았을 때 테스트가 어쨌든 들어오기 때문에 이 함수를 써야한다.
		Debug.Log("!!!!!");
	}

	//----------------------------------------------------------------------------
	private void OnClearClicked( IUIObject obj ) {
		// The first button is the clear button and the second is Cancel, so clear arrives as index
		// 0.
		AlertData alert = new AlertData( 	GlobalData.GetString( StringDataEnum.AlertMsg.CLEARMYALBUM ),
											GlobalData.GetString( StringDataEnum.AlertMsg.CLEARMYALBUM_CLEAR_MSG ),
											GlobalData.GetString( StringDataEnum.AlertMsg.CLEARMYALBUM_CLEAR_BTN ) );
		alert.ButtonText2 = GlobalData.GetString( StringDataEnum.UITEXT.CANCEL );
		
		GUI_Main.Instance.Popup( PopupControl.Kind.Alert, ContentsControl.CONTENTS_POSITION, this.OnClearPopupNotify, alert );
	}
	
	private void OnClearPopupNotify( int btnIndex, PopupControl.Kind popupKind ) {
		// Sends all ten slots as 0 and empties the local list without waiting for the ack.
		if( btnIndex == 0 ) {
			C2G_SetMyAlbumMusicList packet = new C2G_SetMyAlbumMusicList();
			
			packet.myalbum_idx = this.mAlbumInfo.myalbum_idx;
			packet.slot1_music_idx = 0;
			packet.slot2_music_idx = 0;
			packet.slot3_music_idx = 0;
			packet.slot4_music_idx = 0;
			packet.slot5_music_idx = 0;
			packet.slot6_music_idx = 0;
			packet.slot7_music_idx = 0;
			packet.slot8_music_idx = 0;
			packet.slot9_music_idx = 0;
			packet.slot10_music_idx = 0;

			
			BRIVONOR.Singleton<Network>.Instance.SendPacket( packet );
			
			// The count goes to 0 here, so the text reads "0/10" at once.
			for( int i = 0; i < this.mMusicList.Length; ++i ) {
				this.mMusicList[i] = 0;
			}
			
			this.mAlbumMusicCount = 0;
			
			this.UpdateAlbumInfo();
			
			AlertData alert = new AlertData( 	GlobalData.GetString( StringDataEnum.AlertMsg.CLEARMYALBUM ),
												GlobalData.GetString( StringDataEnum.AlertMsg.CLEARMYALBUM_CLEAR_OK ), 
												GlobalData.GetString( StringDataEnum.UITEXT.OK ) );
			
			GUI_Main.Instance.Popup( PopupControl.Kind.Alert, ContentsControl.CONTENTS_POSITION, null, alert );
		}
	}
	
	//----------------------------------------------------------------------------
	public void EnableEditable( bool bEnable ) {
		// Rename and clear buttons appear only for -1 and existing albums (index above -2); clear
		// is enabled only when the album has songs.
		this.mEnableEditable = bEnable;

		if( this.mEnableEditable  && this.mAlbumInfo.myalbum_idx > -2 ) {
			if( this.mAlbumInfo != null ) {
				this.m_RenameBtn.gameObject.SetActiveRecursively(true);
				this.m_ClearBtn.gameObject.SetActiveRecursively(true);
				
				if( this.mAlbumMusicCount > 0 )
					this.EnableClearBtn( true );
				else
					this.EnableClearBtn( false );	
			}
		}else{
			this.m_RenameBtn.gameObject.SetActiveRecursively(false);
			this.m_ClearBtn.gameObject.SetActiveRecursively(false);

			this.m_btnRenameTextField.Hide( true );
			this.m_txtRenameTextField.SetText( string.Empty );
		}
		
		// While editing, the slot's own button is disabled, so only the rename and clear buttons
		// respond.
		if( this.mButton != null ) {
			this.mButton.controlIsEnabled = !bEnable;
		}
	}
	
	//----------------------------------------------------------------------------
	public void EnablePlayable( bool bEnable ) {
		// Enabling shows the play button only for an album with songs; for an empty album the
		// button is left unchanged.
		this.mEnablePlayable = bEnable;
		
		if( this.mEnablePlayable ) {
			if( mAlbumInfo != null && mAlbumMusicCount > 0 )
				this.m_PlayBtn.gameObject.SetActiveRecursively( true );
		}else{
			this.m_PlayBtn.gameObject.SetActiveRecursively( false );
		}
	}
	
	//----------------------------------------------------------------------------
	public void EnableRenameBtn( bool bEnable ) {
		// MyAlbumIndex -1 이상은 앨범 이름 수정이 가능하다.
		if( this.mAlbumInfo.myalbum_idx > -2 )
			this.m_AlbumNameText.gameObject.SetActiveRecursively( bEnable );	
		//----------------------------------------------
		this.m_RenameBtn.controlIsEnabled = bEnable;
		
		// Enabled fades alpha from 0.5 to 1.0; disabled fades from 1.0 to 0.5.
		float from = bEnable ? 0.5f : 1.0f;
		float to = bEnable ? 1.0f : 0.5f;
		
		AnimateFadeAlpha.Do(	this.m_RenameBtn.gameObject,
								EZAnimation.ANIM_MODE.By,
								from,
								to,
								false,
								EZAnimation.GetInterpolator( EZAnimation.EASING_TYPE.Linear ),
								0.0f,
								0.0f );
	}
	
	private void EnableClearBtn( bool bEnable ) {
		this.m_ClearBtn.controlIsEnabled = bEnable;
		
		// Same 0.5 to 1.0 fade as the rename button.
		float from = bEnable ? 0.5f : 1.0f;
		float to = bEnable ? 1.0f : 0.5f;
		
		AnimateFadeAlpha.Do(	this.m_ClearBtn.gameObject,
							EZAnimation.ANIM_MODE.By,
							from,
							to,
							false,
							EZAnimation.GetInterpolator( EZAnimation.EASING_TYPE.Linear ),
							0.0f,
							0.0f );
	}
	
	public void EnableAddBtn( bool bEnable ) {
		this.m_AddBtn.controlIsEnabled = bEnable;
		
		// Unlike rename and clear, the add button fades fully between 0 and 1.
		float from = bEnable ? 0.0f : 1.0f;
		float to = bEnable ? 1.0f : 0.0f;
		
		AnimateFadeAlpha.Do(	this.m_AddBtn.gameObject,
		                    EZAnimation.ANIM_MODE.By,
		                    from,
		                    to,
		                    false,
		                    EZAnimation.GetInterpolator( EZAnimation.EASING_TYPE.Linear ),
		                    0.0f,
		                    0.0f );
	}
	
	//----------------------------------------------------------------------------
	private void OnG2C_AddNewMyAlbumAndAddMusicAck( G2C_AddNewMyAlbumAndAddMusicAck packet ) {
		// Releases the input block set when the create-with-song request was sent.
		GUI_Main.Instance.BlockInput( false, null );

		Debug.Log( packet );
		Debug.Log( packet.pre_album_idx + " // " + this.mAlbumInfo.myalbum_idx );
		// GEM is taken from the reply even when the request failed.
		BRIVONOR.Singleton<NetworkData>.Instance.GEM = packet.result_gem;
		
		// Only the slot whose index matches the request's pre_album_idx takes the new index and
		// title.
		if( 0 == packet.return_code && packet.pre_album_idx == this.mAlbumInfo.myalbum_idx ) {
			
			this.mAlbumInfo.myalbum_idx = packet.new_myalbum_idx;
			this.mAlbumInfo.title = packet.new_myalbum_title;
			// The new album holds just the pending song in slot 0, so the count is set to 1.
			this.mMusicList[0] = this.mAddMusicInfo.music_idx;
			this.mIsAddState = false;
			
			this.mAlbumMusicCount = 1;
			this.UpdateAlbumInfo();

			// After buying a locked slot (index below -1), the whole album list is requested
			// again.
			if( packet.pre_album_idx < -1 ) {
				C2G_RequestMyAlbumList req = new C2G_RequestMyAlbumList();
				BRIVONOR.Singleton<Network>.Instance.SendPacket( req );

			}
		}
		
		// Set whatever the return code.
		if( !GlobalData.Instance.isExistMyAlbum ) {
			GlobalData.Instance.isExistMyAlbum = true;
		}
		
		// The pending song and add state are cleared, and the owner is notified, even on failure.
		this.mAddMusicInfo = null;
		this.mIsAddState = false;
		
		if( this.mOnAddedHandler != null ) {
			this.mOnAddedHandler();
		}
	}
	
	private void OnG2C_AddNewMyAlbumAck( G2C_AddNewMyAlbumAck packet ) {
		// Reply to a plain album purchase; the new album starts empty, so the count is 0.
		Debug.Log( packet.pre_album_idx + " / " + this.mAlbumInfo.myalbum_idx );
		BRIVONOR.Singleton<NetworkData>.Instance.GEM = packet.result_gem;

		if( 0 == packet.return_code && packet.pre_album_idx == this.mAlbumInfo.myalbum_idx ) {
			this.mAlbumInfo.myalbum_idx = packet.new_myalbum_idx;
			this.mAlbumInfo.title = packet.new_myalbum_title;
			this.mAlbumMusicCount = 0;
			
			Debug.Log( packet.new_myalbum_title );
			
			this.UpdateAlbumInfo();
			
			if( packet.pre_album_idx < -1 ) {
				C2G_RequestMyAlbumList req = new C2G_RequestMyAlbumList();
				BRIVONOR.Singleton<Network>.Instance.SendPacket( req );
			}
		}
		
		if( !GlobalData.Instance.isExistMyAlbum ) {
			GlobalData.Instance.isExistMyAlbum = true;
		}
		
		this.mIsAddState = false;
	}
	
	private void OnG2C_SetMyAlbumNewTitleAck( G2C_SetMyAlbumNewTitleAck packet ) {
		// The flag is read and cleared first, so a later ack for another slot's rename cannot roll
		// back this one.
		bool isOwnRename = this.mRenameRequested;
		this.mRenameRequested = false;
		if( packet.return_code != 0 && isOwnRename ) {
			this.mAlbumInfo.title = mPreAlbumTitle;
			this.UpdateAlbumInfo();

			AlertData alert = new AlertData( 	GlobalData.GetString( StringDataEnum.AlertMsg.MYALBUM ),
												GlobalData.GetString( StringDataEnum.AlertMsg.MYALBUM_RENAME_FAIL ), 
												GlobalData.GetString( StringDataEnum.UITEXT.OK ) );
			
			GUI_Main.Instance.Popup( PopupControl.Kind.Alert, ContentsControl.CONTENTS_POSITION, null, alert );
		}
		
		// The clear button is refreshed after every title ack, since OnRenameClicked disabled it.
		if( this.mAlbumMusicCount > 0 )
			this.EnableClearBtn( true );
		else
			this.EnableClearBtn( false );
	}
	
	private void OnG2C_RequestMyAlbumMusicListAck( G2C_RequestMyAlbumMusicListAck packet ) {
		Debug.Log("void OnG2C_RequestMyAlbumMusicListAck(G2C_RequestMyAlbumMusicListAck packet)");
		// Removed on the first ack received, before the index check.
		BRIVONOR.Singleton<NetworkHandler>.Instance.Remove_G2C_Handler< G2C_RequestMyAlbumMusicListAck >( this.OnG2C_RequestMyAlbumMusicListAck );
		
		// A list for another album is ignored and the input block stays in place.
		if( packet.myalbum_idx != this.mAlbumInfo.myalbum_idx )
			return;
		
		GUI_Main.Instance.BlockInput( false, true, true );
		
		// The shared play data is reset before the album fields are filled in.
		GlobalData.Instance.g_NowPlayData.Clear();
		
		GlobalData.Instance.g_NowPlayData.album_title = this.mAlbumInfo.title;
		GlobalData.Instance.g_NowPlayData.is_album_play = true;
		GlobalData.Instance.g_NowPlayData.is_album_play_random = this.mIsPlayRandom;

		System.Collections.Generic.List<_GetMusicInfobyAlbumIDX> musicList = new System.Collections.Generic.List<_GetMusicInfobyAlbumIDX>();
		
		for( int i = 0; i < packet.musicList.Count; ++i ) {
			musicList.Add( (_GetMusicInfobyAlbumIDX)packet.musicList[i] );
		}
		
		// Random play goes to the random loader; ordered play starts from position 0. Either way,
		// cancel calls OnLoadingCanceled.
		if( this.mIsPlayRandom ) {
			GUI_Main.Instance.MusicRandomLoadingActive( musicList, packet.myalbum_idx, OnLoadingCanceled );
		}else{
			GUI_Main.Instance.MusicLoadingActive( musicList, packet.myalbum_idx, 0, OnLoadingCanceled );
		}
	}
	
	private void OnG2C_SetMyAlbumMusicListAck( G2C_SetMyAlbumMusicListAck packet ) {
		// Releases input for both add and clear requests, whether they succeed or fail.
		GUI_Main.Instance.BlockInput( false, null );
		
		if( packet.return_code != 0 ) {
			return;
		}
		
		// Only a successful reply ends add state and notifies the owner.
		this.mIsAddState = false;
		
		if( null != this.mOnAddedHandler ) {
			this.mOnAddedHandler();
		}
	}
	
	private void OnG2C_TwiceAddMyAlbumPlusAddMusicAck( G2C_TwiceAddMyAlbumAck packet ) {
		// Reply to creating the first album; handled like OnG2C_AddNewMyAlbumAck, with the title
		// taken from myalbum_title.
		Debug.Log( packet.pre_album_idx + " / " + this.mAlbumInfo.myalbum_idx );
		BRIVONOR.Singleton<NetworkData>.Instance.GEM = packet.result_gem;
		
		if( 0 == packet.return_code && packet.pre_album_idx == this.mAlbumInfo.myalbum_idx ) {
			this.mAlbumInfo.myalbum_idx = packet.new_myalbum_idx;
			this.mAlbumInfo.title = packet.myalbum_title;
			this.mAlbumMusicCount = 0;
			
			Debug.Log( packet.myalbum_title );
			
			this.UpdateAlbumInfo();
			
			if( packet.pre_album_idx < -1 )
			{
				C2G_RequestMyAlbumList req = new C2G_RequestMyAlbumList();
				BRIVONOR.Singleton<Network>.Instance.SendPacket( req );
			}
		}
		
		if( !GlobalData.Instance.isExistMyAlbum )
		{
			GlobalData.Instance.isExistMyAlbum = true;
		}
	}
	
	//----------------------------------------------------------------------------
	private void OnAdded() {
		// Callback passed to BlockInput; forwards to the owner's added handler when one is set.
		if( this.mOnAddedHandler != null ) {
			this.mOnAddedHandler();
		}
	}

	//----------------------------------------------------------------------------
	private void OnLoadingCanceled()
	{
		// Called when song loading is canceled; it only calls PlayMainBGM with false.
		GUI_Main.Instance.PlayMainBGM( false );
	}
}
