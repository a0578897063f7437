/*
 * Shows an item panel with entry and exit animations. Init turns the panel on, hooks the close, OK
 * and purchase buttons to their handlers, and shows or hides controls by item type. It then plays
 * half-second scale, position and rotation animations, and the rotation's end callback moves on to
 * the image step. Close plays the reverse animations and closes the image loader when the rotation
 * ends. The purchase button opens a recipe-purchase popup through GUI_Main.
 */
using UnityEngine;

public class ItemSelect : UnityBehaviour 
{
	//////////////////////////////////////////////////////////////////////////
	// @ Enumerators
	//////////////////////////////////////////////////////////////////////////
	public enum itemType
	{
		TYPE_MATERIAL	= 0,
		TYPE_REWARD		= 1,
	}

	public delegate void purchaseRecipeDelegate();

	//////////////////////////////////////////////////////////////////////////
	// @ Instance Methods & Variables
	//////////////////////////////////////////////////////////////////////////
	public ImageLoader					m_image;

	public FT_Text						m_title;
	public FT_Text						m_name;
	public FT_Text						m_description;

	public UIButton						m_ok;
	public UIButton						m_close;
	public UIButton						m_btnPurchase;

	/// <summary>
	/// Chooses which controls UpdateInfoData shows. Defaults to material.
	/// </summary>
	private itemType					m_type			= itemType.TYPE_MATERIAL;

	public Shader						m_itemShader	= null;
	public Shader						m_unknownShader	= null;

	private bool						m_bExist		= false;
	private bool						m_bUnknown		= false;

	private int							m_nItemIndex	= 0;

	private purchaseRecipeDelegate		m_purchaseHandler = null;

	protected override void DoOnEnable()
	{
		base.DoOnEnable();
	}

	protected override void DoOnDisable()
	{
		base.DoOnDisable();
	}

	private void Init()
	{
		//////////////////////////////////////////////////////////////////////////

		gameObject.SetActiveRecursively(true);
		// Runs after the recursive activation above, so the image stays hidden while every other
		// child is shown. If the order were swapped, the image would be turned back on.
		m_image.gameObject.SetActiveRecursively(false);

		m_close.SetValueChangedDelegate( OnClose );
		m_ok.SetValueChangedDelegate( OnAccept );
		m_btnPurchase.SetValueChangedDelegate( OnPurchaseClicked );


		//////////////////////////////////////////////////////////////////////////

		UpdateInfoData();


		//////////////////////////////////////////////////////////////////////////
		float scaleZ = transform.localScale.z;
		// From mode grows x and y from 0 to 1 with ExponentialOut over 0.5 s. The current z scale
		// is passed as both ends, so depth is left unchanged.
		AnimateScale.Do(gameObject,
			EZAnimation.ANIM_MODE.From,
			new Vector3(0f, 0f, scaleZ),
			new Vector3(1f, 1f, scaleZ),
			EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ExponentialOut),
			0.5f);

		Vector3 start = transform.localPosition;
		Vector3 end = transform.localPosition;
		// Only x and y are zeroed, so a panel placed at (120, -40, 5) slides in from (0, 0, 5).
		start.x = 0f;
		start.y = 0f;
		AnimatePosition.Do(gameObject,
			EZAnimation.ANIM_MODE.From,
			start,
			end,
			false, false,
			true, true,
			EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ExponentialOut),
			0.5f);

		// A full -360° turn about x back to zero. Of the three animations, only this one carries
		// the end callback, which fires after 0.5 s with no delay.
		AnimateRotation.Do(gameObject,
			EZAnimation.ANIM_MODE.From,
			new Vector3(-360f, 0f, 0f),
			Vector3.zero,
			EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ExponentialOut),
			0.5f,
			0f,
			null, OnActiveAnimEnd);
	}

	private void UpdateInfoData()
	{
		// Material hides the OK button. Reward hides the description and shows OK.
		switch( m_type )
		{
			case itemType.TYPE_MATERIAL :
			{
				m_ok.gameObject.SetActiveRecursively(false);
			}
			break;
			case itemType.TYPE_REWARD :
			{
				m_description.gameObject.SetActiveRecursively(false);
				m_ok.gameObject.SetActiveRecursively(true);
			}
			break;
		}
	}

	private void OnActiveAnimEnd(EZAnimation anim)
	{
		DownloadImage();
	}

	private void DownloadImage()
	{
	}

	//////////////////////////////////////////////////////////////////////////

	private void OnAccept(IUIObject obj)
	{
		if( m_bExist == false )
		{
		}
	}

	private void OnClose(IUIObject obj)
	{
		Close();
	}

	//////////////////////////////////////////////////////////////////////////

	public void Close()
	{
		float scaleZ = transform.localScale.z;
		AnimateScale.Do(gameObject,
			EZAnimation.ANIM_MODE.From,
			new Vector3(1f, 1f, scaleZ),
			new Vector3(0f, 0f, scaleZ),
			EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ExponentialIn),
			0.5f);

		// Start and end are both the current position, so this animation leaves the panel where it
		// is.
		Vector3 start = transform.localPosition;
		Vector3 end = transform.localPosition;
		AnimatePosition.Do(gameObject,
			EZAnimation.ANIM_MODE.From,
			start,
			end,
			false, false,
			true, true,
			EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ExponentialIn),
			0.5f);

		// Turns from zero to -360° with ExponentialIn. When the turn ends, OnDeactiveAnimEnd
		// closes m_image.
		AnimateRotation.Do(gameObject,
			EZAnimation.ANIM_MODE.From,
			Vector3.zero,
			new Vector3(-360f, 0f, 0f),
			EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ExponentialIn),
			0.5f,
			0f,
			null, OnDeactiveAnimEnd);
	}

	private void OnDeactiveAnimEnd(EZAnimation anim)
	{
		m_image.Close();
	}

	private void OnPurchaseClicked(IUIObject _Obj)
	{
		PopupBackground popup = GUI_Main.Instance.Popup(
						PopupControl.Kind.PurchaseRecipe, 
						OnPurchaseRecipeClick
						);

	}

	private void OnPurchaseRecipeClick(int _nIndex, PopupControl.Kind _eKind)
	{
		if( _nIndex == 1 )//확인클릭
		{
		}
	}

	private void OnPurchasePointAndGemClick(int _nIndex, PopupControl.Kind _eKind)
	{
		// Index 1 switches the global home and contents selections to Store before the main
		// contents GUI is activated.
		if( _nIndex == 1 )//확인클릭
		{
			GlobalData.Instance.g_SelectedHome = GlobalEnum.HomeSub.Store;
			GlobalData.Instance.g_ActiveContents = GlobalEnum.ContentsSub.Store;
			GUI_Main.Instance.ActiveGUI(GlobalEnum.GUIType.MainContents, true);
		}
	}
}
