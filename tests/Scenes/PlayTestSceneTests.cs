// The play test scenes: GameTestScene (a JamXML chart file played at BPM 140 without a server) and
// FlashTestScene (chips picked by index from TestChipData). Their scene held the play objects
// PlayScene builds, without the play screen (GUI_GamePlay), and the test scene's behaviour.
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class PlayTestSceneTests : EngineTest
{
	static readonly float[][] Singles = { new[] { 1f, 1.5f }, new[] { 2f }, new[] { 2.5f }, new[] { 5f } };

	/// <summary>
	/// The play objects without GUI_GamePlay (its Awake had switched the manager off), and the
	/// start scene's application object, which PlayScene's frames need for the network pump.
	/// </summary>
	static PlayScene Objects(string chart)
	{
		UnityEngine.Resources.Prefabs["_Prefabs/ScreenMargin"] = new GameObject("ScreenMargin") { active = false };
		Behaviour<_O2JamU_Application>(a => { a.identifier = ApplicationIdentifier.Editor; a.m_ScreenMarginPrefabName = "ScreenMargin"; });
		PlayScene scene = PlayScene.Open(0, chart);
		Object.DestroyImmediate(Object.FindObjectOfType<GUI_GamePlay>().gameObject);
		scene.manager.m_keyCount = GlobalEnum.KEYSELECT.Key_4;
		scene.manager.gameObject.SetActiveRecursively(true);
		return scene;
	}

	static T Behaviour<T>(System.Action<T> inspector) where T : Component
	{
		var go = new GameObject(typeof(T).Name) { active = false };
		T c = go.AddComponent<T>();
		inspector(c);
		go.active = true;
		return c;
	}

	void NoExceptions()
	{
		Assert.DoesNotContain(Logs, l => l.type == LogType.Exception);
	}

	[Fact]
	public void GameTestScenePlaysItsChartFileToTheEndAndCountsTheKeys()
	{
		// The test scene's sounds are mp3 clips, named in the chart with their extension.
		string chart = PlayScene.Chart(Singles, 3f, 4f, 140).Replace("bgm.ogg", "bgm.mp3");
		string dir = Path.Combine(Path.GetTempPath(), "scene-" + Path.GetRandomFileName());
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, "chart.xml"), chart);
		try
		{
			PlayScene scene = Objects(chart);
			Behaviour<GameTestScene>(t =>
			{
				t.m_manager = scene.manager;
				t.m_strFilePath = dir + "/";
				t.m_strFileName = "chart.xml";
				t.m_MP3Data = new List<AudioClip> { new AudioClip { name = "bgm", length = 10f } };
			});
			scene.RunToStart();
			// Play(140, ...): O2BPMCalculator keeps the BPM as tunes per second, 140 / (4 beats * 60).
			Assert.Equal(140 / 240f, scene.notes.BPM.BPM, 5);
			Assert.Equal(6, scene.notes.MaxNotecount);

			scene.RunTo(1f);
			scene.Tap(0);
			scene.RunTo(1.5f);
			scene.Tap(0);
			scene.RunTo(2f, 0.07f);
			scene.Tap(1);
			// 2.5 is left to pass (a Miss); the long note is held to its end.
			scene.RunTo(3f);
			scene.Tap(PlayScene.LongLane, true);
			scene.RunTo(4f);
			scene.Release(PlayScene.LongLane);
			scene.RunTo(5f);
			scene.Tap(3);

			PlayMusicData result = GlobalData.Instance.g_NowPlayData.GetCurrentMusicData();
			Assert.True(PlayScene.RunUntil(() => result.total_note != 0), "the song did not end");
			// The long note counts once: Excellent at its press, kept as it is held to its end.
			Assert.Equal((6, 4, 1, 1), (result.total_note, result.excellent_count, result.good_count, result.miss_count));
			Assert.False(result.is_gameover);
			// The end hands on to the play screen, which the test scene has not: the engine logs that
			// and goes on, as it does with any exception in a behaviour's message.
			Assert.Contains("NullReferenceException", Assert.Single(Logs, l => l.type == LogType.Exception).text);
		}
		finally { Directory.Delete(dir, true); }
	}

	[Fact]
	public void FlashTestSceneLeavesAChipSlotEmptyForAnIndexOutOfTheTable()
	{
		PlayScene scene = Objects(PlayScene.Chart(Singles, 3f, 4f, 140));
		Behaviour<TestChipData>(d => d.m_chipData = new[] { new ChipInfo { eID = GlobalEnum.CHIP.Mirror } });
		Behaviour<FlashTestScene>(t =>
		{
			t.m_manager = scene.manager;
			t.m_nActiveChipDataIdx = 5;
			t.m_nPassiveChipDataIdx = 9;
			t.m_nPatternChipDataIdx = 0;
		});
		Host.RunFrames(3);

		NoExceptions();
		// No chip in the active and passive slots; the table's chip in the pattern slot.
		Assert.Equal(GlobalEnum.CHIP.Mirror, scene.manager.m_pattern);
	}
}
