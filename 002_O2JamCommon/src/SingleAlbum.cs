/*
 * Album entry that, after the base setup, fills the title and gem-cost texts and picks which
 * currency icon to show from purchase_type. It then loads the thumbnail either from the atlas
 * cache or as a direct image.
 */
using UnityEngine;

public class SingleAlbum : AlbumBase
{
	public FT_Text m_TitleText;
	public FT_Text m_CostText;
	public SimpleSprite m_PointIcon;
	public SimpleSprite m_GemIcon;

	public override void Init(int _nPage, AddMusicInfo _lstMusicInfo, delegateOnSelected selectedHandler)
	{
		base.Init(_nPage, _lstMusicInfo, selectedHandler);

		if(m_TitleText != null)
		{
			m_TitleText.SetText(_lstMusicInfo.title);
		}
		
		if(m_CostText != null)
		{
			m_CostText.SetText(_lstMusicInfo.purchase_gem_cost.ToString());
		}
		
		m_GemIcon.Hide(false);
		m_PointIcon.Hide(false);
		// Type 1 hides the gem icon, type 2 hides the point icon, and any other value shows both.
		if(_lstMusicInfo.purchase_type == 1)
		{
			m_GemIcon.Hide(true);
		}
		else if(_lstMusicInfo.purchase_type == 2)
		{
			m_PointIcon.Hide(true);
		}

		m_ImageLoader.SetParent(gameObject);
		if (ImageCache.Instance.UseAtlasCache())
		{
			m_ImageLoader.IsAtlasMaterial(_lstMusicInfo.album_asset_idx, DownloadData.DATA_TYPE.Thumbnail);
		}
		else
		{
			m_ImageLoader.SetImage(_lstMusicInfo.album_asset_idx, DownloadData.DATA_TYPE.Thumbnail, true);
		}
	}

	/// <summary>
	/// Closes the image loader after the base close.
	/// </summary>
	public override void Close()
	{
		base.Close();

		m_ImageLoader.Close();
	}
	
	protected override void OnClick()
	{

	}
}
