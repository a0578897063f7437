/*
 * Shows a song's purchase price in the detail view and runs the purchase flow. Active sets the
 * purchase button's state from purchase_type and hides the price sprites. OnActiveAnimEnd sets the
 * button state again. OnRequestMusicDetailInfoAck fills in the two prices from the server packet.
 * A click opens the PurchaseMusic popup. Confirming it sends C2G_PurchaseMusic. The reply comes
 * back through OnG2C_PurchaseMusicAck, which is registered only while this item is enabled.
 * m_nPrice and m_nSalePrice are set by the detail ack and read when the popup is built, so the
 * detail ack must arrive before a click sends meaningful costs.
 */
using UnityEngine;

public class PurchaseDetailItem : DetailItemBase
{
	public UIButton m_btnPurchase;			//< 곡구매하기버튼.
	public FT_Text m_txtPurchaseCost;
	public FT_Text m_txtPurchaseSaleCost;
	public PackedSprite m_icnPurchaseCost;
	public PackedSprite m_icnPurchaseSaleCost;
	public PackedSprite m_imgPurchaseArrow;
	public PackedSprite m_imgPurchaseLine;

	private int m_nPrice;
	private int m_nSalePrice;


	protected override void	DoOnEnable()
	{
		base.DoOnEnable();
		//When it is fully purchased, the result is received.
		BRIVONOR.Singleton<NetworkHandler>.Instance.Add_G2C_Handler<G2C_PurchaseMusicAck>( OnG2C_PurchaseMusicAck );
	}

	/// <summary>
	/// Removes the same handler that DoOnEnable adds, so a disabled item does not react to purchase
	/// replies.
	/// </summary>
	protected override void DoOnDisable()
	{
		base.DoOnDisable();
		BRIVONOR.Singleton<NetworkHandler>.Instance.Remove_G2C_Handler<G2C_PurchaseMusicAck>( OnG2C_PurchaseMusicAck );
	}


	public override void	Active( _GetMusicInfobyAlbumIDX	_MusicInfo )
	{
		base.Active( _MusicInfo );
		
		// The click delegate is set again each time the item is activated.
		m_btnPurchase.SetValueChangedDelegate( OnPurchaseClicked );

		// Purchase types 0, 6 and 7 disable the button. Every other type enables it.
		// OnActiveAnimEnd repeats the same check.
		switch( _MusicInfo.purchase_type )
		{
			case 0:
			case 6:
			case 7:
			{
				Debug.Log( "this music can not purchase - : " + _MusicInfo.purchase_type.ToString() );
				m_btnPurchase.SetControlState( UIButton.CONTROL_STATE.DISABLED );
				break;
			}
			
			default:
			{
				m_btnPurchase.SetControlState( UIButton.CONTROL_STATE.NORMAL );
				break;
			}
		}

		// The price sprites stay hidden until OnRequestMusicDetailInfoAck shows the ones that
		// apply.
		m_icnPurchaseSaleCost.Hide( true );
		m_icnPurchaseCost.Hide( true );
		m_imgPurchaseArrow.Hide( true );
		m_imgPurchaseLine.Hide( true );
	}

	public override void	OnActiveAnimEnd( _GetMusicInfobyAlbumIDX	_MusicInfo )
	{
		base.OnActiveAnimEnd( _MusicInfo );
		
		switch( _MusicInfo.purchase_type )
		{
			case 0:
			case 6:
			case 7:
			{
				Debug.Log( "this music can not purchase - : " + _MusicInfo.purchase_type.ToString() );
				m_btnPurchase.SetControlState( UIButton.CONTROL_STATE.DISABLED );
				break;
			}
			
			default:
			{
				m_btnPurchase.SetControlState( UIButton.CONTROL_STATE.NORMAL );
				break;
			}
		}
	}

