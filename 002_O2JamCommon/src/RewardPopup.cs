/*
 * Shows a reward reveal popup. Init stores the item data, disables both buttons and starts the
 * rolling sprite, and each completed rolling animation advances m_nCurrentIndex and plays the next
 * one. Once the index passes 4, the name, sub reward, item image and effect appear and the buttons
 * are enabled. Either button calls the close handler and then deactivates the popup.
 */
using UnityEngine;

public class RewardPopup : UnityBehaviour
{
	public struct ItemData
	{
		public long m_uID;
		public string m_assetIndex;
		public string m_name;
		public string m_subReward;
		public string m_description;
	}

	#region delegate
	public delegate void delegateRewardPopupClose();
	#endregion

	public ImageLoader m_rewardItem;
	public PackedSprite m_itemRolling;

	public FT_Text m_name;
	public FT_Text m_subReward;

	public PackedSprite m_collected;

	public EZAnimate m_effect;

	private int m_nCurrentIndex;

	ItemData m_data;

	public UIButton m_getBtn;
	public UIButton m_passBtn;

	delegateRewardPopupClose m_popupCloseHandler;

	public void Init( ItemData data ,delegateRewardPopupClose closeHandler)
	{
		m_popupCloseHandler = closeHandler;
		m_data = data;
		m_effect.gameObject.SetActiveRecursively(false);

		m_nCurrentIndex = 0;

		m_itemRolling.gameObject.active = true;
		m_itemRolling.SetAnimCompleteDelegate(OnCompleteAnim);
		m_itemRolling.PlayAnim(0);

		m_effect.gameObject.SetActiveRecursively(false);

		m_name.gameObject.active = false;
		m_subReward.gameObject.active = false;

		// The item image is requested during Init while hidden, and becomes visible only at the
		// reveal.
		m_rewardItem.SetImage( data.m_assetIndex, DownloadData.DATA_TYPE.Recipe_Info);

		m_rewardItem.gameObject.SetActiveRecursively(false);

		m_getBtn.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		m_passBtn.SetControlState(UIButton.CONTROL_STATE.DISABLED);

		m_collected.Hide(true);

		m_getBtn.SetValueChangedDelegate(OnGetButtonClick);
		m_passBtn.SetValueChangedDelegate(OnPassButtonClick);

	}

	void OnCompleteEffectAnim()
	{
		m_effect.gameObject.SetActiveRecursively(false);
	}

	void OnCompleteAnim(SpriteBase sprite)
	{

		m_nCurrentIndex++;


		// Animations 0 to 3 play in turn. At 4, Random.Range(0, 6) adds 0 to 5, so one of
		// animations 4 to 9 plays, and the next completion exceeds 4 and triggers the reveal.
		if ( m_nCurrentIndex == 4 )
		{
			m_nCurrentIndex += Random.Range(0, 6);
		}
		else if ( m_nCurrentIndex > 4 )
		{
			m_effect.gameObject.SetActiveRecursively(true);
			m_effect.PlayAnim(0);

			m_name.gameObject.active = true;
			m_subReward.gameObject.active = true;

			m_name.SetText(m_data.m_name);
			m_subReward.SetText(m_data.m_subReward);

			m_itemRolling.gameObject.active = false;
			m_rewardItem.gameObject.SetActiveRecursively(true);

			m_getBtn.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			m_passBtn.SetControlState(UIButton.CONTROL_STATE.NORMAL);

			return;
		}

		m_itemRolling.PlayAnim( m_nCurrentIndex );

	}

	void OnGetButtonClick( IUIObject obj )
	{
		if (m_popupCloseHandler != null)
		{
			m_popupCloseHandler();
		}
		gameObject.SetActiveRecursively(false);
	}

	void OnPassButtonClick( IUIObject obj )
	{
		if (m_popupCloseHandler != null)
		{
			m_popupCloseHandler();
		}
		gameObject.SetActiveRecursively(false);
		// pass
	}
}
