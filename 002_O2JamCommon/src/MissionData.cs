/*
 * Holds the player's current timed collection mission: four slot targets, the player's collected
 * counts, reward details, card reward images, and the start and reset times. Both packet handlers
 * call Reset first and then refill the fields from their packet. The progress, completion and
 * remaining-time queries read those fields on demand, and the two progress methods share the
 * scratch field temp. UpdateWithMyMissionAck also schedules DidMissionRest through the
 * application's invoke hook for the reset moment, which raises needMissionResetAction and
 * OnMissionDataChanged.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class MissionData
{
	public delegate void MissionDataChangedDelegate();
	/// <summary>
	/// Number of item slots. The packet handlers map exactly four need_count and image fields onto
	/// indexes 0 to 3.
	/// </summary>
	public static readonly int SLOT_COUNT = 4;
	public static readonly int REWARD_COUNT = 3;

	/// <summary>
	/// Card reward entries that have a non-empty image, in packet order. Entries without an image
	/// are left out, so indexes here can differ from CardRewardImageKey.
	/// </summary>
	public List<DropInfo>							DropInfo = new List<DropInfo>();
	/// <summary>
	/// The player's collected count per slot, taken by reference from each packet. Reset sets it to
	/// null, so Count is only usable after a packet handler has run.
	/// </summary>
	public List<MyMissionInfo>						MyMissionInfoList 		= new List<MyMissionInfo>();	

	public int										RewardTotalCount;
	public int										RemainRewardCount;
	public int										RewardValue;
	public eMissionType								MissionRewardType;
	public string									RewardDescription;
	public string									RewardDescriptionKorean;
	public string									RewardEventURL;
	public string									RewardEventURLKorean;
	public int										CostCardFlipCoin;
	public string									RewardImageKey;
	public DateTime									MissionStartTime;
	public DateTime									MissionResetTime;
	
	/// <summary>
	/// Per-slot target counts, filled from the packet's need_count_item fields and zeroed by Reset.
	/// The progress methods cap collected counts at these values.
	/// </summary>
	public int[]									Total					= new int[SLOT_COUNT];
	public string[]									MissionImageKey 		= new string[SLOT_COUNT];
	public string[]									CardRewardImageKey		= new string[REWARD_COUNT];
	public eMissionType[]							MissionSlotType			= new eMissionType[SLOT_COUNT];

	public int 										EventRuntime;

	/// <summary>
	/// Scratch sum shared by Progress and GetMissionProgress. Each call overwrites it, so it
	/// carries nothing between calls.
	/// </summary>
	private int										temp;

	/// <summary>
	/// Raised when the reset timer fires; nothing in this class clears it.
	/// </summary>
	public bool 															needMissionResetAction;
	/// <summary>
	/// Cleared at the start of UpdateWithPacket; this class never sets it.
	/// </summary>
	public bool 															needMissionUpdateAction;

	public MissionDataChangedDelegate OnMissionDataChanged;

	/// <summary>
	/// 각 미션 슬롯에서 얻은 수량.
	/// </summary>
	public int GetTotal(ushort index)
	{
		// index is unsigned, so only the upper bound needs checking.
		if(SLOT_COUNT <= index)
		{
			Debug.LogError("[MissionSpotData]Check index");
			return 0;
		}
		return Total[index];
	}

	/// <summary>
	/// 각 미션 슬롯에서 얻은 수량.
	/// </summary>
	/// <param name="total">수량.</param>
	public void SetTotal(ushort index, int total)
	{
		if(SLOT_COUNT <= index)
		{
			Debug.LogError("[MissionSpotData]Check index");
			return;
		}
		Total[index] = total;
	}

	/// <summary>
	/// 진행도.
	/// </summary>
	/// <param name="isIncrease">If set to <c>true</c> is increase.</param>
	public float Progress(bool isIncrease)
	{
		temp = 0;
		// Each slot adds its collected count capped at its target. For example, targets
		// 10,10,10,10 with counts 15,5,0,10 add 10+5+0+10 = 25 of 40. A null list, or one with
		// fewer than four entries, gives 0 even for slots already summed; a null entry adds
		// nothing.
		for(int i = 0;i < SLOT_COUNT;i++)
		{
			if(null == MyMissionInfoList)
			{
				return 0.0f;
			}
			if(i >= MyMissionInfoList.Count)
			{
				return 0.0f;
			}
			if(MyMissionInfoList[i] != null)
			{
				if(MyMissionInfoList[i].item_count >= Total[i])
				{
					temp += Total[i];
				}
				else if(MyMissionInfoList[i].item_count < Total[i])
				{
					temp += MyMissionInfoList[i].item_count;
				}
			}
		}

		// true returns the done share (25/40 = 0.625) and false returns the remaining share
		// (0.375). A zero target sum makes the float division give NaN or infinity rather than
		// throw.
		if(isIncrease)
		{
			return (float)(temp / (float)Total.Sum());
		}
		return 1.0f - (float)(temp / (float)Total.Sum());
	}

	/// <summary>
	/// 미션 완료 여부.
	/// </summary>
	/// <returns><c>true</c>, if complete was ised, <c>false</c> otherwise.</returns>
	public bool isComplete()
	{
		if(null == MyMissionInfoList)
		{
			return false;
		}
		// Complete only when all four slots exist, are non-null and have reached their targets.
		for(int i = 0;i < SLOT_COUNT;i++)
		{
			if(i >= MyMissionInfoList.Count)
			{
				return false;
			}
			if(MyMissionInfoList[i] == null)
			{
				return false;
			}
			if(MyMissionInfoList[i].item_count < Total[i])
			{
				return false;
			}
		}
		
		return true;
	}

	/// <summary>
	/// 진행율.
	/// </summary>
	public float GetMissionProgress()
	{
		if(null == MyMissionInfoList)
		{
			return 0.0f;
		}
		
		// Unlike Progress, a short list or a null entry returns 0 at once instead of being
		// skipped. The result is always the done share.
		if(SLOT_COUNT > MyMissionInfoList.Count)
		{
			return 0.0f;
		}
		
		temp = 0;
		for(int i = 0;i < SLOT_COUNT;i++)
		{
			if(MyMissionInfoList[i] != null)
			{
				if(MyMissionInfoList[i].item_count >= Total[i])
				{
					temp += Total[i];
				}
				else if(MyMissionInfoList[i].item_count < Total[i])
				{
					temp += MyMissionInfoList[i].item_count;
				}
			}
			else
			{
				return 0.0f;
			}
		}

		return (float)(temp / (float)Total.Sum());
	}

	/// <summary>
	/// 남은 시간 비율.
	/// </summary>
	public float GetMissionRemainTime()
	{
		// Share of the mission window still left. For a 24-hour window with 6 hours to go, this is
		// 360/1440 = 0.25. It goes negative once the reset time passes.
		TimeSpan temp = MissionResetTime - MissionStartTime;
		return (float)((MissionResetTime - DateTime.Now).TotalMinutes / temp.TotalMinutes);
	}

	/// <summary>
	/// 남은 시간 텍스트.
	/// </summary>
	/// <returns>The miss remain time desc.</returns>
	public string GetMissionRemainTimeDesc()
	{
		TimeSpan remainTime = MissionResetTime - DateTime.Now;
		
		// Thresholds are strict and counts truncate. 1.5 days shows as 1 day, exactly one day
		// falls through to 24 hours, and anything under a minute but still positive shows as 1
		// minute.
		if(remainTime.TotalDays > 1)
		{
			return ((int)remainTime.TotalDays).ToString() + GlobalData.GetString(StringDataEnum.UITEXT.TIME_DAY);
		}
		
		if(remainTime.TotalHours > 1)
		{
			return ((int)remainTime.TotalHours).ToString() + GlobalData.GetString(StringDataEnum.UITEXT.TIME_HOUR);
		}
		
		if(remainTime.TotalMinutes > 1)
		{
			return ((int)remainTime.TotalMinutes).ToString() + GlobalData.GetString(StringDataEnum.UITEXT.TIME_MINUTE);
		}
		
		if(remainTime.TotalMinutes > 0)
		{
			return "1 " + GlobalData.GetString(StringDataEnum.UITEXT.TIME_MINUTE);
		}

		// Reached when the reset time is now or already past.
		return "Finished";
	}

	/// <summary>
	/// 초기화.
	/// </summary>
	public void Reset()
	{	
		if(null != DropInfo)
			DropInfo.Clear();
		if(null != MyMissionInfoList)
			MyMissionInfoList.Clear();

		// After Reset the list is null, not empty, and only the packet handlers put a list back.
		// Reward values and times are left as they were until a handler overwrites them.
		MyMissionInfoList			= null;
		RewardImageKey				= null;
		for(int i = 0;i < SLOT_COUNT;i++)
		{
			MissionImageKey[i]		= null;
			Total[i]				= 0;
		}
	}

	/// <summary>
	/// 남은 시간 초.
	/// </summary>
	/// <returns>The remain total seconds.</returns>
	public float GetRemainTotalSeconds()
	{
		double t = (MissionResetTime - DateTime.Now).TotalSeconds;
		// Clamped because casting a larger double to float would give infinity. A past reset time
		// gives a negative value.
		if( t > float.MaxValue)	return float.MaxValue;
		return (float)t;
	}

	/// <summary>
	/// 보상 텍스트.
	/// </summary>
	/// <returns>The reward desc.</returns>
	public string GetRewardDesc()
	{
		switch(MissionRewardType)
		{
		case eMissionType.GEM:
		case eMissionType.POINT:
			return RewardValue + " " + MissionRewardType.ToString();
		case eMissionType.TICKET:
			// RewardValue is read as minutes. Because of integer division, hours are shown only
			// from 120 minutes: 150 gives 2 HOUR, while 119 gives 119 MINUTE.
			if(RewardValue / 60 > 1)
			{
				return (RewardValue / 60) + " HOUR";
			}
			else
			{
				return RewardValue + " MINUTE";
			}
		case eMissionType.GUITAR:
		case eMissionType.KEYBOARD:
		case eMissionType.DRUM:
		case eMissionType.MIKE:
			return MissionRewardType.ToString();
		}
		// Any other type, including NONE, yields an empty string.
		return string.Empty;
	}

	/// <summary>
	/// 패킷으로 갱신.
	/// </summary>
	/// <param name="packet">Packet.</param>
	public void UpdateWithMyMissionAck(G2C_RequestMyMissionInfoAck packet)
	{
		Reset();
		RewardEventURL				= packet.missionInfo.reward_dest_url;
		RewardEventURLKorean		= packet.missionInfo.reward_dest_url_kr;
		RewardDescription			= packet.missionInfo.reward_description;
		RewardDescriptionKorean		= packet.missionInfo.reward_description_kr;
		RewardValue					= packet.missionInfo.reward_value;
		MissionRewardType			= packet.missionInfo.reward_Type;
		EventRuntime				= packet.missionInfo.event_Runtime;
		// The server reset time is shifted by the seconds in NetworkData's TimeDifference. Every
		// remaining-time method compares this value against DateTime.Now.
		MissionResetTime			= packet.nextResetTime.AddSeconds(BRIVONOR.Singleton<NetworkData>.Instance.TimeDifference.TotalSeconds);
		// Start is the shifted reset time minus EventRuntime hours; a runtime of 24 subtracts
		// 86400 seconds.
		MissionStartTime			= packet.nextResetTime.AddSeconds(-EventRuntime * 60 * 60 + BRIVONOR.Singleton<NetworkData>.Instance.TimeDifference.TotalSeconds);

		SetTotal(0, packet.missionInfo.need_count_item1);
		SetTotal(1, packet.missionInfo.need_count_item2);
		SetTotal(2, packet.missionInfo.need_count_item3);
		SetTotal(3, packet.missionInfo.need_count_item4);

		if(null != MyMissionInfoList)
			MyMissionInfoList.Clear();
		MyMissionInfoList			= null;
		// The packet's list is kept by reference, not copied.
		MyMissionInfoList			= packet.myMissionInfo;

		Debug.Log("*********************************************************");
		foreach(MyMissionInfo it in MyMissionInfoList)
		{
			Debug.Log(it.itemType.ToString() + "/" + it.item_count);
		}

		RewardImageKey				= packet.missionInfo.reward_image;
		MissionImageKey[0]			= packet.missionInfo.item1_image;
		MissionImageKey[1]			= packet.missionInfo.item2_image;
		MissionImageKey[2]			= packet.missionInfo.item3_image;
		MissionImageKey[3]			= packet.missionInfo.item4_image;
		
		// The reset callback is scheduled only while time remains. Assigning OnInvoke replaces any
		// earlier handler, so only the latest mission's reset is hooked.
		if( this.GetRemainTotalSeconds() > 0.0f)
		{
			_O2JamU_Application.Instance.OnInvoke = DidMissionRest;
			_O2JamU_Application.Instance.RegistInvoke(GetRemainTotalSeconds());
		}		
	}

	/// <summary>
	/// 리셋.
	/// </summary>
	private void DidMissionRest()
	{
		Debug.LogError("111");
		// The flag is raised even with no listener. The pending invoke named Invoked is cancelled
		// only when a listener was notified.
		needMissionResetAction = true;
		if (OnMissionDataChanged != null)
		{
			OnMissionDataChanged();
			_O2JamU_Application.Instance.CancelInvoke("Invoked");
		}
	}

	/// <summary>
	/// 패킷으로 갱신.
	/// </summary>
	/// <param name="packet">Packet.</param>
	public void UpdateWithPacket(G2C_PlayerMissionSpot packet)
	{
		needMissionUpdateAction = false;
		
		Reset();

		RewardEventURL			= packet.missionInfo.reward_dest_url;
		RewardEventURLKorean	= packet.missionInfo.reward_dest_url_kr;

		Debug.Log(packet.player_step.ToString() + "/" + packet.forward_count.ToString() + "/packet.cardRewardInfo.Count : " + packet.cardRewardInfo.Count.ToString());

		RewardDescription		= packet.missionInfo.reward_description;
		RewardDescriptionKorean	= packet.missionInfo.reward_description_kr;
		RewardValue				= packet.missionInfo.reward_value;
		MissionRewardType		= packet.missionInfo.reward_Type;
		CostCardFlipCoin		= packet.goldcard_price;
		RewardImageKey			= packet.missionInfo.reward_image;

		// The remaining and total reward counts both come from the card list size, and only when
		// isReward is set.
		if(packet.isReward)
		{
			RemainRewardCount	= packet.cardRewardInfo.Count;
		}
		else
		{
			RemainRewardCount = 0;
		}
		RewardTotalCount		= RemainRewardCount;

		
		// Fills up to three image keys in packet order; missing entries and entries with empty
		// images get null. Only entries with an image go into DropInfo. For example, images A,
		// empty, B give keys A, null, B, with DropInfo holding the first and third entries.
		if(null != packet.cardRewardInfo)
		{
			for(int i = 0; i < REWARD_COUNT; i++)
			{
				if(packet.cardRewardInfo.Count > i)
				{
					if(null != packet.cardRewardInfo[i].item_image && packet.cardRewardInfo[i].item_image.Length > 0)
					{
						CardRewardImageKey[i] = packet.cardRewardInfo[i].item_image;
						DropInfo.Add(packet.cardRewardInfo[i]);
					}
					else
					{
						CardRewardImageKey[i] = null;
					}
				}
				else
				{
					CardRewardImageKey[i] = null;
				}
			}
		}
		else
		{
			for(int i = 0; i < REWARD_COUNT; i++)
			{
				CardRewardImageKey[i] = null;
			}
		}
		
		MissionImageKey[0]		= packet.missionInfo.item1_image;
		MissionImageKey[1]		= packet.missionInfo.item2_image;
		MissionImageKey[2]		= packet.missionInfo.item3_image;
		MissionImageKey[3]		= packet.missionInfo.item4_image;
		
		SetTotal(0, packet.missionInfo.need_count_item1);
		SetTotal(1, packet.missionInfo.need_count_item2);
		SetTotal(2, packet.missionInfo.need_count_item3);
		SetTotal(3, packet.missionInfo.need_count_item4);

		if(null != MyMissionInfoList)
			MyMissionInfoList.Clear();
		MyMissionInfoList 		= null;
		MyMissionInfoList 		= packet.myMissionInfo;


		MissionResetTime		= packet.nextResetTime.AddSeconds(BRIVONOR.Singleton<NetworkData>.Instance.TimeDifference.TotalSeconds);
		// The start is the reset time minus event_Runtime hours, shifted by TimeDifference as above.
		MissionStartTime		= packet.nextResetTime.AddHours(-packet.missionInfo.event_Runtime).AddSeconds(BRIVONOR.Singleton<NetworkData>.Instance.TimeDifference.TotalSeconds);

		EventRuntime			= packet.missionInfo.event_Runtime;
	}
}