	public override void	OnRequestMusicDetailInfoAck( G2C_RequestMusicDetailInfoAck _Packet )
	{
		base.OnRequestMusicDetailInfoAck( _Packet );

		// m_nPrice takes the gem cost and m_nSalePrice takes the origin cost.
		m_nPrice	 = _Packet.purchase_gem_cost;
		m_nSalePrice = _Packet.purchase_origin_cost;

		switch( _Packet.purchase_type )
		{
			case 0:
			case 6:
			case 7:
			{
				break;
			}
			
			default:
			{
				// If the gem cost is below the origin cost, both prices are shown with the arrow
				// and line. For example, 800 against 1000 shows both. If the costs are equal or
				// the gem cost is higher, only the cost icon is shown, and its text holds
				// m_nSalePrice.
				if( m_nPrice < m_nSalePrice )
				{
					m_icnPurchaseSaleCost.Hide( false );
					// Purchase type 1 plays icon animation 0, and every other purchasable type
					// plays animation 1.
					m_icnPurchaseSaleCost.PlayAnim( ( _Packet.purchase_type == 1 ) ? 0 : 1 );
					m_icnPurchaseCost.Hide( false );
					m_icnPurchaseCost.PlayAnim( ( _Packet.purchase_type == 1 ) ? 0 : 1 );
					m_imgPurchaseArrow.Hide( false );
					m_imgPurchaseArrow.PlayAnim( 0 );
					m_imgPurchaseLine.Hide( false );

					m_txtPurchaseSaleCost.SetText( DRATERIA_Text.ConvertNumberTo3DigitComma( m_nSalePrice ) );
					m_txtPurchaseCost.SetText( DRATERIA_Text.ConvertNumberTo3DigitComma( m_nPrice ) );

					//	size update.
					m_txtPurchaseSaleCost.Init();
					// Init runs after SetText so the measured vertex width fits the new text. The
					// line sprite is then sized to the width of the origin-price text.
					m_imgPurchaseLine.width = m_txtPurchaseSaleCost.GetVerticesWidth();
					m_imgPurchaseLine.CalcSize();
				}
				else
				{
					m_icnPurchaseCost.Hide( false );
					m_icnPurchaseCost.PlayAnim( ( _Packet.purchase_type == 1 ) ? 0 : 1 );
					m_txtPurchaseCost.SetText( DRATERIA_Text.ConvertNumberTo3DigitComma( m_nSalePrice ) );
				}

				break;
			}
		}
	}

	public override void CleanUp()
	{
		base.CleanUp();

		m_txtPurchaseCost.SetText( string.Empty );
		m_txtPurchaseSaleCost.SetText( string.Empty );

		m_icnPurchaseCost.Hide( true );
		m_icnPurchaseSaleCost.Hide( true );
		m_imgPurchaseArrow.Hide( true );
		m_imgPurchaseLine.Hide( true );
	}


	//===============================================================
	#region CallBack
	
	private void OnPurchaseClicked( IUIObject _Obj )
	{
		// album_idx is filled from music_idx, and both costs come from the values stored by the
		// detail ack.
		AddMusicInfo _MusicInfo = new AddMusicInfo();
		_MusicInfo.album_asset_idx	= m_MusicInfo.album_asset_idx;
		_MusicInfo.album_idx		= m_MusicInfo.music_idx;
		_MusicInfo.purchase_gem_cost		= m_nPrice;
		_MusicInfo.purchase_sale_gem_cost	= m_nSalePrice;

		_MusicInfo.purchase_type	= m_MusicInfo.purchase_type;
		_MusicInfo.title			= m_MusicInfo.title;

		PopupBackground _Popup = GUI_Main.Instance.Popup( PopupControl.Kind.PurchaseMusic, OnPurchaseMusicClick ); 
		_Popup.UpdateParam( new System.Object[] { _MusicInfo } );
	}

	private void OnPurchaseMusicClick( int _nIndex, PopupControl.Kind _eKind )
	{
		// Only popup index 1 sends the request; other indexes do nothing.
		if( 1 == _nIndex )
		{
			// Input is blocked before the request is sent. The ack handler in this class does not
			// lift the block.
			GUI_Main.Instance.BlockInput( true, true, true );

			C2G_PurchaseMusic _Packet = new C2G_PurchaseMusic();
			_Packet.music_idx	= m_MusicInfo.music_idx;
			BRIVONOR.Singleton<Network>.Instance.SendPacket( _Packet );
		}
	}

	private void OnPurchasePointAndGemClick( int _nIndex, PopupControl.Kind _eKind )
	{
		if( 1 == _nIndex )
		{
			GlobalData.Instance.g_SelectedStoreAtMusicSelect = false;
			// Purchase type 1 opens the point store tab, and any other type opens the gem store
			// tab.
			GlobalEnum.SubMenus _SubMenus = ( 1 == m_MusicInfo.purchase_type ) ? ( GlobalEnum.SubMenus.STOREPOINTGEM_Point ) : ( GlobalEnum.SubMenus.STOREPOINTGEM_Gem );
			GUI_Main.Instance.ActiveStoreGUI( GlobalEnum.MainMenus.STORE_Coin, _SubMenus );
		}
	}

	private	void	OnG2C_PurchaseMusicAck( G2C_PurchaseMusicAck packet )
	{
		// For return codes 90002 and 90003 the handler returns early and leaves the button and
		// prices unchanged.
		if( packet.return_code == 90002 || packet.return_code == 90003)
		{
			//InsufficientMoney.
			return;
		}

		// Any other return code disables the button and clears the price texts and sprites.
		m_btnPurchase.SetControlState( UIButton.CONTROL_STATE.DISABLED );
		
		m_txtPurchaseCost.SetText( string.Empty );
		m_txtPurchaseSaleCost.SetText( string.Empty );
		
		m_icnPurchaseCost.Hide( true );
		m_icnPurchaseSaleCost.Hide( true );
		m_imgPurchaseArrow.Hide( true );
		m_imgPurchaseLine.Hide( true );
	}

	#endregion
}
