/*
 * Fills one album entry in the collection. It runs the base setup, sets the title and valid_count
 * texts when those fields are assigned, and loads the thumbnail through the atlas cache when
 * ImageCache allows it or as a direct image otherwise.
 */
using UnityEngine;

public class CollectionSingleAlbum : AlbumBase
{
    public FT_Text  m_TitleText;    // 앨범 이름
    public FT_Text  m_UsableText;   // 피스수
    
    public override void Init( int _nPage, AddMusicInfo _lstMusicInfo, delegateOnSelected selectedHandler )
    {       
        base.Init( _nPage, _lstMusicInfo, selectedHandler );
        
        // 텍스트만 별도로 셋팅
        if ( m_TitleText != null )
        {
            m_TitleText.SetText( _lstMusicInfo.title );
        }

        if( m_UsableText != null )
        {
            m_UsableText.SetText( _lstMusicInfo.valid_count.ToString() );
        }

        m_ImageLoader.SetParent( gameObject );
        
        if( ImageCache.Instance.UseAtlasCache() )
        {
            m_ImageLoader.IsAtlasMaterial( _lstMusicInfo.album_asset_idx, DownloadData.DATA_TYPE.Thumbnail );
        }
        else
        {
            m_ImageLoader.SetImage( _lstMusicInfo.album_asset_idx, DownloadData.DATA_TYPE.Thumbnail, true );
        }
        
		mButton = gameObject.GetComponent<UIButton>();
        // Both button delegates are cleared, so taps reach neither the value-changed handler nor
        // the input handler.
        mButton.SetValueChangedDelegate( null );
        mButton.SetInputDelegate( null );
    }
    
    public override void Close()
    {
        base.Close();

        m_ImageLoader.Close();
    }

    protected override void OnClick()
    {
    }

    void OnInputHandler( ref POINTER_INFO ptr )
    {      
        // Only a tap enables mIsClickEnable; any other pointer event clears it.
        if( ptr.isTap )
        {
            mIsClickEnable = true;
        }
        else
        {
            mIsClickEnable = false;
        }
    }
}
