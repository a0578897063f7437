// The results after a play: GUI_GamePlay opens the result prefab, GameResultContents sends the
// play to the server stand-in (C2G_SetGameplayResult, or C2G_SetMyAlbumGameplayResult after an
// album play) and the ack reaches NetworkData, the reward texts and the result's rows; a level-up
// brings the class-up popups, on the result and at home after the next login; the played song
// goes into one of the player's albums.
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ResultTests : EngineTest
{
	public override void Dispose()
	{
		ScreenScene.Close();
		ResultScene.Close();
		base.Dispose();
	}

	static G2C_SetGameplayResultAck ShowResult(out GameResultContents result)
	{
		return ResultScene.OpenUntil<G2C_SetGameplayResultAck>(out result);
	}

	static T Row<T>(GameResultContents result) where T : ResultInfoItemBase
	{
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	[Fact]
	public void SingleResultSendsThePlayAndTheAckReachesNetworkDataAndTheScoreRow()
	{
		PlayScene.LogIn();
		long gem = NetworkData.Instance.GEM;
		// 450 Excellent and 40 Good of 500 clear (the stand-in grades it 94, A-); ten misses keep it
		// from Perfect.
		ResultScene.Played(101, 0, 750000, 500, 450, 40, 10);

		GameResultContents result;
		G2C_SetGameplayResultAck ack = ShowResult(out result);

		Assert.Equal(94, ack.grade);
		Assert.Equal(gem + ack.reward_gem, NetworkData.Instance.GEM);
		Assert.Equal(ack.now_exp, NetworkData.Instance.User_exp);
		Assert.Equal(ack.now_level, NetworkData.Instance.UserLevel);
		ResultSingle single = result.m_ResultSingle;
		Assert.Equal(ack.reward_gem.ToString("#,##0"), single.m_RewardValueText.m_SettedText);
		Assert.Equal(ack.reward_exp.ToString("#,##0"), single.m_RewardExpValueText.m_SettedText);

		// The score row (effects off): the score at once, the grade's rank and the Clear stamp.
		ScoreResultInfoItem score = Row<ScoreResultInfoItem>(result);
		Assert.Equal("750000", score.m_ScoreValueText.m_SettedText);
		Assert.Equal("450", score.m_ExcelentValueText.m_SettedText);
		Assert.False(score.m_GradeText.IsHidden());
		Assert.Equal("A-", score.m_GradeText.GetCurAnim().name);
		Assert.False(score.m_ClearImg.IsHidden());
		Assert.True(score.m_PerfectImg.IsHidden());
		Assert.True(score.m_FailedImg.IsHidden());
	}

	[Fact]
	public void BetterScoreThanTheStoredBestBecomesTheNewRecord()
	{
		PlayScene.LogIn();
		ResultScene.Played(201, 0, 710000, 500, 480, 20, 0);
		GameResultContents result;
		int best = ShowResult(out result).best_score;

		// The next play of the song beats the best the song list now gives.
		ResultScene.Close();
		PlayScene.LogIn();
		PlayMusicData played = ResultScene.Played(201, best, best + 10000, 500, 480, 20, 0);
		G2C_SetGameplayResultAck ack = ShowResult(out result);

		Assert.Equal(best + 10000, ack.best_score);
		Assert.Equal(best + 10000, played.mMusicInfo.ranker_best_score);
		Assert.Equal(ack.grade, played.mMusicInfo.grade);
		RecordResultInfoItem record = Row<RecordResultInfoItem>(result);
		Assert.False(record.m_imgBestScroeNewText.IsHidden());
		Assert.Equal((best + 10000).ToString(), record.m_txtBestScroeValue.m_SettedText);
	}

	[Fact]
	public void AlbumResultSendsEverySongAndShowsTheirRowsAndTotals()
	{
		PlayScene.LogIn();
		ResultScene.ServerPlayer(p => p.bestScores.Clear());
		long gem = NetworkData.Instance.GEM;
		List<PlayMusicData> played = ResultScene.PlayedAlbum("Mine", new[] { 101, 102 }, new[] { (750000, 450, 40, 10), (300000, 200, 100, 200) });
		GameResultContents result;
		G2C_SetMyAlbumGameplayResultAck ack = ResultScene.OpenUntil<G2C_SetMyAlbumGameplayResultAck>(out result);

		// One row a song with its score, gem and grade; the totals and the balance.
		ResultAlbum album = result.m_ResultAlbum;
		Assert.Equal("Mine", album.m_AlbumNameText.m_SettedText);
		ResultMusic[] rows = Array.ConvertAll(new[] { 101, 102 }, idx => Array.Find(UnityEngine.Object.FindObjectsOfType<ResultMusic>(), r => r.MusicIndex == idx));
		for (int i = 0; i < rows.Length; ++i)
		{
			Assert.Equal(played[i].score.ToString("#,##0"), rows[i].m_ScoreText.m_SettedText);
			Assert.Equal(ack.list[i].added_gem + " " + GlobalData.GetString(StringDataEnum.UITEXT.GEM), rows[i].m_GemText.m_SettedText);
			Assert.Equal(i == 0 ? "A-" : "E", rows[i].m_imgGrade.GetCurAnim().name);
		}
		Assert.Equal(ack.added_gem.ToString("#,##0"), album.m_RewardValueText.m_SettedText);
		Assert.Equal(ack.added_exp.ToString("#,##0"), album.m_RewardExpValueText.m_SettedText);
		Assert.Equal(gem + ack.added_gem, NetworkData.Instance.GEM);
		Assert.Equal(ack.now_exp, NetworkData.Instance.User_exp);
		ResultScene.ServerPlayer(p => Assert.Equal(750000, p.bestScores["101:" + GlobalData.Instance.GetKeyLevelType()]));

		// The mission spot after it: the cleared song's row shows the word it collected.
		Assert.True(PlayScene.RunUntil(() => !rows[0].m_WordCollect.IsHidden()), "no word collected");
		Assert.True(rows[1].m_WordCollect.IsHidden());

		// The album result's loader opens the result prefab, as the single one does.
		UnityEngine.Resources.Prefabs["NotePrefabs/ResultPrefab"] = UnityEngine.Resources.Prefabs["NotePrefabs/Result"];
		Assert.NotNull(GUI_GamePlay.LoadResultAlbum(new GameObject("root")));
	}

	[Fact]
	public void TheResultBannerShowsAListedTextWithItsOwnPrebuiltText()
	{
		PlayScene.LogIn();
		var banner = ResultScene.Build<ResultNavigation>("ResultNavigation");
		ResultScene.With<SimpleSprite>(banner);
		FT_Text prebuilt = ResultScene.Build<FT_Text>("prebuilt");
		prebuilt.transform.parent = banner.transform;
		banner.m_lstUseStaticMaterialTextInfo.Add(new ResultNavigation.UseStaticMaterialTextInfo { strKey = "New Record", txtValue = prebuilt });
		banner.gameObject.SetActiveRecursively(true);
		PlayScene.Frame();

		banner.Show("New Record");
		Assert.True(prebuilt.gameObject.active);
		Assert.False(banner.m_UseDefaultMaterialText.gameObject.active);
	}

	/// <summary>
	/// The play screen's own short chart (three notes and a long one, song 101) played to its end,
	/// every note hit at its time or only the first; GUI_GamePlay opens the result, the server
	/// stand-in's ack and mission spot come back and the score row shows them.
	/// </summary>
	static ScoreResultInfoItem PlayOwnChart(bool hitAll, out G2C_SetGameplayResultAck ack, out G2C_PlayerMissionSpot spot)
	{
		PlayScene.LogIn();
		GlobalData.Instance.ChipActiveSelected = GlobalEnum.CHIP.None;
		GlobalData.Instance.ChipPassiveSelected = GlobalEnum.CHIP.None;
		GlobalData.Instance.ChipPatternSelected = GlobalEnum.CHIP.None;
		ResultScene.ResultPrefabs();
		PlayScene scene = PlayScene.Open(101, PlayScene.Chart(new[] { new[] { 1f }, new[] { 1.25f }, new[] { 1.5f }, new float[0] }, 2f, 2.5f, 132));
		scene.RunToStart();
		scene.RunTo(1f);
		scene.Tap(0);
		if (hitAll)
		{
			scene.RunTo(1.25f);
			scene.Tap(1);
			scene.RunTo(1.5f);
			scene.Tap(2);
			scene.RunTo(2f);
			scene.Tap(PlayScene.LongLane, true);
			scene.RunTo(2.5f);
			scene.Release(PlayScene.LongLane);
		}
		// The mission spot follows the result's ack. As in ResultScene.Open, the server stand-in
		// answers once the result panel is open.
		G2C_PlayerMissionSpot gotSpot = null;
		ack = ResultScene.Until<G2C_SetGameplayResultAck>(() => gotSpot = ResultScene.Until<G2C_PlayerMissionSpot>(() =>
		{
			lock (TestServer.Get())
				Assert.True(PlayScene.RunUntil(() => UnityEngine.Object.FindObjectOfType<GameResultContents>()?.m_ResultSingle.IsOpen() == true), "no result");
		}));
		spot = gotSpot;
		return Row<ScoreResultInfoItem>(null);
	}

	[Fact]
	public void OwnChartPlaysAreGradedFromTheirCountsAndTheDetailKeepsTheBestPlaysGrade()
	{
		PlayScene.LogIn();
		ResultScene.ServerPlayer(p => { p.bestScores.Clear(); p.bestGrades.Clear(); p.missionWords = 0; });
		G2C_SetGameplayResultAck ack;
		G2C_PlayerMissionSpot spot;

		// Every note Excellent: S, no fail stamp (the client's Perfect, every note hit), a word.
		ScoreResultInfoItem score = PlayOwnChart(true, out ack, out spot);
		Assert.Equal(100, ack.grade);
		Assert.Equal("S", score.m_GradeText.GetCurAnim().name);
		Assert.True(score.m_FailedImg.IsHidden());
		Assert.False(score.m_PerfectImg.IsHidden());
		Assert.Equal(1, spot.forward_count);
		ResultScene.Close();

		// Three of the four notes missed: E, the fail stamp, no word.
		score = PlayOwnChart(false, out ack, out spot);
		Assert.Equal(25, ack.grade);
		Assert.Equal("E", score.m_GradeText.GetCurAnim().name);
		Assert.False(score.m_FailedImg.IsHidden());
		Assert.Equal(0, spot.forward_count);

		// The song's detail gives the best play's grade.
		G2C_RequestMusicDetailInfoAck detail = ResultScene.Until<G2C_RequestMusicDetailInfoAck>(() =>
			Network.Instance.SendPacket(new C2G_RequestMusicDetailInfo { album_idx = 1, music_idx = 101, key_level_type = GlobalData.Instance.GetKeyLevelType() }));
		Assert.Equal(100, detail.grade);
	}

	/// <summary>
	/// A play that fails (no word for the mission) one point of experience short of the next
	/// level.
	/// </summary>
	static G2C_SetGameplayResultAck LevelUpResult(out GameResultContents result)
	{
		PlayScene.LogIn();
		ResultScene.ServerPlayer(p =>
		{
			p.level = 1;
			p.exp = TestServer.Get().catalogue.NextLevelExp(1) - 1;
		});
		ResultScene.Played(101, 0, 300000, 500, 200, 100, 200);
		G2C_SetGameplayResultAck ack = ShowResult(out result);
		Assert.True(ack.beLevelUp);
		return ack;
	}

	[Fact]
	public void LevelUpResultShowsTheClassUpPopupOnceTheResultsAnimationEnds()
	{
		GameResultContents result;
		G2C_SetGameplayResultAck ack = LevelUpResult(out result);

		// With effects off the grade's animation ends the score row's animation (its event).
		Row<ScoreResultInfoItem>(result).m_GradeText.SendMessage("AnimationEnd");
		Popup_Alert_ClassUp popup = null;
		Assert.True(PlayScene.RunUntil(() => (popup = UnityEngine.Object.FindObjectOfType<Popup_Alert_ClassUp>()) != null), "no class-up popup");
		Assert.Equal(2, NetworkData.Instance.UserLevel);
		Assert.Equal(string.Format(GlobalData.GetString(StringDataEnum.UITEXT.LELVEL_UP_CONGRATULATION), ack.levelupRewardInfo[0].name), popup.m_classMsg.m_SettedText);
	}

	[Fact]
	public void LevelUpResultBringsItsClassUpPopupsHomeAfterTheNextLogin()
	{
		GameResultContents result;
		G2C_SetGameplayResultAck ack = LevelUpResult(out result);
		ResultScene.Close();

		// The next login, to home (no notice today).
		ScreenScene.Server();
		ScreenScene.LogIn();
		GlobalData global = GlobalData.Instance;
		global.g_LastGUI = GlobalEnum.GUIType.Home;
		global.ShowNotice = global.ShowTutorial = global.bIsLogOut = global.ShowHomeNotice = false;
		global.NoticeDate = DateTime.Today.Day;
		ScreenScene scene = ScreenScene.Open();
		ResultScene.Prefab("_Prefabs/_POPUP/ClassUp", ResultScene.Build<Popup_Alert_ClassUp>("ClassUp", ("UIButtonObjects", 1)));
		ResultScene.Prefab("_Prefabs/_POPUP/LaderClassUp", ResultScene.Build<Popup_Alert_LaderClassUp>("LaderClassUp", ("UIButtonObjects", 1)));
		PopupControl popups = scene.main.m_PopupControl;
		popups.m_PopupContents = new List<PopupControl.PopupContents>(popups.m_PopupContents) {
			new PopupControl.PopupContents { Kind = PopupControl.Kind.ClassUp_Reward_NoItem, ContentPrefabName = "ClassUp" },
			new PopupControl.PopupContents { Kind = PopupControl.Kind.ClassUp_Alert_Lader, ContentPrefabName = "LaderClassUp" } }.ToArray();

		// The level's reward (none to collect), then the class reached.
		Assert.True(ScreenScene.RunUntil(() => ScreenScene.Shown<Popup_Alert_ClassUp>() != null), "no class-up popup at home");
		Popup_Alert_ClassUp reward = ScreenScene.Shown<Popup_Alert_ClassUp>();
		string text = string.Format(GlobalData.GetString(StringDataEnum.UITEXT.LELVEL_UP_LADER), (GlobalEnum.CLASS_TYPE)2);
		Assert.Equal(string.Format(text, ack.levelupRewardInfo[0].name), reward.m_classMsg.m_SettedText);
		ScreenScene.Frame();
		ScreenScene.Tap(reward.UIButtonObjects[0]);
		Assert.True(ScreenScene.RunUntil(() => ScreenScene.Shown<Popup_Alert_LaderClassUp>() != null), "no class popup at home");
		Assert.Equal(text, ScreenScene.Shown<Popup_Alert_LaderClassUp>().m_classMsg.m_SettedText);
		Assert.Empty(NetworkData.Instance.levelUpRewardInfo);

		// Sent once: the login after brings none.
		Network.Instance.DisconnectTo(BRIVONOR.ServerType.GameServer);
		ScreenScene.LogIn();
		Assert.Empty(NetworkData.Instance.levelUpRewardInfo);
		Assert.False(NetworkData.Instance.UserLadderLevelUp);
	}

	[Fact]
	public void AddToAlbumPutsThePlayedSongIntoTheChosenAlbum()
	{
		PlayScene.LogIn();
		var album = new ServerStandIn.MyAlbum { idx = 1, title = "Mine" };
		ResultScene.ServerPlayer(p => { p.albums.Clear(); p.albums.Add(album); });
		ResultScene.Played(201, 0, 750000, 500, 450, 40, 10);
		GameResultContents result;
		ShowResult(out result);

		// The result's add-to-album button shows the player's albums.
		result.SendMessage("AddAlbumBtnDown");
		PopupAddAlbum popup = null;
		Assert.True(PlayScene.RunUntil(() => (popup = UnityEngine.Object.FindObjectOfType<PopupAddAlbum>()) != null), "no album popup");
		PlayScene.Frame();
		Assert.Equal("Mine", popup.m_txtName[0].m_SettedText);
		Assert.Equal("0/10", popup.m_txtCount[0].m_SettedText);
		Assert.Equal(UIButton.CONTROL_STATE.DISABLED, popup.m_btnAlbum[1].controlState);

		ResultScene.Tap(popup.m_btnAlbum[0]);
		Assert.True(PlayScene.RunUntil(() => popup.m_txtCount[0].m_SettedText == "1/10"), "album count stays");
		ResultScene.ServerPlayer(p => Assert.Equal(201, album.slots[0]));
	}
}
