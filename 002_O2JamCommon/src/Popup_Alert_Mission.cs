/*
 * Mission refresh notice that fills its texts, item counts and images from GlobalData.Mission when
 * Show is called. OK calls the optional handler and then only deactivates the object, so Show can
 * reuse the same popup.
 */
using UnityEngine;
using System;

public class Popup_Alert_Mission : UnityBehaviour
{
	public UIButton m_accept;
	public CloseDelegate m_okHandle;
	public FT_Text m_DescriptionText;
	public FT_Text m_AmountText;
	public FT_Text m_MissionTimeLength;
	public FT_Text m_acceptText;
	public EZAnimate m_popupBG;
	/// <summary>
	/// Both arrays default to MissionData.SLOT_COUNT entries, one per mission slot.
	/// </summary>
	public ImageLoader[] m_MissionItemImageLoader = new ImageLoader[MissionData.SLOT_COUNT];
	public FT_Text[] m_MissionItemCountText = new FT_Text[MissionData.SLOT_COUNT];
	public ImageLoader m_MissionReward;
	public GameObject m_objPopup;

	public delegate void CloseDelegate();

	
	protected override void DoStart()
	{
		m_accept.SetValueChangedDelegate(OnOK);
	}

	
	protected override void DoOnEnable()
	{
		
	}

	protected override void DoOnDisable()
	{
	}

	public void Show()
	{
		this.gameObject.SetActiveRecursively(true);

		this.m_acceptText.SetText( GlobalData.GetString(StringDataEnum.UITEXT.OK));
		this.m_DescriptionText.SetText( GlobalData.GetString(StringDataEnum.UITEXT.MISSION_REFRESH_NOTICE));
		this.m_AmountText.SetText( string.Format( GlobalData.GetString(StringDataEnum.UITEXT.MISSION_REFRESH_AMOUNT),GlobalData.Mission.GetRewardDesc()));
		this.m_MissionTimeLength.SetText( string.Format( GlobalData.GetString(StringDataEnum.UITEXT.MISSION_REFRESH_TIME_LENGTH),GlobalData.Mission.GetMissionRemainTimeDesc()));
		this.m_popupBG.PlayAnim(0);
		UInt16 i = 0;
		// Slots beyond the current mission list keep their previous count text; each shown count
		// reads as item_count/total.
		for(i=0;i<m_MissionItemCountText.Length;i++)
		{
			if(GlobalData.Mission.MyMissionInfoList.Count > i)
				m_MissionItemCountText[i].SetText(GlobalData.Mission.MyMissionInfoList[i].item_count+"/"+GlobalData.Mission.GetTotal(i));
		}

		for(i=0;i<m_MissionItemImageLoader.Length;i++)
		{
			// Only slots that have an image key get an image; the rest keep what they had.
			if(GlobalData.Mission.MissionImageKey.Length >i)
			{
				m_MissionItemImageLoader[i].SetImage(GlobalData.Mission.MissionImageKey[i],DownloadData.DATA_TYPE.Mission_Item,false);
				m_MissionItemImageLoader[i].UpdateState();
			}
		}
		m_MissionReward.SetImage(GlobalData.Mission.RewardImageKey,DownloadData.DATA_TYPE.Mission_Item,false);
		m_MissionReward.UpdateState();
	}

	/// <summary>
	/// Deactivates instead of destroying, unlike the other alert popups.
	/// </summary>
	private void OnOK(IUIObject obj)
	{
		if( this.m_okHandle != null )
		{
			this.m_okHandle();
		}
		this.gameObject.SetActiveRecursively(false);
	}
}
