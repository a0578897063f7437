// The chips during a song, each with the properties the server's shop list gives it (the
// stand-in's catalogue): MissCare turns a Miss into a Good, LifeRecovery restores a share of the
// life, Explosion judges the notes ahead, RelieveJuddge widens the judgement, FlashBack rewinds the
// song; Medicine turns a Miss into a Good from the start, LiteShield lessens a Miss's damage,
// JamTime lengthens the jam time, OneTouch keeps a long note let go early; Mirror reverses the
// lanes, Random shuffles them once and SuperRandom as the song goes, BigPattern draws the notes
// full size. The chip popup GUI_Main opens chooses the chips the play's start-cost check pays for.
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class ChipTests : EngineTest
{
	static readonly float[][] Singles = { new[] { 1f }, new[] { 2f }, new[] { 3f }, new float[0] };

	/// The song's music (FlashBack's test) stops with the test, as leaving the play stops it.
	public override void Dispose()
	{
		PB_Audio.AllMusicStop(true);
		base.Dispose();
	}

	static PlayScene Start(GlobalEnum.CHIP active, GlobalEnum.CHIP pattern, float[][] singles, GlobalEnum.CHIP passive = GlobalEnum.CHIP.None, float longStart = 6f, bool music = false)
	{
		PlayScene.LogIn();
		GlobalData.Instance.ChipActiveSelected = active;
		GlobalData.Instance.ChipPassiveSelected = passive;
		GlobalData.Instance.ChipPatternSelected = pattern;
		PlayScene scene = PlayScene.Open(101, PlayScene.Chart(singles, longStart, longStart + 1f, 132, music));
		scene.RunToStart();
		return scene;
	}

	[Fact]
	public void MissCareTurnsAMissIntoAGood()
	{
		// MissCare 30,1,1,2: for 30 seconds after one tap, a Miss (1) is judged Good (2).
		PlayScene scene = Start(GlobalEnum.CHIP.MissCare, GlobalEnum.CHIP.None, Singles);
		GamePlayManager m = scene.manager;

		scene.TapChip();
		Assert.True(PlayScene.RunUntil(() => m.GameScore.m_nGoodCount == 1), "the missed note was not turned");
		Assert.Equal(0, m.GameScore.m_nMissCount);
		Assert.Equal(1, m.TotalUsedResultAdapter);
		Assert.Equal(1000f, m.CurrentLife);
	}

	[Fact]
	public void LifeRecoveryRestoresItsShareOfTheLife()
	{
		// LifeRecovery 5,2: each of two taps restores 5 % of the 1000 life, not while life is full.
		PlayScene scene = Start(GlobalEnum.CHIP.LifeRecovery, GlobalEnum.CHIP.None, Singles);
		GamePlayManager m = scene.manager;

		scene.TapChip();
		Assert.Equal(1000f, m.CurrentLife);

		Assert.True(PlayScene.RunUntil(() => m.GameScore.m_nMissCount == 1));
		Assert.Equal(935f, m.CurrentLife);
		scene.TapChip();
		Assert.Equal(985f, m.CurrentLife);
	}

	[Fact]
	public void MirrorReversesTheLanes()
	{
		// The note charted on lane 0 comes down on key 3; key 0 now has lane 3's long note.
		PlayScene scene = Start(GlobalEnum.CHIP.None, GlobalEnum.CHIP.Mirror, Singles);
		GamePlayManager m = scene.manager;

		Assert.Equal(GlobalEnum.CHIP.Mirror, m.m_pattern);
		scene.RunTo(1f);
		scene.Tap(3);
		Assert.Equal(1, m.GameScore.m_nExcellentCount);
		scene.Tap(0);
		Assert.Equal(1, m.GameScore.m_nExcellentCount);
		Assert.Equal(0, m.GameScore.m_nMissCount);
	}

	[Theory]
	// Medicine 1,1,2: from the start, one Miss (1) is judged Good (2); the next Miss takes 65 life.
	[InlineData(GlobalEnum.CHIP.Medicine, 1, 935f)]
	// LiteShield 30: a Miss takes 65 - 30 of the 1000 life.
	[InlineData(GlobalEnum.CHIP.LiteShield, 0, 965f)]
	public void PassiveChipsTurnOrLessenAMiss(GlobalEnum.CHIP passive, int goods, float life)
	{
		PlayScene scene = Start(GlobalEnum.CHIP.None, GlobalEnum.CHIP.None, Singles, passive);
		GamePlayManager m = scene.manager;

		Assert.True(PlayScene.RunUntil(() => m.GameScore.m_nMissCount == 1), "no note was missed");
		Assert.Equal(goods, m.GameScore.m_nGoodCount);
		Assert.Equal(life, m.CurrentLife);
	}

	[Fact]
	public void JamTimeLengthensTheJamTime()
	{
		// JamTime 5: the scene's 5 seconds of jam become 10.
		PlayScene scene = Start(GlobalEnum.CHIP.None, GlobalEnum.CHIP.None, Singles, GlobalEnum.CHIP.JamTime);

		Assert.Equal(10f, scene.manager.JamTime);
	}

	[Fact]
	public void OneTouchKeepsALongNoteLetGoEarly()
	{
		// Without it, letting go of a long note before its end is a Miss.
		PlayScene scene = Start(GlobalEnum.CHIP.None, GlobalEnum.CHIP.None, Singles, GlobalEnum.CHIP.OneTouch, 0.5f);
		GamePlayManager m = scene.manager;

		scene.RunTo(0.5f);
		scene.Tap(PlayScene.LongLane, true);
		scene.RunTo(0.8f);
		scene.Release(PlayScene.LongLane);
		Assert.Equal(1, m.GameScore.m_nExcellentCount);
		Assert.Equal(0, m.GameScore.m_nMissCount);
	}

	[Fact]
	public void ExplosionJudgesTheNotesOfTheNextTwoTunesOnce()
	{
		// Explosion 2,1,3,10: one tap judges the notes of the next 2 tunes Excellent (3).
		PlayScene scene = Start(GlobalEnum.CHIP.Explosion, GlobalEnum.CHIP.None, Singles);
		GamePlayManager m = scene.manager;

		scene.TapChip();
		Assert.True(PlayScene.RunUntil(() => m.GameScore.m_nExcellentCount == 2), "the notes ahead were not judged");
		Assert.False(scene.chipButton.controlIsEnabled);
		// The note after them is played as charted.
		Assert.True(PlayScene.RunUntil(() => m.GameScore.m_nMissCount == 1));
		Assert.Equal(2, m.GameScore.m_nExcellentCount);
	}

	[Fact]
	public void RelieveJuddgeWidensTheJudgement()
	{
		// RelieveJuddge 10,1,80,160: for 10 seconds Excellent reaches 50 + 80 ms.
		PlayScene scene = Start(GlobalEnum.CHIP.RelieveJuddge, GlobalEnum.CHIP.None, Singles);
		scene.TapChip();
		Assert.False(scene.chipButton.controlIsEnabled);
		scene.RunTo(1f, 0.09f);
		scene.Tap(0);
		Assert.Equal(1, scene.manager.GameScore.m_nExcellentCount);
	}

	[Fact]
	public void FlashBackRewindsOneTuneWithItsScoreAndTheMissedNoteComesAgain()
	{
		// FlashBack 1,1: once past tune 3 and while the song's music plays, one tap rewinds 1 tune.
		PlayScene scene = Start(GlobalEnum.CHIP.FlashBack, GlobalEnum.CHIP.None, new[] { new[] { 1f }, new[] { 3.25f }, new[] { 5f }, new float[0] }, music: true);
		GamePlayManager m = scene.manager;
		// Its first cool-down (3 / BPM seconds by the wall clock) runs out.
		Thread.Sleep(5500);

		scene.RunTo(1f);
		scene.Tap(0);
		Assert.True(PlayScene.RunUntil(() => m.GameScore.m_nMissCount == 1));
		scene.RunTo(3.5f);
		scene.TapChip();
		Assert.False(scene.notes.BPM.Play);
		Assert.True(PlayScene.RunUntil(() => scene.notes.BPM.Play), "the song did not go on");
		Assert.True(scene.notes.BPM.CurrentGrid < 2.5f);
		Assert.Equal(0, m.GameScore.m_nMissCount);
		Assert.Equal(1, m.GameScore.m_nExcellentCount);

		scene.RunTo(3.25f);
		scene.Tap(1);
		Assert.Equal(2, m.GameScore.m_nExcellentCount);
		Assert.Equal(0, m.GameScore.m_nMissCount);
	}

	/// <summary>
	/// Each key lane's notes by the lanes they were charted on (the key lanes follow the tempo and
	/// speed lanes).
	/// </summary>
	static int[][] ChartedLanes(PlayScene scene)
	{
		return Enumerable.Range(2, PlayScene.Keys).Select(t => scene.notes.NoteInfo[t].Select(p => p.m_nChannel - 2).Distinct().ToArray()).ToArray();
	}

	[Fact]
	public void RandomShufflesTheLanesOnceAndSuperRandomAsTheSongGoes()
	{
		float[][] singles = { new[] { 1f, 2f, 3f }, new[] { 1.5f, 2.5f }, new[] { 1.25f, 2.25f }, new[] { 1.75f } };
		UnityEngine.Random.seed = 1;
		int[][] random = ChartedLanes(Start(GlobalEnum.CHIP.None, GlobalEnum.CHIP.Random, singles));
		Assert.All(random, lane => Assert.Single(lane));
		Assert.Equal(new[] { 0, 1, 2, 3 }, random.Select(lane => lane[0]).OrderBy(l => l));
		Assert.NotEqual(new[] { 0, 1, 2, 3 }, random.Select(lane => lane[0]));

		Host.Reset();
		UnityEngine.Random.seed = 1;
		int[][] superRandom = ChartedLanes(Start(GlobalEnum.CHIP.None, GlobalEnum.CHIP.SuperRandom, singles));
		Assert.Contains(superRandom, lane => lane.Length > 1);
	}

	[Fact]
	public void BigPatternDrawsTheNotesFullSizeFromAfar()
	{
		// The renderer draws a note from half size far away (its start scale) to full size at the
		// check line; BigPattern draws it full size all the way.
		PlayScene scene = Start(GlobalEnum.CHIP.None, GlobalEnum.CHIP.BigPattern, Singles);
		scene.RunTo(0.2f);
		PackedSprite[] drawn = Object.FindObjectsOfType<PackedSprite>().Where(n => n.name.StartsWith("note") && !n.IsHidden()).ToArray();
		Assert.NotEmpty(drawn);
		Assert.All(drawn, n => Assert.Equal(Vector3.one, n.transform.localScale));
	}

	/// <summary>
	/// The chip popup as GUI_Main opens it for the song panel's chip menu (GUI_Main woken; its
	/// Start, which opens the last screen, left out): its prefab lists MissCare and LifeRecovery,
	/// Medicine and JamTime, and Mirror, names its handlers as its lists' methods to invoke and
	/// has an icon animation for each chip; a list item's prefab shows the price in four digits.
	/// </summary>
	static PopupChip OpenChipPopup()
	{
		GuiTestSceneTests.Camera();
		new GameObject("MaterialManager").AddComponent<MaterialManager>();
		UnityEngine.Resources.Prefabs["_Prefabs/_POPUP/PopupBackground"] = GuiTestSceneTests.BackgroundPrefab();
		PopupChip chip = GuiTestSceneTests.ChipPrefab();
		chip.m_aDefaultActiveID = new[] { GlobalEnum.CHIP.MissCare, GlobalEnum.CHIP.LifeRecovery };
		chip.m_aDefaultPassiveID = new[] { GlobalEnum.CHIP.Medicine, GlobalEnum.CHIP.JamTime };
		chip.m_aDefaultPatternID = new[] { GlobalEnum.CHIP.Mirror };
		var kinds = new[]
		{
			(chip.m_LP_InfoActiveScr, chip.m_LP_ChipActiveIcon, "OnSelectActive", "Active_Item/active", chip.m_aDefaultActiveID),
			(chip.m_LP_InfoPassiveScr, chip.m_LP_ChipPassiveIcon, "OnSelectPassive", "Passive_Item/passive", chip.m_aDefaultPassiveID),
			(chip.m_LP_InfoPatternScr, chip.m_LP_ChipPatternIcon, "OnSelectPattern", "Pattern_Item/pattern", chip.m_aDefaultPatternID),
		};
		foreach ((UIScrollList[] lists, PackedSprite[] icons, string method, string lead, GlobalEnum.CHIP[] ids) in kinds)
		{
			for (int i = 0; i < lists.Length; ++i)
			{
				lists[i].scriptWithMethodToInvoke = chip;
				lists[i].methodToInvoke = method;
				ResultScene.Anims(icons[i], ids.Select(id => id.ToString()).ToArray());
			}
			foreach (GlobalEnum.CHIP id in ids)
			{
				UIListItem item = new GameObject(id + "_item") { active = false }.AddComponent<UIListItem>();
				item.layers = Enumerable.Range(0, 4).Select(i => (SpriteRoot)ResultScene.Build<PackedSprite>("digit" + i)).ToArray();
				foreach (SpriteRoot digit in item.layers)
					digit.transform.parent = item.transform;
				UnityEngine.Resources.Prefabs[string.Format("_Prefabs/_CHIP/{0}_{1}_item", lead, id)] = item.gameObject;
			}
		}
		UnityEngine.Resources.Prefabs["_Prefabs/_POPUP/PopupChip"] = chip.gameObject;

		GUI_Main main = new GameObject("GUI_Main") { active = false }.AddComponent<GUI_Main>();
		main.BlockInputObject = ResultScene.Build<SimpleSprite>("BlockInput");
		main.m_BlockInputIndicator = ResultScene.Build<PackedSprite>("BlockIndicator");
		main.m_PopupControl = new GameObject("PopupControl").AddComponent<PopupControl>();
		main.m_PopupControl.transform.parent = main.transform;
		main.m_PopupControl.m_PopupBackgroundPrefabName = "PopupBackground";
		main.m_PopupControl.m_PopupContents = new[] { new PopupControl.PopupContents { Kind = PopupControl.Kind.Chip, ContentPrefabName = "PopupChip", useCloseButton = true } };
		main.gameObject.SetActiveRecursively(true);
		main.enabled = false;
		main.m_PopupControl.Load();
		main.m_PopupControl.gameObject.SetActiveRecursively(false);
		GUI_Main.Instance.Popup(PopupControl.Kind.Chip, ContentsControl.CONTENTS_POSITION, null).UpdateParam(null);
		return ScreenScene.Shown<PopupChip>();
	}

	static UIListItem Item(UIScrollList list, GlobalEnum.CHIP id)
	{
		return Enumerable.Range(0, list.Count).Select(i => (UIListItem)list.GetItem(i)).First(item => ((PopupChip.ItemData)item.Data).m_eID == id);
	}

	[Fact]
	public void ChipPopupPicksAreChosenCostedAndPaidWithThePlaysStartCostCheck()
	{
		// 5 gems; the catalogue's chips: MissCare 2, Medicine 2, JamTime 4, Mirror 1.
		PlayScene.LogIn(5);
		GlobalData.Instance.ShowChipTutorial = true;
		GlobalData.Instance.ChipActiveSelected = GlobalEnum.CHIP.None;
		GlobalData.Instance.ChipPassiveSelected = GlobalEnum.CHIP.None;
		GlobalData.Instance.ChipPatternSelected = GlobalEnum.CHIP.None;
		PopupChip chip = OpenChipPopup();
		PlayScene.Frame();

		// The landscape layout's lists.
		ScreenScene.Tap(Item(chip.m_LP_InfoPassiveScr[0], GlobalEnum.CHIP.Medicine));
		ScreenScene.Tap(Item(chip.m_LP_InfoActiveScr[0], GlobalEnum.CHIP.MissCare));
		Assert.Equal(GlobalEnum.CHIP.MissCare, GlobalData.Instance.ChipActiveSelected);
		Assert.Equal(GlobalEnum.CHIP.Medicine, GlobalData.Instance.ChipPassiveSelected);
		Assert.Equal("MissCare", chip.m_LP_ChipActiveIcon[0].GetCurAnim().name);
		Assert.Equal("Medicine", chip.m_LP_ChipPassiveIcon[0].GetCurAnim().name);
		Assert.Equal("4", chip.m_LP_txtCost[0].m_SettedText);
		// JamTime in MissCare's company would cost 6; Mirror fits in the gem left.
		Assert.Equal(UIButton.CONTROL_STATE.DISABLED, Item(chip.m_LP_InfoPassiveScr[0], GlobalEnum.CHIP.JamTime).controlState);
		Assert.Equal(UIButton.CONTROL_STATE.NORMAL, Item(chip.m_LP_InfoPatternScr[0], GlobalEnum.CHIP.Mirror).controlState);

		// The play's start-cost check sends the picks and the server takes their gems.
		Application.LoadLevel("Play");
		PlayScene.Frame();
		PlayScene scene = PlayScene.Open(101, PlayScene.Chart(Singles, 6f, 7f, 132));
		scene.RunToStart();
		Assert.Equal(1, NetworkData.Instance.GEM);
	}
}
