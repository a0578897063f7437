/*
 * Shows the cover, title and artist of a played song, and hides the buy button when the song's
 * purchase type needs no purchase or after a purchase ack. Text is cleared on enable and the image
 * loader is closed on disable.
 */
using UnityEngine;

public class MusicInfo : UnityBehaviour
{
	public ImageLoader m_ImageLoader;
	public FT_Text m_TitleText;
	public FT_Text m_ArtistText;
	public UIButton m_BuyButton;
	
	protected override void DoOnEnable()
	{
		base.DoOnEnable();

		m_TitleText.SetText(string.Empty);
		m_ArtistText.SetText(string.Empty);
	}

	protected override void DoOnDisable()
	{
		base.DoOnDisable();
		m_ImageLoader.Close();
	}
	
	public void OnResultUpdate(PlayMusicData playMusicData)
	{
		m_ImageLoader.SetImage(playMusicData.mMusicInfo.album_asset_idx, DownloadData.DATA_TYPE.Thumbnail);
		m_ImageLoader.UpdateState();
		
		m_TitleText.SetText(playMusicData.mMusicInfo.title);
		m_ArtistText.SetText(playMusicData.mMusicInfo.music_artist_name);
		
		byte purchaseType = playMusicData.mMusicInfo.purchase_type;
		// Types 0, 6 and 7 hide the buy button; other types leave the button's current state
		// unchanged.
		if (purchaseType == 0 || purchaseType == 6 || purchaseType == 7)
		{
			if (m_BuyButton != null)
			{
				m_BuyButton.gameObject.SetActiveRecursively(false);
			}
		}
	}
	
	public void OnPurchaseMusicAck(G2C_PurchaseMusicAck packet)
	{
		// Any purchase ack hides the button; the packet's contents are not read.
		if (m_BuyButton != null)
		{
			m_BuyButton.gameObject.SetActiveRecursively(false);
		}
	}
}
