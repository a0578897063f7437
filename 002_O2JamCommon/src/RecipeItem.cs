/*
 * Shows one crafting recipe: up to four material slots with plus signs between them, a name, and a
 * result image. UpdateItemInfo, run by Init, loads each material image. It uses the unknown shader
 * for materials not owned and clears m_bRecipeComplete when any is missing. The result image is
 * shown only while m_bRecipeComplete is true; otherwise the unknown-reward sprite is shown.
 * DoOnEnable reapplies slot and reward visibility without reloading images.
 */
using UnityEngine;
 
public	class RecipeItem	: UnityBehaviour
{

	public	PackedSprite	m_CompleteImg;
	public	PackedSprite[]	m_plusImg;
	public	ImageLoader[]	m_ItemImg;
	public	ImageLoader		m_resultImg;
	public	UIButton[]		m_itemButton;
	public	UIButton		m_rewardButton;
	public	RecipeData		m_data;
	public	FT_Text			m_name;
	public	PackedSprite	m_UnknownReward;
	public	Shader			m_itemShader;
	public	Shader			m_unknownShader;
	public	ItemSelect		m_select;
	public delegate void		ItemClickDelegate( GameObject obj );
	public ItemClickDelegate	m_itemClickDelegate;

	/// <summary>
	/// Starts true and is only ever cleared, when UpdateItemInfo finds a missing material.
	/// </summary>
	bool						m_bRecipeComplete = true;

	// 구매했는지 체크 플래그. 구매 시도되면 true 가 된다.
	bool						m_bSendRewardPacket	= false;
	int							m_nSendItemIdx		= 0;


	protected override void DoOnEnable()
	{
		base.DoOnEnable();

		// Before Init has supplied data with a material list, enabling does nothing.
		if(m_data.m_item == null)
			return;

		//	슬롯 활성화 재조업.
		for( int i = 0; i < 4; i ++ )
		{
			// Slot i is shown when the recipe has more than i materials, and plus sign i-1 sits
			// before it. With three materials, slots 0 to 2 and plus signs 0 and 1 are shown,
			// while slot 3 and plus sign 2 are hidden. This needs four m_ItemImg entries and three
			// m_plusImg entries.
			if(m_data.m_item.Count > i)
			{
				if( 0 != i ) { m_plusImg[ i - 1 ].Hide( false );	}

				m_ItemImg[i].gameObject.SetActiveRecursively( true );
			}
			else
			{
				if( 0 != i ) { m_plusImg[ i - 1 ].Hide( true );	}
				
				m_ItemImg[i].gameObject.SetActiveRecursively( false );
			}
		}

		//	슬롯 셋팅.
		if(m_bRecipeComplete)
		{
			m_UnknownReward.Hide( true );
			m_resultImg.gameObject.SetActiveRecursively( true );
		}
		else
		{
			m_UnknownReward.Hide( false );
			m_resultImg.gameObject.SetActiveRecursively( false );
		}


		// The complete marker follows the reward's m_bExist flag, not whether every material is
		// owned.
		if( m_data.m_reward.m_bExist ) { m_CompleteImg.Hide( false ); }
		else { m_CompleteImg.Hide( true ); }
	}


	//	Initial
	//	Data Input when resource is complete.
	public void Init( RecipeData data, ItemClickDelegate clickDelegate )
	{
		m_data					= data;
		m_itemClickDelegate		= clickDelegate;

		UpdateItemInfo();
	}


	private void UpdateItemInfo()
	{
		for( int i = 0; i < 4; ++i )
		{
			if( m_data.m_item.Count > i )
			{
				if( 0 != i ) { m_plusImg[ i - 1 ].Hide( false ); }

				//	not complete material.
				if( false == m_data.m_item[ i ].m_bExist )
				{
					m_bRecipeComplete					= false;
					// A missing material switches the slot to the unknown shader, but its image is
					// still loaded below.
					m_ItemImg[ i ].renderer.material.shader	= m_unknownShader;
				}
				else
				{
					m_ItemImg[ i ].renderer.material.shader	= m_itemShader;
				}

				m_ItemImg[ i ].gameObject.SetActiveRecursively( true );
				m_ItemImg[ i ].SetImage( m_data.m_item[ i ].m_assetIndex, DownloadData.DATA_TYPE.Recipe_Material );
			}
			else
			{
				if( 0 != i ) { m_plusImg[ i - 1 ].Hide( true ); }
				m_ItemImg[ i ].gameObject.SetActiveRecursively( false );
			}
		}

		m_name.SetText( m_data.m_strName );

		if( m_bRecipeComplete )
		{
			m_UnknownReward.Hide( true );
			m_resultImg.gameObject.SetActiveRecursively( true );
			// The reward image uses the Recipe_Material data type, the same as the materials.
			m_resultImg.SetImage( m_data.m_reward.m_assetIndex, DownloadData.DATA_TYPE.Recipe_Material );
		}
		else
		{
			m_UnknownReward.Hide( false );
			m_resultImg.gameObject.SetActiveRecursively( false );
		}


		if( m_data.m_reward.m_bExist ) { m_CompleteImg.Hide( false ); }
		else { m_CompleteImg.Hide( true ); }
	}

	//구매시도 성공.
	private void OnPurchaseRecipe()
	{
		// The entry at m_nSendItemIdx is read, marked as existing, and written back into the list.
		// Its slot then switches to the normal item shader.
		ItemInfo item					= m_data.m_item[ m_nSendItemIdx ];
		item.m_bExist					= true;

		m_data.m_item[ m_nSendItemIdx ]	= item;

		m_ItemImg[ m_nSendItemIdx ].renderer.material.shader = m_itemShader;
	}
}
