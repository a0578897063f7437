/*
 * Plain holder for one mission's four item image keys with byte counts, a reward image and type,
 * completion and event flags, and a reset time.
 */
using UnityEngine;
using System;


public class MissionItemInfo
{
	public bool isEvent;

	public string item1_image;
	public byte item1_count;

	public string item2_image;
	public byte item2_count;

	public string item3_image;
	public byte item3_count;

	public string item4_image;
	public byte item4_count;
	
	public string reward_item_image;

	public bool isCompleted;

	public eMissionType rewardType;
	
	public DateTime resetTime;
	

	public MissionItemInfo()
	{
	}	
}
