/*
 * Plain data classes for album, music, hidden-music, my-album and ranking records, with public
 * fields and no behavior. Several of them overlap. _GetAlbumInfo and _GetMyAlbumInfo each hold ten
 * numbered music slots as separate int fields, and _GetMusicInfobyMyAlbumIDX adds only album_idx
 * to _GetMusicInfobyAlbumIDX. The byte fields such as level, grade and purchase_type hold values 0
 * to 255.
 */
using System;

public class _GetAlbumInfo {
    /// <summary>
    /// Each of the ten slots is its own field, so code that reads slot N must name that field;
    /// there is no indexer.
    /// </summary>
    public int myalbum_idx;
    public string title;
    public int slot1_music_idx;
    public int slot2_music_idx;
    public int slot3_music_idx;
    public int slot4_music_idx;
    public int slot5_music_idx;
    public int slot6_music_idx;
    public int slot7_music_idx;
    public int slot8_music_idx;
    public int slot9_music_idx;
    public int slot10_music_idx;
}

public class _GetAlbumMusicInfo {
    public int album_idx;
    public int music_idx;
    public bool is_album;
    public byte purchase_type;
    /// <summary>
    /// This class names the artist music_artist_name, while _GetMusicInfo and _GetHiddenMusicInfo
    /// use album_artist_name.
    /// </summary>
    public string music_artist_name;
    public string album_asset_idx;
    public string title;
    public byte level;
}

public class _GetHiddenMusicInfo {
    public int album_idx;
    public int music_idx;
    public bool is_album;
    public byte purchase_type;
    public string album_artist_name;
    public string album_asset_idx;
    public string title;
    public string title_kr;
    public byte level;
    public bool is_new;
    public bool is_hot;
    public bool is_featured;
    public bool is_valid;
    public byte grade;
    public bool is_perfect;
}

public class _GetMusicInfo {
    public int album_idx;
    public int music_idx;
    public bool is_album;
    public byte purchase_type;
    /// <summary>
    /// AlbumTitleBar.Init shows this name only when it is not null. It loads the thumbnail from
    /// album_asset_idx only when that is not null too, and otherwise closes the image loader.
    /// </summary>
    public string album_artist_name;
    public string album_asset_idx;
    public string title;
    public byte level;
    public bool is_new;
    public bool is_hot;
    public bool is_featured;
    public byte grade;
    public bool is_perfect;
    public bool isLocked;
    public bool isUnLocked;
}

public class _GetMusicInfobyAlbumIDX {
    public int music_idx;
    public int music_artist_name_idx;
    public string music_artist_name;
    public byte level;
    public byte popularity;
    public string title;
    public string music_asset_idx;
    public string album_asset_idx;
    public byte purchase_type;
    public int purchase_cash_cost;
    public int origin_purchase_cost;
    public int play_gem_cost;
    /// <summary>
    /// DateTime comes from the System import at the top of this file.
    /// </summary>
    public DateTime created_at;
    public int ranker_best_score;
    public string music_key;
    public byte grade;
    public bool is_new;
    public bool is_hot;
    public eMusicType music_type;
    public int best_ranker_score;
    public byte best_ranker_grade;
    public string best_ranker_location;
    public string best_ranker_nickname;
    public bool isLockMusic;
    public bool isUnlocked;
    public string unlockCondition;
}

/// <summary>
/// Inherits every field of _GetMusicInfobyAlbumIDX and adds the album index.
/// </summary>
public class _GetMusicInfobyMyAlbumIDX : _GetMusicInfobyAlbumIDX {
    public int album_idx;
}

public class _GetMyAlbumInfo {
    public int myalbum_idx;
    public string title;
    public int album_music_idx1;
    public int album_music_idx2;
    public int album_music_idx3;
    public int album_music_idx4;
    public int album_music_idx5;
    public int album_music_idx6;
    public int album_music_idx7;
    public int album_music_idx8;
    public int album_music_idx9;
    public int album_music_idx10;
}

public class _GetRankInfo {
    public int ranking;
    public string ranker_nickname;
    public int best_score;
    public string location;
    public byte ranker_level;
}

/// <summary>
/// AlbumBase stores one of these per tile and passes it to the selection callback;
/// BeginImageDownload skips loading when it is null.
/// </summary>
public class AddMusicInfo {
    public int album_idx;
    public int music_idx;
    public bool is_album;
    public byte purchase_type;
    public int purchase_gem_cost;
    public int purchase_sale_gem_cost;
    public string artist_name;
    public string album_asset_idx;
    public string title;
    public bool is_new;
    public bool is_hot;
    public int valid_count;
}
