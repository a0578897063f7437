/*
 * Shows a purchase-confirmation popup for one music track. Init stores the caller's OK and cancel
 * handlers, hooks them to the buttons and sets the fixed labels. UpdateParam then takes an
 * AddMusicInfo from its first argument and fills in the track title, the thumbnail, the player's
 * balance and the price tag. Purchase type 1 uses the coin balance and icon state 0, and type 2
 * uses gems and state 1. Init must run before UpdateParam because it attaches the image loader to
 * its parent. Either button runs its handler and then hides and destroys the popup, which closes
 * the loader.
 */
using UnityEngine;
using System.Text;

public class GUI_PurchasePopup : UnityBehaviour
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


	public UIButton m_btnOK;
	public UIButton m_btnCANCLE;

	public GameObject m_objPopup;

	/// <summary>
	/// Balance being displayed. It is reassigned only for purchase types 1 and 2, so any other type
	/// shows the previous value, which is 0 on a fresh popup.
	/// </summary>
	int m_nMyMoney = 0;

	/// <summary>
	/// Set by Init and possibly null. Each click handler checks for null before invoking its
	/// delegate.
	/// </summary>
	EZValueChangedDelegate mOnClickCancleHandler;
	EZValueChangedDelegate mOnClickOkHandler;

	protected override void DoOnDestroy()
	{
		base.DoOnDestroy();

		// Releases the thumbnail loader along with the popup, which both button handlers destroy.
		m_ImageLoader.Close();
	}
	
	public void Init(EZValueChangedDelegate _OnClickCancleHandler, EZValueChangedDelegate _OnClickOkHandler)
	{
		mOnClickCancleHandler = _OnClickCancleHandler;
		mOnClickOkHandler = _OnClickOkHandler;

		m_btnOK.SetValueChangedDelegate(OnClickedOK);
		m_btnCANCLE.SetValueChangedDelegate(OnClickedCANCLE);

		m_txtTitle.SetText( GlobalData.GetString(StringDataEnum.UITEXT.PURCHASE_MUSIC) );
		
		m_ImageLoader.SetParent(m_objImage);

		m_txtMymoneyTitle.SetText("MY MONEY");
		m_txtPriceTitle.SetText("PRICE");
	}

	public void UpdateParam(params object[] _Params)
	{
		// Only element 0 is read, and it must be an AddMusicInfo. The cast throws on any other
		// type, and an empty array throws on the index.
		AddMusicInfo addInfo = (AddMusicInfo)_Params[0];
		Update2Info(addInfo.title, addInfo.album_asset_idx);
		Update3Mymoney(addInfo.purchase_type);
		Update4PriceTag(addInfo.purchase_type, addInfo.purchase_gem_cost, addInfo.purchase_sale_gem_cost);
	}

	public void Rotate(int nAngle)
	{
		m_objPopup.transform.localEulerAngles = new Vector3(0, 0, nAngle);
	}

	// 2.정보
	void Update2Info(string _strTitle, string _strAssetIndex)
	{
		m_txtMusicTitle.SetText(string.Format("'{0}'", _strTitle));
		m_txtImpormation.SetText( GlobalData.GetString(StringDataEnum.UITEXT.Purchase_OK) );

		// Both branches only queue the thumbnail request. Nothing loads until BeginDownload below.
		if(ImageCache.Instance.UseAtlasCache())
		{
			m_ImageLoader.IsAtlasMaterial(_strAssetIndex, DownloadData.DATA_TYPE.Thumbnail);
		}
		else
		{
			m_ImageLoader.SetImage(_strAssetIndex, DownloadData.DATA_TYPE.Thumbnail, true);
		}

		m_ImageLoader.BeginDownload();
	}

	// 3.타입에 따른 상태(타이틀 + 내 머니)
	void Update3Mymoney(byte _bPurchaseType)
	{
		int nState = 0;

		// Type 1 takes the coin balance and type 2 the gem balance. The cast truncates the balance
		// to int.
		if(_bPurchaseType == 1)
		{
			nState = 0;
			m_nMyMoney = (int)NetworkData.Instance.Coin;
		}
		else if(_bPurchaseType == 2)
		{
			nState = 1;
			m_nMyMoney = (int)NetworkData.Instance.GEM;
		}

		m_imgMymoneyIcon.PlayAnim(nState);

		m_txtMymoney.SetText( DRATERIA_Text.ConvertNumberTo3DigitComma(m_nMyMoney) );
	}

	// 4.프라이스 가격표
	void Update4PriceTag(byte _bPurchaseType, int _nPrice, int _nSalePrice)
	{
		int nState = 0;

		// Same type-to-frame mapping as Update3Mymoney. Any type other than 1 or 2 falls back to
		// frame 0.
		if( (_bPurchaseType == 1) )
		{
			nState = 0;
		}
		else if( (_bPurchaseType == 2) )
		{
			nState = 1;
		}

		m_imgPriceIcon.PlayAnim(nState);
		m_imgPriceIcon_sale.PlayAnim(nState);
		m_imgPriceSaleIcon_sale.PlayAnim(nState);

		m_txtPrice.SetText( DRATERIA_Text.ConvertNumberTo3DigitComma(_nPrice) );

		// The sale panel shows the regular price next to the sale price, while the plain panel
		// shows only the regular price.
		m_txtPrice_sale.SetText( DRATERIA_Text.ConvertNumberTo3DigitComma(_nPrice) );
		m_txtPriceSale_sale.SetText( DRATERIA_Text.ConvertNumberTo3DigitComma(_nSalePrice) );


		// Exactly one panel is left active. For example, price 300 with sale 200 shows m_objPrice,
		// and price 300 with sale 400 shows m_objSalePrice.
		if(_nPrice >= _nSalePrice )
		{
			m_objPrice.SetActiveRecursively	(true);
			m_objSalePrice.SetActiveRecursively	(false);
		}
		else
		{
			m_objPrice.SetActiveRecursively	(false);
			m_objSalePrice.SetActiveRecursively	(true);
		}
		
		
		// The sale text is re-initialised right after SetText, so the width read next comes from
		// the new number. m_imgPriceSaleLine is then stretched to that width.
		m_txtPriceSale_sale.Init();

		m_imgPriceSaleLine.width = m_txtPriceSale_sale.GetVerticesWidth();
	}

	void OnClickedOK(IUIObject _Obj)
	{
		if(mOnClickOkHandler != null)
		{
			// The handler runs while the popup is still active, before it is hidden.
			mOnClickOkHandler(_Obj);
		}
		
		gameObject.SetActiveRecursively(false);
		// Destroy is deferred to the end of the frame, so the object is hidden first to remove it
		// from view at once.
		Destroy(gameObject);

	}

	void OnClickedCANCLE(IUIObject _Obj)
	{
		if(mOnClickCancleHandler != null)
		{
			mOnClickCancleHandler(_Obj);
		}

		gameObject.SetActiveRecursively(false);
		Destroy(gameObject);

	}
}
