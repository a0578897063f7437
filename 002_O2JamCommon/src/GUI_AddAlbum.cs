/*
 * Lets the player add the song just played to one of their albums from the play screen.
 * RequestMyAlbumListAck turns the server's album list into ten-slot lists, shows the popup with
 * OnAddAlbumClickHandler as the click callback, and keeps the handler the popup returns. A click
 * writes the song into the local list and sends either a new-album packet or the updated slots.
 * SetMyAlbumMusicListAck later passes that list back to the popup. An empty slot is 0 locally,
 * while the server reports it as -1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GUI_AddAlbum
{
	#region AddAlbum data structure
	public class GUIAddAlbumData
	{
		public string strTitle;
		public List<int> lstMusic = new List<int>();
	};
	#endregion

    #region constval
    const int MAX_MYALBUM = 4;
	#endregion

	#region delegate
	public delegate bool delegateOnAddAlbumClick( int _nIdxMyalbum );
	public delegate void delegateSetMyAlbumMusicListAck( List<GUIAddAlbumData> _lstAlbumData );
	#endregion

	#region data field
	delegateSetMyAlbumMusicListAck	m_SetMyAlbumMusicListHandler;

	/// <summary>
	/// This is the album count as the server reported it. It stays 0 while only the local
	/// placeholder album exists, and becomes 1 once the first album is requested.
	/// </summary>
	int							m_nNumMyAlbum;
	List<_GetMyAlbumInfo>		m_lstMyalbum;
	List<GUIAddAlbumData>		m_lstAlbumData;
	#endregion
	
	#region method
	public GUI_AddAlbum()
	{
	}
	
	void Clear()
	{
		this.m_nNumMyAlbum = 0;
		if( null != this.m_lstMyalbum )
			this.m_lstMyalbum.Clear();
		this.m_lstMyalbum = null;
		
		if( null != this.m_lstAlbumData )
			this.m_lstAlbumData.Clear();
		this.m_lstAlbumData = null;
	}
	
	#region AddAlbum packet response receive method
	public void RequestMyAlbumListAck( G2C_RequestMyAlbumListAck packet )
	{
		this.Clear();
		
		this.m_nNumMyAlbum = packet.albumList.Count;
		
		// After Clear this list is always null here. When the server sent albums, the list is
		// replaced by a new list holding the packet's entries.
		if( null == this.m_lstMyalbum )
			this.m_lstMyalbum = new List<_GetMyAlbumInfo>();
		if( 0 != this.m_nNumMyAlbum )
		{
			this.m_lstMyalbum = packet.albumList.GetRange(0, packet.albumList.Count);
		}
		else
		{
			// With no album on the server, one placeholder under the default name, with every slot
			// set to -1, stands in so the popup still has a target.
			_GetMyAlbumInfo datMyalbum = new _GetMyAlbumInfo();
			datMyalbum.title = GlobalData.Instance.DEFAULT_ALBUM_NAME1;
			datMyalbum.album_music_idx1 = -1;
			datMyalbum.album_music_idx2 = -1;
			datMyalbum.album_music_idx3 = -1;
			datMyalbum.album_music_idx4 = -1;
			datMyalbum.album_music_idx5 = -1;
			datMyalbum.album_music_idx6 = -1;
			datMyalbum.album_music_idx7 = -1;
			datMyalbum.album_music_idx8 = -1;
			datMyalbum.album_music_idx9 = -1;
			datMyalbum.album_music_idx10 = -1;
			this.m_lstMyalbum.Add( datMyalbum );
		}
		
		if( null == this.m_lstAlbumData )
			this.m_lstAlbumData = new List<GUIAddAlbumData>();
		// Example: 3 server albums give 3 entries, while 0 albums still give 1 entry for the
		// placeholder.
		int nMaxMyalbum = ( 0 == this.m_nNumMyAlbum ) ? ( 1 ) : ( this.m_nNumMyAlbum );
		for( int nIdxMyalbum = 0; nIdxMyalbum < nMaxMyalbum; ++nIdxMyalbum )
		{
			GUIAddAlbumData datAlbum = new GUIAddAlbumData ();
			datAlbum.strTitle = this.m_lstMyalbum [ nIdxMyalbum ].title;
			// Each album always gets exactly ten entries, in slot order, and -1 becomes 0. Code
			// below treats 0 as an empty slot and reads indexes 0 to 9.
			datAlbum.lstMusic.Add( ( -1 == this.m_lstMyalbum [ nIdxMyalbum ].album_music_idx1 ) ? ( 0 ) : ( this.m_lstMyalbum [ nIdxMyalbum ].album_music_idx1 ) );
			datAlbum.lstMusic.Add( ( -1 == this.m_lstMyalbum [ nIdxMyalbum ].album_music_idx2 ) ? ( 0 ) : ( this.m_lstMyalbum [ nIdxMyalbum ].album_music_idx2 ) );
			datAlbum.lstMusic.Add( ( -1 == this.m_lstMyalbum [ nIdxMyalbum ].album_music_idx3 ) ? ( 0 ) : ( this.m_lstMyalbum [ nIdxMyalbum ].album_music_idx3 ) );
			datAlbum.lstMusic.Add( ( -1 == this.m_lstMyalbum [ nIdxMyalbum ].album_music_idx4 ) ? ( 0 ) : ( this.m_lstMyalbum [ nIdxMyalbum ].album_music_idx4 ) );
			datAlbum.lstMusic.Add( ( -1 == this.m_lstMyalbum [ nIdxMyalbum ].album_music_idx5 ) ? ( 0 ) : ( this.m_lstMyalbum [ nIdxMyalbum ].album_music_idx5 ) );
			datAlbum.lstMusic.Add( ( -1 == this.m_lstMyalbum [ nIdxMyalbum ].album_music_idx6 ) ? ( 0 ) : ( this.m_lstMyalbum [ nIdxMyalbum ].album_music_idx6 ) );
			datAlbum.lstMusic.Add( ( -1 == this.m_lstMyalbum [ nIdxMyalbum ].album_music_idx7 ) ? ( 0 ) : ( this.m_lstMyalbum [ nIdxMyalbum ].album_music_idx7 ) );
			datAlbum.lstMusic.Add( ( -1 == this.m_lstMyalbum [ nIdxMyalbum ].album_music_idx8 ) ? ( 0 ) : ( this.m_lstMyalbum [ nIdxMyalbum ].album_music_idx8 ) );
			datAlbum.lstMusic.Add( ( -1 == this.m_lstMyalbum [ nIdxMyalbum ].album_music_idx9 ) ? ( 0 ) : ( this.m_lstMyalbum [ nIdxMyalbum ].album_music_idx9 ) );
			datAlbum.lstMusic.Add( ( -1 == this.m_lstMyalbum [ nIdxMyalbum ].album_music_idx10 ) ? ( 0 ) : ( this.m_lstMyalbum [ nIdxMyalbum ].album_music_idx10 ) );
			this.m_lstAlbumData.Add( datAlbum );
		}

		// Through the out argument, the popup hands back the handler that SetMyAlbumMusicListAck
		// calls later.
		O2Singleton< GUI_GamePlay >.Ptr.ShowAddAlbumPopup( this.m_lstAlbumData, this.OnAddAlbumClickHandler, out this.m_SetMyAlbumMusicListHandler );			
	}
	
	public void SetMyAlbumMusicListAck()
	{
		// Nothing happens if the popup left the handler null; otherwise the popup gets the slot
		// lists as the click already changed them.
		if( null != this.m_SetMyAlbumMusicListHandler )
			this.m_SetMyAlbumMusicListHandler( this.m_lstAlbumData );
	}
	#endregion
	
	#region AddAlbum packet request send method
	bool OnAddAlbumClickHandler( int _nIdxMyalbum )
	{
        // Adding is refused during an album play, and returning false tells the popup that nothing
        // was sent.
        if (GlobalData.Instance.g_NowPlayData.is_album_play == true)
        {
            Debug.Log("OnAddAlbumClickHandler is not active at AlbumPlay");
            return false;
        }

		PlayMusicData datPlayMusic = GlobalData.Instance.g_NowPlayData.GetCurrentMusicData( false );	// 앨범목록에 들어온 곡도 추가할수 있게.
		// With no server album the chosen index is not used. The song goes into the placeholder
		// through the new-album request and the count becomes 1, so a second click goes through
		// the checks below.
		if( 0 == m_nNumMyAlbum )
		{
			AddNewMyAlbumAndAddMusic( datPlayMusic );
			return true;
		}
		// The duplicate check runs first, so a full album that already holds the song reports the
		// duplicate rather than the limit.
		if( CheckSameMusic( _nIdxMyalbum, datPlayMusic ) )
			return false;
		if( CheckAlbumLimit( _nIdxMyalbum ) )
			return false;
		// The song goes into the first empty slot. Example: slots 12, 0, 7, 0 and so on take it at
		// index 1. The local list changes before any reply comes from the server.
		for( int nIdxMusic = 0; nIdxMusic < this.m_lstAlbumData[ _nIdxMyalbum ].lstMusic.Count; ++nIdxMusic )
		{
			if( 0 == this.m_lstAlbumData[ _nIdxMyalbum ].lstMusic[ nIdxMusic ] )
			{
				this.m_lstAlbumData[ _nIdxMyalbum ].lstMusic[ nIdxMusic ] = datPlayMusic.mMusicInfo.music_idx;
				break;
			}
		}
		C2G_SetMyAlbumMusicList packet = new C2G_SetMyAlbumMusicList();
		// The server numbers albums from 1, so popup index 0 is sent as 1.
		packet.myalbum_idx = _nIdxMyalbum + 1;
		packet.slot1_music_idx = this.m_lstAlbumData[ _nIdxMyalbum ].lstMusic[0];
		packet.slot2_music_idx = this.m_lstAlbumData[ _nIdxMyalbum ].lstMusic[1];
		packet.slot3_music_idx = this.m_lstAlbumData[ _nIdxMyalbum ].lstMusic[2];
		packet.slot4_music_idx = this.m_lstAlbumData[ _nIdxMyalbum ].lstMusic[3];
		packet.slot5_music_idx = this.m_lstAlbumData[ _nIdxMyalbum ].lstMusic[4];
		packet.slot6_music_idx = this.m_lstAlbumData[ _nIdxMyalbum ].lstMusic[5];
		packet.slot7_music_idx = this.m_lstAlbumData[ _nIdxMyalbum ].lstMusic[6];
		packet.slot8_music_idx = this.m_lstAlbumData[ _nIdxMyalbum ].lstMusic[7];
		packet.slot9_music_idx = this.m_lstAlbumData[ _nIdxMyalbum ].lstMusic[8];
		packet.slot10_music_idx = this.m_lstAlbumData[ _nIdxMyalbum ].lstMusic[9];
		BRIVONOR.Singleton<Network>.Instance.SendPacket(packet);
		return true;
	}
	
	void AddNewMyAlbumAndAddMusic( PlayMusicData _datPlayMusic )
	{
		this.m_nNumMyAlbum = 1;
		// This writes into the placeholder entry that RequestMyAlbumListAck created, so that
		// method must have run first.
		this.m_lstAlbumData[0].lstMusic[0] = _datPlayMusic.mMusicInfo.music_idx;

		C2G_AddNewMyAlbumAndAddMusic packet = new C2G_AddNewMyAlbumAndAddMusic ();
		packet.pre_album_idx = -1;
		packet.new_myalbum_title = GlobalData.Instance.DEFAULT_ALBUM_NAME1;
		packet.slot1_music_idx = _datPlayMusic.mMusicInfo.music_idx;
		packet.slot2_music_idx = 0;
		packet.slot3_music_idx = 0;
		packet.slot4_music_idx = 0;
		packet.slot5_music_idx = 0;
		packet.slot6_music_idx = 0;
		packet.slot7_music_idx = 0;
		packet.slot8_music_idx = 0;
		packet.slot9_music_idx = 0;
		packet.slot10_music_idx = 0;
		BRIVONOR.Singleton<Network>.Instance.SendPacket(packet);
	}
	
	bool CheckSameMusic( int _nidxAlbum, PlayMusicData _datPlayMusic )
	{
		// Stops at the first slot equal to the played song, shows a notice naming the song's
		// title, and returns true so the click is refused.
		foreach( int nMusicIdx in this.m_lstAlbumData[_nidxAlbum].lstMusic )
		{
			if( nMusicIdx == _datPlayMusic.mMusicInfo.music_idx )
			{
                O2Singleton<GUI_GamePlay>.Ptr.ShowAlertPopup(null, null, string.Format(GlobalData.GetString(StringDataEnum.AlertMsg.MYALBUM_ADD_ALREADY), _datPlayMusic.mMusicInfo.title)
					, string.Empty, GlobalData.GetString(StringDataEnum.UITEXT.NOTIFICATION), string.Empty, string.Empty );
				return true;
			}
		}
		return false;
	}
	
	bool CheckAlbumLimit( int _nidxAlbum )
	{
		bool	bAlbumLimit = true;
		// The album counts as full only when none of its ten slots is 0. Example: ten nonzero
		// slots show the full-album notice and return true.
		for( int nIdxMusic = 0;	nIdxMusic < this.m_lstAlbumData[_nidxAlbum].lstMusic.Count; ++nIdxMusic )
		{
			if( 0 == m_lstAlbumData[_nidxAlbum].lstMusic[nIdxMusic] )
				bAlbumLimit = false;
		}
		if( bAlbumLimit )
		{
            O2Singleton<GUI_GamePlay>.Ptr.ShowAlertPopup(null, null, GlobalData.GetString(StringDataEnum.AlertMsg.MYALBUM_FULL)
				, string.Empty, GlobalData.GetString(StringDataEnum.AlertMsg.MYALBUM), string.Empty, string.Empty );
			return true;
		}
		return false;
	}

	#endregion
	
	#endregion
}
