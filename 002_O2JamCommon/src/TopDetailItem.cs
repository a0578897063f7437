/*
 * Fills the top detail row of the result album with a song's cover, title, artist and album line.
 * It hooks the base class's activation, deactivation, detail-reply and cleanup steps, and each
 * override runs the base version first.
 */
using UnityEngine;

public class TopDetailItem : DetailItemBase
{
    public ImageLoader m_AlbumImage;
    public FT_Text m_txtTitle;
    public FT_Text m_txtArtist;
    public FT_Text m_txtAlbum;

    public override void OnActiveAnimEnd(_GetMusicInfobyAlbumIDX _MusicInfo)
    {
        base.OnActiveAnimEnd(_MusicInfo);
        
        //  Asset Bundle
        if (ImageCache.Instance.UseAtlasCache())
        {
            m_AlbumImage.IsAtlasMaterial(_MusicInfo.album_asset_idx, DownloadData.DATA_TYPE.Thumbnail);
        }
        else
        {
            m_AlbumImage.SetImage(_MusicInfo.album_asset_idx, DownloadData.DATA_TYPE.Thumbnail, true);
        }

        // Both image paths, atlas or plain, end here, so the download starts only after the source
        // has been set.
        m_AlbumImage.BeginDownload();

        m_txtTitle.SetText(_MusicInfo.title);
        m_txtArtist.SetText(_MusicInfo.music_artist_name);
    }
    
    public override void OnDeActiveAnimEnd()
    {
        base.OnDeActiveAnimEnd();

        // The image loader is closed on deactivation rather than in CleanUp, which only blanks the
        // texts.
        m_AlbumImage.Close();
    }

    public override void OnRequestMusicDetailInfoAck(G2C_RequestMusicDetailInfoAck _Packet)
    {
        base.OnRequestMusicDetailInfoAck(_Packet);

        m_txtTitle.SetText(m_MusicInfo.title);
        m_txtArtist.SetText(m_MusicInfo.music_artist_name);
        // The album line reads "Title (date)", with the date formatted by GlobalData from the
        // packet's raw release date.
        m_txtAlbum.SetText(string.Format("{0} ({1})", _Packet.album_title, GlobalData.GetAlbumReleaseDate(_Packet.album_release_date)));
    }

    public override void CleanUp()
    {
        base.CleanUp();

        m_txtTitle.SetText(string.Empty);
        m_txtArtist.SetText(string.Empty);
        m_txtAlbum.SetText(string.Empty);
    }
}
