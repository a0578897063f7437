/*
 * Lobby panel that shows the current mission from GlobalData.Mission. UpdateMission wires the
 * mission bar to GetMissionProgress and the time bar to GetMissionRemainTime, with OnMissionUpdate
 * and OnTimeUpdate refreshing the percent and countdown texts. It then shows either the no-mission
 * notice or the bars, the completion mark and the reward image. Enabling the panel hides the mark
 * and the notice until UpdateMission decides again, and destroying it unhooks the bar callbacks.
 */
using UnityEngine;

public class MissionPreview : UnityBehaviour
{

	public ProgressControl 																m_MissionProgress;
	public ProgressControl 																m_TimeProgress;
	public SimpleSprite 																m_MissionComplete;
	public ImageLoader 																	m_RewardImage;
	
	public FT_Text 																		m_MissionRemainTime;
	public FT_Text 																		m_MissionPercent;

	public SimpleSprite																	m_HaveNotMissionImg;
	public PackedSprite																	m_HaveNotMissionText;
	
	protected override void DoOnEnable()
	{
		m_MissionComplete.Hide(true);
		m_HaveNotMissionImg.Hide(true);
		m_HaveNotMissionText.Hide(true);
	}
	
	protected override void DoOnDisable()
	{
	}
	
	protected override void DoOnDestroy()
	{
		// Clears the delegates so the progress controls stop calling into this panel after it is
		// gone.
		m_MissionProgress.OnProgressData = null;
		m_MissionProgress.OnProgressUpdate = null;
		
		m_TimeProgress.OnProgressData = null;
		m_TimeProgress.OnProgressUpdate = null;
	}

	void OnMissionUpdate()
	{
		if(0 < GlobalData.Mission.MyMissionInfoList.Count)
		{
			// Progress follows the bar's direction and is rounded to the nearest percent: 0.625
			// becomes 62.5 + 0.5 = 63.
			m_MissionPercent.SetText(string.Format(GlobalData.GetString(StringDataEnum.UITEXT.MISSION_PROGRESS_PREIVEW), (int)(GlobalData.Mission.Progress(m_MissionProgress.isIncrease()) * 100.0f + 0.5f)));
		}
	}
	
	void OnTimeUpdate()
	{
		m_MissionRemainTime.SetText(GlobalData.Mission.GetMissionRemainTimeDesc());
	}
	
	public bool UpdateMission()
	{		
		m_MissionProgress.OnProgressData = GlobalData.Mission.GetMissionProgress;
		m_MissionProgress.OnProgressUpdate = OnMissionUpdate;

		// A NONE reward type means there is no mission. The notice plays animation 1 for country
		// KR and 0 otherwise, and the bars, texts and reward image are deactivated.
		if(eMissionType.NONE == GlobalData.Mission.MissionRewardType)
		{
			m_HaveNotMissionImg.Hide(false);
			m_HaveNotMissionText.Hide(false);
			if(BRIVONOR.Singleton<NetworkData>.Instance.ownCountry == "KR")
			{
				m_HaveNotMissionText.PlayAnim(1);	
			}
			else
			{
				m_HaveNotMissionText.PlayAnim(0);	
			}

			m_MissionProgress.gameObject.SetActiveRecursively(false);
			m_MissionPercent.gameObject.SetActiveRecursively(false);
			m_MissionRemainTime.gameObject.SetActiveRecursively(false);
			m_RewardImage.gameObject.SetActiveRecursively(false);
		}
		else
		{		
			// The completion mark is shown here and hidden again only by DoOnEnable.
			if(GlobalData.Mission.Progress(true) >= 1.0f)
			{
				m_MissionComplete.Hide(false);
			}	
			m_HaveNotMissionImg.Hide(true);
			m_HaveNotMissionText.Hide(true);	

			m_MissionProgress.gameObject.SetActiveRecursively(true);
			m_MissionPercent.gameObject.SetActiveRecursively(true);
			m_MissionRemainTime.gameObject.SetActiveRecursively(true);
			m_RewardImage.gameObject.SetActiveRecursively(true);
		}
		
		if(0 < GlobalData.Mission.MyMissionInfoList.Count)
		{
			m_MissionProgress.StartTimer();
		}
		
		if(null != GlobalData.Mission.RewardImageKey)
		{
			m_RewardImage.SetImage(GlobalData.Mission.RewardImageKey, DownloadData.DATA_TYPE.Mission_Reward, false);
			m_RewardImage.UpdateState();
		}
		
		m_TimeProgress.OnProgressData = GlobalData.Mission.GetMissionRemainTime;
		m_TimeProgress.OnProgressUpdate = OnTimeUpdate;

		// Returns true only when the time bar's GameObject is active and its timer has been
		// started.
		if(m_TimeProgress.gameObject.active)
		{
			m_TimeProgress.StartTimer();
			return true;
		}
		return false;
	}
}
