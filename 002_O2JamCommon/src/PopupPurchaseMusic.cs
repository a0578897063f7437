/*
 * Shows a music purchase confirmation built from an AddMusicInfo passed to UpdateParam: the title
 * and thumbnail, the user's coin or gem balance, and a price tag in normal or sale form. Init
 * parents the image loader under m_objImage before UpdateParam loads into it, and DoOnDestroy
 * closes that loader.
 */
using UnityEngine;

public class PopupPurchaseMusic : PopupBase
{
	private const string PURCHASEMUSIC_RESOURCE_PATH = "_PURCHASEMUSIC";
	
	public FT_Text m_txtTitle;
	public GameObject m_objImage;
	public ImageLoader m_ImageLoader;
	public FT_Text m_txtMusicTitle;
	public FT_Text m_txtImpormation;
	public PackedSprite m_imgMymoneyIcon;
	public FT_Text m_txtMymoneyTitle;
	public FT_Text m_txtMymoney;
	
	public FT_Text m_txtPriceTitle;
	public PackedSprite m_imgPriceIcon;
	public FT_Text m_txtPrice;
	
	public PackedSprite m_imgPriceIcon_sale;
	public PackedSprite m_imgPriceSaleIcon_sale;
	public FT_Text m_txtPrice_sale;
	public FT_Text m_txtPriceSale_sale;
	public PackedSprite m_imgPriceSaleLine;
	public GameObject m_objPrice;
	public GameObject m_objSalePrice;
	
	/// <summary>
	/// Balance shown in the wallet row. It starts at 0 and keeps the previous value when the
	/// purchase type is neither coin nor gem.
	/// </summary>
	private int m_nMyMoney;
	
	
	
	protected override void DoOnDestroy()
	{
		base.DoOnDestroy();
		m_ImageLoader.Close();
	}
	
	public override void Init(PopupBase.delegateOnClicked handler)	
	{
		//Title 설정
		m_txtTitle.SetText( GlobalData.GetString(StringDataEnum.UITEXT.PURCHASE_MUSIC) );		
		
		m_ImageLoader.SetParent( m_objImage );
		
		base.Init(handler);
	}
	
	public override void UpdateParam(params object[] _Params)
	{
		base.UpdateParam(_Params);
		
		AddMusicInfo _AddMusicInfo = (AddMusicInfo) _Params[0];
		
		Update2Info( _AddMusicInfo.title, _AddMusicInfo.album_asset_idx );
		Update3Mymoney( _AddMusicInfo.purchase_type );
		Update4PriceTag( _AddMusicInfo.purchase_type, _AddMusicInfo.purchase_gem_cost, _AddMusicInfo.purchase_sale_gem_cost );
	}
	
	
	
	void Update2Info(string _strTitle, string _strAssetIndex)
	{
		m_txtMusicTitle.SetText( string.Format("'{0}'", _strTitle) );
		m_txtImpormation.SetText( GlobalData.GetString(StringDataEnum.UITEXT.Purchase_OK) );
		
		// With atlas caching on, the loader is pointed at the atlas material; otherwise a
		// thumbnail image is set. Both paths then start the download.
		if(ImageCache.Instance.UseAtlasCache())
		{
			m_ImageLoader.IsAtlasMaterial(_strAssetIndex, DownloadData.DATA_TYPE.Thumbnail);
		}
		else
		{
			m_ImageLoader.SetImage( _strAssetIndex, DownloadData.DATA_TYPE.Thumbnail, true );
		}
		
		m_ImageLoader.BeginDownload();
	}
	
	void Update3Mymoney(byte _bPurchaseType)
	{
		int nIconIndex = 0;
		
		// Icon frame 0 is the coin image and frame 1 the gem image; an unknown type keeps frame 0.
		if(_bPurchaseType == (byte)(GlobalEnum.PurchaseMusicType.Coin))
		{
			nIconIndex = 0;		//코인 이미지
			m_nMyMoney = (int)BRIVONOR.Singleton<NetworkData>.Instance.Coin;
		}
		else if(_bPurchaseType == (byte)(GlobalEnum.PurchaseMusicType.Gem))
		{
			nIconIndex = 1;		//젬 이미지
			m_nMyMoney = (int)BRIVONOR.Singleton<NetworkData>.Instance.GEM;
		}
		
		m_imgMymoneyIcon.PlayAnim(nIconIndex);
		m_txtMymoney.SetText( m_nMyMoney.ConvertNumberTo3DigitComma() );
	}
	
	void Update4PriceTag(byte _bPurchaseType , int _nPrice, int _nSalePrice)
	{
		int nIconIndex = 0;
		
		if(_bPurchaseType == (byte)(GlobalEnum.PurchaseMusicType.Coin))
		{
			//하드코딩
			nIconIndex = 0;		//코인 이미지
		}
		else if(_bPurchaseType == (byte)(GlobalEnum.PurchaseMusicType.Gem))
		{
			//하드코딩
			nIconIndex = 1;		//젬 이미지
		}
		
		m_imgPriceIcon.PlayAnim(nIconIndex);
		// All three price icons use the same frame, so the normal and sale tags show the same
		// currency.
		m_imgPriceIcon_sale.PlayAnim(nIconIndex);
		m_imgPriceSaleIcon_sale.PlayAnim(nIconIndex);
		
		m_txtPrice.SetText( _nPrice.ConvertNumberTo3DigitComma() );
		m_txtPrice_sale.SetText( _nPrice.ConvertNumberTo3DigitComma() );
		m_txtPriceSale_sale.SetText( _nSalePrice.ConvertNumberTo3DigitComma() );
		// Chooses which tag is visible: price 500 with sale 300 shows the plain price group, while
		// price 300 with sale 500 shows the sale group.
		if(_nPrice >= _nSalePrice)
		{
			m_objPrice.SetActiveRecursively(true);
			m_objSalePrice.SetActiveRecursively(false);
		}
		else
		{
			m_objPrice.SetActiveRecursively(false);
			m_objSalePrice.SetActiveRecursively(true);
		}
		
		// Init on the sale text runs after its SetText, so GetVerticesWidth measures the new price
		// and the line sprite is stretched to that width.
		m_txtPriceSale_sale.Init();
		m_imgPriceSaleLine.width = m_txtPriceSale_sale.GetVerticesWidth();
	}
	
	protected override void OnContentClicked (int index)
	{
		base.OnContentClicked (index);
	}
}
