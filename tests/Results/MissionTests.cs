// Missions after a result: MissionData takes the server stand-in's mission info (through the
// result screen's handler) and reports progress and time left; the reward card game flips free
// cards and buys a gold card with coins (C2G_RequestAdditionBuyCard).
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MissionTests : EngineTest
{
	public override void Dispose()
	{
		ResultScene.Close();
		base.Dispose();
	}

	[Fact]
	public void MissionInfoAckReportsProgressAndRemainingTime()
	{
		PlayScene.LogIn();
		ResultScene.Played(101, 0, 100000, 500, 100, 0, 400);
		ResultScene.Open();
		MissionData mission = GlobalData.Mission;
		mission.needMissionUpdateAction = false;
		mission.needMissionResetAction = false;
		G2C_RequestMyMissionInfoAck ack = null;
		NetworkHandler.delegateOnReceivedPacket<G2C_RequestMyMissionInfoAck> onAck = packet => ack = packet;
		NetworkHandler.Instance.Add_G2C_Handler(onAck);
		try
		{
			// The result screen's handler hands the ack to MissionData.
			Network.Instance.SendPacket(new C2G_RequestMyMissionInfo());
			Assert.True(PlayScene.RunUntil(() => mission.needMissionUpdateAction), "no mission info");
		}
		finally
		{
			NetworkHandler.Instance.Remove_G2C_Handler(onAck);
		}

		// Each of the four items is needed once: progress is the share of items collected.
		int collected = ack.myMissionInfo.FindAll(info => info.item_count > 0).Count;
		Assert.Equal(collected / 4f, mission.Progress(true), 5);
		Assert.Equal(collected / 4f, mission.GetMissionProgress(), 5);
		Assert.Equal(collected == 4, mission.isComplete());

		// The reset time is the server's, on this clock; the window is the event's hours before it.
		TimeSpan left = ack.nextResetTime + NetworkData.Instance.TimeDifference - DateTime.Now;
		Assert.Equal(left.TotalSeconds, mission.GetRemainTotalSeconds(), 1.0);
		Assert.Equal(left.TotalHours / ack.missionInfo.event_Runtime, mission.GetMissionRemainTime(), 0.001);
		string unit = GlobalData.GetString(left.TotalDays > 1 ? StringDataEnum.UITEXT.TIME_DAY : StringDataEnum.UITEXT.TIME_HOUR);
		Assert.Equal((int)(left.TotalDays > 1 ? left.TotalDays : left.TotalHours) + unit, mission.GetMissionRemainTimeDesc());

		// At the reset time the application's invoke raises the reset flag.
		float frame = Host.FrameTime;
		Host.FrameTime = 600f;
		try
		{
			Assert.True(Host.RunUntil(() => mission.needMissionResetAction, (float)left.TotalSeconds + 1200f));
		}
		finally
		{
			Host.FrameTime = frame;
		}
	}

	/// <summary>
	/// After a result whose mission spot gave two free picks (a guitar and a drum) and a gold card
	/// price, the reward game opens on the result screen.
	/// </summary>
	static MissionReward OpenRewardGame(int goldCardPrice)
	{
		PlayScene.LogIn();
		ResultScene.Played(101, 0, 100000, 500, 100, 0, 400);
		GameResultContents result = ResultScene.Open();
		ResultScene.RewardPrefabs();
		PlayerPrefs.SetInt("ItemCollectIsFirst", 0);

		var spot = new G2C_PlayerMissionSpot();
		spot.isReward = true;
		spot.goldcard_price = goldCardPrice;
		spot.goldcard_price_type = eMissionType.POINT;
		spot.missionInfo = new Reward { need_count_item1 = 1, need_count_item2 = 1, need_count_item3 = 1, need_count_item4 = 1, event_Runtime = 24 };
		spot.nextResetTime = DateTime.Now.AddHours(6);
		spot.myMissionInfo = new List<MyMissionInfo>();
		for (int i = 1; i <= 4; ++i)
			spot.myMissionInfo.Add(new MyMissionInfo { itemType = (eMissionType)i, item_count = (i == 1 || i == 3) ? (byte)1 : (byte)0 });
		spot.cardRewardInfo = new List<DropInfo> {
			new DropInfo { itemType = eMissionType.GUITAR, item_value = 1, item_image = "item_1" },
			new DropInfo { itemType = eMissionType.DRUM, item_value = 1, item_image = "item_3" } };
		GlobalData.Mission.UpdateWithPacket(spot);

		MissionReward game = MissionReward.Popup(result.m_ResultSingle.gameObject, complete => { });
		PlayScene.RunUntil(() => false, 30);
		return game;
	}

	/// <summary>
	/// The free picks: the first and the third card.
	/// </summary>
	static RewardCard FlipFreeCards(MissionReward game)
	{
		RewardCard first = game.m_cardList[0], second = game.m_cardList[1], third = game.m_cardList[2];
		ResultScene.Tap(first.GetComponent<UIButton>());
		Assert.True(PlayScene.RunUntil(() => game.m_flipedCard.Count == 1 && third.GetComponent<UIButton>().controlState != UIButton.CONTROL_STATE.DISABLED));
		ResultScene.Tap(third.GetComponent<UIButton>());
		Assert.True(PlayScene.RunUntil(() => game.m_flipedCard.Count == 2 && second.GetComponent<UIButton>().controlState != UIButton.CONTROL_STATE.DISABLED));
		Assert.Equal(eMissionType.GUITAR, first.ItemType);
		Assert.Equal(eMissionType.DRUM, third.ItemType);
		Assert.Equal(RewardCard.CARD_STATE.gold, second.CurrentCardState);
		return second;
	}

	[Fact]
	public void GoldCardWithEnoughCoinsBuysTheCardWithTheOpenCardsTypes()
	{
		MissionReward game = OpenRewardGame(1);
		RewardCard gold = FlipFreeCards(game);
		long coin = NetworkData.Instance.Coin;
		G2C_RequestAdditionBuyCardAck ack = null;
		NetworkHandler.delegateOnReceivedPacket<G2C_RequestAdditionBuyCardAck> onAck = packet => ack = packet;
		NetworkHandler.Instance.Add_G2C_Handler(onAck);
		try
		{
			ResultScene.Tap(gold.GetComponent<UIButton>());
			Assert.True(PlayScene.RunUntil(() => ack != null), "no buy-card ack");
			PlayScene.Frame();
		}
		finally
		{
			NetworkHandler.Instance.Remove_G2C_Handler(onAck);
		}

		// The stand-in draws the first item none of the open cards shows: the request carried the
		// guitar in slot 1 and the drum in slot 3, so the gold card holds the keyboard.
		Assert.Equal(eMissionType.KEYBOARD, gold.ItemType);
		Assert.Equal(coin - 1, ack.point);
		Assert.Equal(ack.point, NetworkData.Instance.Coin);
		Assert.Equal(ack.gem, NetworkData.Instance.GEM);
		Assert.Same(ack.myMissionInfo, GlobalData.Mission.MyMissionInfoList);
	}

	[Fact]
	public void GoldCardWithTooFewCoinsSendsNoRequestAndOffersPoints()
	{
		MissionReward game = OpenRewardGame(1000);
		RewardCard gold = FlipFreeCards(game);
		long coin = NetworkData.Instance.Coin;
		bool answered = false;
		NetworkHandler.delegateOnReceivedPacket<G2C_RequestAdditionBuyCardAck> onAck = packet => answered = true;
		NetworkHandler.Instance.Add_G2C_Handler(onAck);
		try
		{
			ResultScene.Tap(gold.GetComponent<UIButton>());
			PlayScene.RunUntil(() => false, 100);
		}
		finally
		{
			NetworkHandler.Instance.Remove_G2C_Handler(onAck);
		}

		Assert.False(answered);
		Assert.Equal(coin, NetworkData.Instance.Coin);
		Popup_Alert_Reward alert = UnityEngine.Object.FindObjectOfType<Popup_Alert_Reward>();
		Assert.NotNull(alert);
		Assert.Equal(GlobalData.GetString(StringDataEnum.AlertMsg.SHORT_POINT), alert.m_text2.m_SettedText);
		Assert.Equal(RewardCard.CARD_STATE.gold, gold.CurrentCardState);
	}
}
