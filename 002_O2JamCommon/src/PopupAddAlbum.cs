/*
 * Shows a popup that lists up to four of the user's albums and lets the user pick a slot to add
 * music to. ShowPopup stores the album list and the caller's click callback, and hands back
 * SetMyAlbumMusicListAck through its out parameter so the caller can deliver the server's reply. A
 * slot click goes to that callback; if it returns true, input is blocked and a timeout clock runs
 * in DoUpdate. The reply redraws the slots and stops the clock, while a timeout shows a disconnect
 * alert whose close handler leaves play and destroys the popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupAddAlbum : UnityBehaviour
{
	public UIButton m_btnClose;

	public UIButton[] m_btnAlbum = new UIButton[0];
	public FT_Text[] m_txtName = new FT_Text[0];
	public FT_Text[] m_txtCount = new FT_Text[0];
	
	public EZAnimate m_popupBG;
	public GameObject m_objPopup;

	public GameObject m_objBlockInput;
	public PackedSprite m_imgLoadingIndicator;
	/// <summary>
	/// Timeout in whole seconds; DoUpdate fires only once the elapsed seconds are strictly greater
	/// than this.
	/// </summary>
	public int m_nTimeOut;

	/// <summary>
	/// True only while a slot click is waiting for the reply; it gates the timeout check in
	/// DoUpdate.
	/// </summary>
	private bool m_bUpdate;
	private int m_nCurrentTime;
	private DateTime m_dtmBeginningTime;

	private GUI_AddAlbum.delegateOnAddAlbumClick m_AddAlbumHandle;
	List<GUI_AddAlbum.GUIAddAlbumData> m_lstAlbumData;

	/// <summary>
	/// Wires indices 0 to 3 directly, so m_btnAlbum needs at least four buttons.
	/// </summary>
	protected override void DoStart()
	{
		m_btnClose.SetValueChangedDelegate(this.OnClose);

		m_btnAlbum[0].SetValueChangedDelegate( this.OnClickSlot1 );
		m_btnAlbum[1].SetValueChangedDelegate( this.OnClickSlot2 );
		m_btnAlbum[2].SetValueChangedDelegate( this.OnClickSlot3 );
		m_btnAlbum[3].SetValueChangedDelegate( this.OnClickSlot4 );

		m_objBlockInput.SetActiveRecursively( false );
	}

	/// <summary>
	/// ShowPopup must run before any slot is clicked, because OnClickSlot calls m_AddAlbumHandle
	/// without a null check.
	/// </summary>
	public void ShowPopup( List<GUI_AddAlbum.GUIAddAlbumData> _lstAlbumData, GUI_AddAlbum.delegateOnAddAlbumClick _delegateOnAddAlbumClick, out GUI_AddAlbum.delegateSetMyAlbumMusicListAck _delegateSetMyAlbumMusicListAck )
	{
		m_lstAlbumData = _lstAlbumData;
		m_AddAlbumHandle = _delegateOnAddAlbumClick;
		_delegateSetMyAlbumMusicListAck = this.SetMyAlbumMusicListAck;
		Init();

		m_popupBG.PlayAnim(0);
	}
	
	/// <summary>
	/// Resets every slot to disabled and blank first, so slots with no album stay unusable. Each
	/// album index must exist in m_btnAlbum, m_txtName and m_txtCount.
	/// </summary>
	private void Init()
	{
		foreach( UIButton btn in m_btnAlbum )
		{
			btn.SetControlState( UIButton.CONTROL_STATE.DISABLED );
		}

		foreach( FT_Text txt in m_txtName )
		{
			txt.SetText( string.Empty );
		}

		foreach( FT_Text txt in m_txtCount )
		{
			txt.SetText( string.Empty );
		}

		int nCount = m_lstAlbumData.Count;
		for( int i = 0 ; i < nCount ; ++ i )
		{
			SetDisplay( i, m_lstAlbumData[ i ] );
		}
	}

	/// <summary>
	/// Enables the slot and shows filled versus total music entries, where a zero id counts as
	/// empty, e.g. lstMusic {5, 0, 12, 0} gives "2/4".
	/// </summary>
	private void SetDisplay( int _nIndex, GUI_AddAlbum.GUIAddAlbumData _AlbumData )
	{
		m_btnAlbum[ _nIndex ].SetControlState( UIButton.CONTROL_STATE.NORMAL );
		m_txtName[ _nIndex ].SetText( _AlbumData.strTitle );

		int nCurrentMusicCount = 0;
		int nTotalMusicCount = _AlbumData.lstMusic.Count;
		for( int i = 0 ; i < nTotalMusicCount ; ++ i )
		{
			if( _AlbumData.lstMusic[ i ] != 0 )
			{
				++ nCurrentMusicCount;
			}
		}
		m_txtCount[ _nIndex ].SetText( string.Format( "{0}/{1}", nCurrentMusicCount, nTotalMusicCount ) );
	}

	private void OnClickSlot1( IUIObject _Obj )
	{
		OnClickSlot( 0 );
	}

	private void OnClickSlot2( IUIObject _Obj )
	{
		OnClickSlot( 1 );
	}

	private void OnClickSlot3( IUIObject _Obj )
	{
		OnClickSlot( 2 );
	}

	private void OnClickSlot4( IUIObject _Obj )
	{
		OnClickSlot( 3 );
	}


	private void OnClickSlot( int _nSlot )
	{
		// Only when the callback accepts the slot does the popup wait for a reply; a false return
		// leaves the UI unchanged.
		if( m_AddAlbumHandle( _nSlot ) )
		{
			m_objBlockInput.SetActiveRecursively( true );
			m_imgLoadingIndicator.PlayAnim("Active");

			m_bUpdate = true;
			m_nCurrentTime = 0;
			m_dtmBeginningTime = DateTime.Now;
		}
	}

	private void OnClose(IUIObject obj)
	{
		Destroy(this.gameObject);
	}

	public void Rotate( int nAngle )
	{
		m_objPopup.transform.localEulerAngles = new Vector3( 0.0f, 0.0f, nAngle );
	}

	/// <summary>
	/// Unlike Init, this does not reset slots first, so only indices present in the new list are
	/// redrawn.
	/// </summary>
	private void SetMyAlbumMusicListAck( List<GUI_AddAlbum.GUIAddAlbumData> _lstAlbumData )
	{
		m_bUpdate = false;
		m_imgLoadingIndicator.StopAnim();
		m_objBlockInput.SetActiveRecursively( false );

		m_lstAlbumData = _lstAlbumData;

		int nCount = m_lstAlbumData.Count;
		for( int i = 0 ; i < nCount ; ++ i )
		{
			SetDisplay( i, m_lstAlbumData[ i ] );
		}
	}

	/// <summary>
	/// Runs DoUpdate only when MonoBehaviourUpdateAllow is set and passes any exception to
	/// HandleException, so a failure does not escape Unity's Update.
	/// </summary>
	protected void Update()
	{
		try
		{
			if (MonoBehaviourUpdateAllow)
				DoUpdate();
		}
		catch(Exception e)
		{
			HandleException(e);
		}
	}

	protected override void DoUpdate()
	{
		base.DoUpdate();

		if( false == m_bUpdate )
		{
			return;
		}

		TimeSpan ts = DateTime.Now - m_dtmBeginningTime;
		// TotalSeconds is truncated, so with m_nTimeOut 10 the alert appears once 11 full seconds
		// have passed.
		m_nCurrentTime = (int)ts.TotalSeconds;

		if( m_nCurrentTime > m_nTimeOut )
		{
			m_bUpdate = false;
			m_imgLoadingIndicator.StopAnim();
			m_objBlockInput.SetActiveRecursively( false );

			O2Singleton<GUI_GamePlay>.Ptr.ShowAlertPopup( OnCloseClick, null, GlobalData.GetString(StringDataEnum.Network.DISCONNECTED), string.Empty, GlobalData.GetString(StringDataEnum.UITEXT.NOTIFICATION), string.Empty, string.Empty );
		}
	}

	/// <summary>
	/// Clears random play, resets the play data, returns to the GUI sub-scene, stops all music and
	/// then destroys this popup.
	/// </summary>
	private void OnCloseClick()
	{
		if( GlobalData.Instance.g_NowPlayData.is_play_random )
		{
			GlobalData.Instance.g_NowPlayData.is_play_random = false;
		}

		GlobalData.Instance.g_NowPlayData.PlayClear();
		O2Singleton<GUI_GamePlay>.Ptr.LoadSubScene(GUI_GamePlay.SubScene.GUI);

		PB_Audio.AllMusicStop(false);

		OnClose(null);
	}
}
