using UnityEngine;

/// <summary>
/// Reward popup of the result stamp card (ResultStampList): when the new stamp lands on a reward
/// slot it shows the reward item with its name, description and image, and the player takes it
/// or passes. Taking it (Get, or Replace when the player already holds a reward item) ends the
/// card and runs the close handler after the choice; passing runs only the pass handler, and the
/// stamp card goes on to the next slots. The stamp card hides the popup when its own animation
/// ends.
/// </summary>
public class ResultRewardPopup : UnityBehaviour
{
	/// <summary>
	/// The offered item, named after L_recipy_item_info; exist tells that the player already holds
	/// a reward item, which taking this one replaces. nStampIndex is the slot of the stamp.
	/// </summary>
	public struct RewardItemInfo
	{
		public bool exist;
		public string item_description;
		public string item_image;
		public string itemname;
		public int nStampIndex;
	}

	#region delegate
	public delegate void delegateRewardPopupClose();
	public delegate void delegateRewardGet();
	public delegate void delegateRewardPass();
	public delegate void delegateRewardReplace();
	#endregion

	public ImageLoader m_itemImage;
	public FT_Text m_itemName;
	public FT_Text m_itemDescription;

	public UIButton m_getBtn;
	public UIButton m_replaceBtn;
	public UIButton m_passBtn;

	private delegateRewardPopupClose m_closeHandler;
	private delegateRewardGet m_getHandler;
	private delegateRewardPass m_passHandler;
	private delegateRewardReplace m_replaceHandler;

	public void Init( RewardItemInfo info, delegateRewardPopupClose closeHandler, delegateRewardGet getHandler, delegateRewardPass passHandler, delegateRewardReplace replaceHandler )
	{
		m_closeHandler = closeHandler;
		m_getHandler = getHandler;
		m_passHandler = passHandler;
		m_replaceHandler = replaceHandler;

		m_itemName.SetText( info.itemname );
		m_itemDescription.SetText( info.item_description );

		m_itemImage.SetImage( info.item_image, DownloadData.DATA_TYPE.Recipe_Info );
		m_itemImage.DownloadImage();

		// A player who already holds a reward item is offered Replace instead of Get.
		m_getBtn.gameObject.SetActiveRecursively( !info.exist );
		m_replaceBtn.gameObject.SetActiveRecursively( info.exist );

		m_getBtn.SetValueChangedDelegate( OnGetButtonClick );
		m_replaceBtn.SetValueChangedDelegate( OnReplaceButtonClick );
		m_passBtn.SetValueChangedDelegate( OnPassButtonClick );

		EnableButtons( true );
	}

	/// <summary>
	/// One choice only: the buttons stay disabled until the next Init.
	/// </summary>
	private void EnableButtons( bool bEnable )
	{
		UIButton.CONTROL_STATE state = bEnable ? UIButton.CONTROL_STATE.NORMAL : UIButton.CONTROL_STATE.DISABLED;
		m_getBtn.SetControlState( state );
		m_replaceBtn.SetControlState( state );
		m_passBtn.SetControlState( state );
	}

	private void OnGetButtonClick( IUIObject obj )
	{
		EnableButtons( false );

		if ( m_getHandler != null ) m_getHandler();
		if ( m_closeHandler != null ) m_closeHandler();
	}

	private void OnReplaceButtonClick( IUIObject obj )
	{
		EnableButtons( false );

		if ( m_replaceHandler != null ) m_replaceHandler();
		if ( m_closeHandler != null ) m_closeHandler();
	}

	private void OnPassButtonClick( IUIObject obj )
	{
		EnableButtons( false );

		if ( m_passHandler != null ) m_passHandler();
	}
}
