// Playing a song: GUI_GamePlay's start-cost check against the server stand-in starts
// GamePlayManager.Play with the catalogue's BPM (a refusal code stops it); NoteManager judges the
// key states set on O2Input; GamePlayManager scores; the end of the song hands the counts to
// NowPlayData. The pause popup holds the clock, moves the judgement time (sync) and resumes, goes
// on to an album's next song or exits to the result.
using UnityEngine;
using Xunit;

public class PlayTests : EngineTest
{
	// Song 101 of the stand-in's catalogue: free to play, 132 BPM.
	const int FreeSong = 101, Bpm = 132;
	// Song 102 must be bought first: the server refuses the play (90004).
	const int UnownedSong = 102;

	static readonly float[][] Singles = { new[] { 1f, 1.5f, 4.5f }, new[] { 2f }, new[] { 2.5f }, new float[0] };

	static PlayScene Start(int musicIdx, params int[] nextInAlbum)
	{
		PlayScene.LogIn();
		GlobalData.Instance.ChipActiveSelected = GlobalEnum.CHIP.None;
		GlobalData.Instance.ChipPassiveSelected = GlobalEnum.CHIP.None;
		GlobalData.Instance.ChipPatternSelected = GlobalEnum.CHIP.None;
		return PlayScene.Open(musicIdx, PlayScene.Chart(Singles, 3f, 4f, Bpm), nextInAlbum);
	}

	[Fact]
	public void StartCostCheckStartsPlayWithTheCataloguesBpm()
	{
		PlayScene scene = Start(FreeSong);
		scene.RunToStart();

		// O2BPMCalculator keeps the BPM as tunes per second: 132 / (4 beats * 60).
		Assert.Equal(Bpm / 240f, scene.notes.BPM.BPM, 5);
		Assert.Equal(6, scene.notes.MaxNotecount);
	}

	[Fact]
	public void RefusedStartCostCheckStopsThePlay()
	{
		PlayScene scene = Start(UnownedSong);

		Assert.True(PlayScene.RunUntil(() => Object.FindObjectOfType<GUI_Alert>() != null), "no alert");
		PlayScene.RunUntil(() => false, 200);

		Assert.Null(scene.notes.Mode);
		Assert.False(scene.notes.BPM.Play);
	}

	[Fact]
	public void HitsAreJudgedScoredAndCountedAtTheEnd()
	{
		PlayScene scene = Start(FreeSong);
		scene.RunToStart();
		GamePlayManager m = scene.manager;

		// A hit at the note time is Excellent: 100 points, combo 1.
		scene.RunTo(1f);
		scene.Tap(0);
		Assert.Equal(1, m.GameScore.m_nExcellentCount);
		Assert.Equal(1, m.GameScore.ComboCount);
		Assert.Equal(100, m.GameScore.Score);

		scene.RunTo(1.5f);
		scene.Tap(0);
		Assert.Equal(2, m.GameScore.m_nExcellentCount);

		// 70 ms late is outside Excellent (50 ms) but inside Good (100 ms): 50 points.
		scene.RunTo(2f, 0.07f);
		scene.Tap(1);
		Assert.Equal(1, m.GameScore.m_nGoodCount);
		Assert.Equal(3, m.GameScore.ComboCount);
		Assert.Equal(250, m.GameScore.Score);

		// No hit: the note becomes a Miss once it is older than the Miss window. The broken
		// combo of 3 pays 3 * 10 bonus, and life loses 65 of 1000.
		Assert.True(PlayScene.RunUntil(() => m.GameScore.m_nMissCount == 1));
		Assert.Equal(0, m.GameScore.ComboCount);
		Assert.Equal(280, m.GameScore.Score);
		Assert.Equal(935f, m.CurrentLife);

		// The long note: its press counts one Excellent and the long score, a held segment adds
		// combo and long score; letting go before its end makes it a Miss.
		scene.RunTo(3f);
		scene.Tap(PlayScene.LongLane, true);
		Assert.Equal(3, m.GameScore.m_nExcellentCount);
		Assert.Equal(290, m.GameScore.Score);
		Assert.Equal(1000f, m.CurrentLife);
		Assert.True(PlayScene.RunUntil(() => m.GameScore.ComboCount == 2));
		Assert.Equal(300, m.GameScore.Score);
		scene.RunTo(3.3f);
		scene.Release(PlayScene.LongLane);
		Assert.Equal(2, m.GameScore.m_nMissCount);
		Assert.Equal(2, m.GameScore.m_nExcellentCount);
		Assert.Equal(0, m.GameScore.ComboCount);
		Assert.Equal(935f, m.CurrentLife);

		scene.RunTo(4.5f);
		scene.Tap(0);
		Assert.Equal(400, m.GameScore.Score);

		// The song's end calls PlayEnd, which stores the counts with the best combo (3).
		PlayMusicData result = GlobalData.Instance.g_NowPlayData.GetCurrentMusicData();
		Assert.True(PlayScene.RunUntil(() => result.total_note != 0), "the song did not end");
		Assert.Equal(6, result.total_note);
		Assert.Equal(400, result.score);
		Assert.Equal(3, result.max_combo_count);
		Assert.Equal(3, result.excellent_count);
		Assert.Equal(1, result.good_count);
		Assert.Equal(2, result.miss_count);
		Assert.False(result.is_gameover);
	}

