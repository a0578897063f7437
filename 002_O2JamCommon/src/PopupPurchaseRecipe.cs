/*
 * Confirms buying a recipe from an L_recipy_item_info passed to UpdateParam: its name, image and
 * description, plus the price next to the user's balance in the matching currency. Init sets the
 * fixed labels and parents the image loader, which DoOnDestroy closes.
 */
using UnityEngine;

/// <summary>
/// 꾸미기 룸에 배치할 수 있는 레시피(꾸미기용 아이템을 구매할 때 
/// 유저에게 한번 띄워주는 팝업 창, 대략 음악 구매 때랑 비슷함
/// </summary>
public class PopupPurchaseRecipe : PopupBase
{
	public FT_Text m_txtTitle;
	public GameObject m_objImage;
	public ImageLoader m_ImageLoader;
	public FT_Text m_txtRecipeTitle;
	public FT_Text m_txtImpormation;
	public FT_Text m_txtDescription;		//아이템 설명
	public PackedSprite m_imgPriceIcon;
	public PackedSprite m_imgPointIcon;
	public FT_Text m_txtPriceTitle;
	public FT_Text m_txtPointTitle;
	public FT_Text m_txtPrice;
	public FT_Text m_txtPoint;
	
	/// <summary>
	/// Balance shown under POINT; it stays unchanged from the previous call when the purchase type
	/// is neither 1 nor 2.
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
		m_txtTitle.SetText( GlobalData.GetString(StringDataEnum.UITEXT.PURCHASE_RECIPE) );		
		
		m_ImageLoader.SetParent( m_objImage );
		
		m_txtPointTitle.SetText( "POINT" );
		m_txtPriceTitle.SetText( "PRICE" );
		
		base.Init(handler);
	}
	
	public override void UpdateParam(params object[] _Params)
	{
		base.UpdateParam(_Params);
		
		L_recipy_item_info recipy_item = (L_recipy_item_info) _Params[0];

		
		Update2Info( recipy_item.itemname, recipy_item.item_image );
		Update3Description(recipy_item.item_description);
		Update4PriceTag( recipy_item.item_purchase_type, recipy_item.item_purchase_cost );
		
	}
	
	void Update2Info(string _strTitle, string _strAssetIndex)
	{
		m_txtRecipeTitle.SetText( string.Format("{0}",_strTitle) );
		m_txtImpormation.SetText( GlobalData.GetString(StringDataEnum.UITEXT.Purchase_OK) );
		
		// Unlike the music popup there is no atlas-cache branch: the image always loads as
		// Recipe_Material.
		m_ImageLoader.SetImage( _strAssetIndex, DownloadData.DATA_TYPE.Recipe_Material );
		
		m_ImageLoader.BeginDownload();
	}
	
	void Update3Description(string _strDescription)
	{
		m_txtDescription.SetText( _strDescription );
	}
	
	void Update4PriceTag( byte _bPurchaseType, int _nPrice )
	{
		int nIconIndex = 0;
		
		// Type 2 maps to the coin icon (frame 0) and the coin balance, and type 1 to the gem icon
		// (frame 1) and the gem balance. Any other value keeps frame 0.
		if(_bPurchaseType == 2)
		{
			nIconIndex = 0;		//코인 이미지
			m_nMyMoney = (int)BRIVONOR.Singleton<NetworkData>.Instance.Coin;
		}
		else if(_bPurchaseType == 1)
		{
			nIconIndex = 1;		//젬 이미지
			m_nMyMoney = (int)BRIVONOR.Singleton<NetworkData>.Instance.GEM;
		}
		
		// Both icons share the frame, so the balance and the price are shown in the same currency.
		m_imgPointIcon.PlayAnim(nIconIndex);
		m_imgPriceIcon.PlayAnim(nIconIndex);
		m_txtPoint.SetText( m_nMyMoney.ConvertNumberTo3DigitComma() );
		m_txtPrice.SetText( _nPrice.ConvertNumberTo3DigitComma() );
	}
}
