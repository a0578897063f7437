using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's purchased songs (MyInventory). Paging, image downloads and slide arrows are
/// StoreMusicList's; only the tiles differ: CollectionSingleAlbum (title and the number held),
/// popped from the inventory's own pool, instead of the store's SingleAlbum with its price.
/// </summary>
public class InventoryMusicList : StoreMusicList
{
	protected override AlbumBase GetAlbum( GameObject obj )
	{
		return obj.GetComponent<CollectionSingleAlbum>();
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

		StartCoroutine( AddMusic( false, _nPage, addList, false, bSortIsASC ) );
	}
}