	[Fact]
	public void AnEarlyPressOutsideTheGoodWindowIsAMiss()
	{
		PlayScene scene = Start(FreeSong);
		scene.RunToStart();
		GamePlayManager m = scene.manager;

		// 160 ms early is outside Good (100 ms) but inside Miss (200 ms): a Miss, as late.
		scene.RunTo(2f, -0.16f);
		int misses = m.GameScore.m_nMissCount;
		scene.Tap(1);
		Assert.Equal(0, m.GameScore.m_nGoodCount);
		Assert.Equal(misses + 1, m.GameScore.m_nMissCount);
	}

	[Fact]
	public void PauseHoldsTheClockSyncMovesTheJudgementTimeAndResumeGoesOnAfterTheCountDown()
	{
		PlayScene scene = Start(FreeSong);
		scene.RunToStart();
		scene.RunTo(0.5f);
		GUI_PausePopup pause = scene.Pause();
		float grid = scene.notes.BPM.CurrentGrid;
		PlayScene.RunUntil(() => false, 30);
		Assert.Equal(grid, scene.notes.BPM.CurrentGrid);
		// A single song has no next one.
		Assert.False(pause.NextBtn.controlIsEnabled);

		// Sync: three presses of Up move the judgement time 3 ms later; Done keeps it.
		ResultScene.Tap(pause.SyncBtn);
		PlayScene.Frame();
		SyncController sync = pause.syncController_L;
		for (int i = 0; i < 3; ++i)
			sync.m_UpBtn.OnInput(new POINTER_INFO { evt = POINTER_INFO.INPUT_EVENT.PRESS });
		Assert.Equal("3 ms", sync.m_text.m_SettedText);
		ResultScene.Tap(sync.m_DoneBtn);
		Assert.Equal(GlobalData.defaultSync + 0.003f, GlobalData.Instance.ModifyJudgmentTime, 5);
		Assert.Equal(GlobalData.Instance.ModifyJudgmentTime * scene.notes.BPM.BPM, scene.notes.ModifiCheckGrid, 5);

		// Resume counts down three seconds before the clock goes on.
		ResultScene.Tap(pause.ResumeBtn);
		PlayScene.RunUntil(() => false, 150);
		Assert.Equal(grid, scene.notes.BPM.CurrentGrid);
		Assert.True(PlayScene.RunUntil(() => scene.notes.BPM.CurrentGrid > grid, 60), "not resumed");
		Assert.Null(Object.FindObjectOfType<GUI_PausePopup>());
	}

	[Fact]
	public void PauseNextInAnAlbumEndsTheSongAndLoadsTheMenusForTheNextSong()
	{
		PlayScene scene = Start(FreeSong, UnownedSong);
		scene.RunToStart();
		GUI_PausePopup pause = scene.Pause();
		Assert.True(pause.NextBtn.controlIsEnabled);

		ResultScene.Tap(pause.NextBtn);
		NowPlayData playData = GlobalData.Instance.g_NowPlayData;
		Assert.True(playData.GetCurrentMusicData().is_gameover);
		Assert.True(PlayScene.RunUntil(() => Application.loadedLevelName == "GUI"), "the menus were not loaded");
		Assert.False(playData.is_album_play_stop);
		Assert.True(playData.HasNextMusic());
	}

	[Fact]
	public void PauseExitEndsTheSongOnTheResult()
	{
		PlayScene scene = Start(FreeSong);
		ResultScene.ResultPrefabs();
		scene.RunToStart();
		GUI_PausePopup pause = scene.Pause();

		ResultScene.Tap(pause.ExitBtn);
		Assert.True(GlobalData.Instance.g_NowPlayData.GetCurrentMusicData().is_gameover);
		Assert.True(PlayScene.RunUntil(() => Object.FindObjectOfType<GameResultContents>() != null), "no result");
		Assert.False(scene.notes.BPM.Play);
	}
}
