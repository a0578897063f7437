// Missions after a result: MissionData takes the server stand-in's mission info (through the
// result screen's handler) and reports progress and time left; the reward card game flips free
// cards and buys a gold card with coins (C2G_RequestAdditionBuyCard).
using System;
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
	/// A cleared song that collects the fifth word: the mission spot the server stand-in sends
	/// after the result gives two free picks, the items the player holds fewest of (a guitar and a
	/// drum), and the reward game opens on the result screen.
	/// </summary>
	static MissionReward OpenRewardGame(long coin)
	{
		PlayScene.LogIn();
		ResultScene.ServerPlayer(p =>
		{
			p.missionWords = 4;
			p.missionCounts = new byte[] { 0, 1, 0, 1 };
			p.coin = coin;
			p.coinRechargeAt = DateTime.Now.AddHours(1);
		});
		ResultScene.Played(101, 0, 750000, 500, 450, 40, 10);
		GameResultContents result;
		G2C_PlayerMissionSpot spot = ResultScene.OpenUntil<G2C_PlayerMissionSpot>(out result);
		Assert.Equal(5, spot.player_step);
		Assert.Equal(1, spot.forward_count);
		Assert.Equal(2, GlobalData.Mission.RemainRewardCount);
		ResultScene.RewardPrefabs();
		PlayerPrefs.SetInt("ItemCollectIsFirst", 0);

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
		MissionReward game = OpenRewardGame(5);
		RewardCard gold = FlipFreeCards(game);
		long coin = NetworkData.Instance.Coin;
		G2C_RequestAdditionBuyCardAck ack = ResultScene.Until<G2C_RequestAdditionBuyCardAck>(() => ResultScene.Tap(gold.GetComponent<UIButton>()));

		// The stand-in draws the first item none of the open cards shows: the request carried the
		// guitar in slot 1 and the drum in slot 3, so the gold card holds the keyboard, the last
		// item the mission needed.
		Assert.Equal(eMissionType.KEYBOARD, gold.ItemType);
		Assert.Equal(coin - 1, ack.point);
		Assert.Equal(ack.point, NetworkData.Instance.Coin);
		Assert.Equal(ack.gem, NetworkData.Instance.GEM);
		Assert.Same(ack.myMissionInfo, GlobalData.Mission.MyMissionInfoList);
		Assert.True(ack.is_Compelte);
	}

	[Fact]
	public void GoldCardWithTooFewCoinsSendsNoRequestAndOffersPoints()
	{
		MissionReward game = OpenRewardGame(0);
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
