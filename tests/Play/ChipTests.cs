// The chips during a song, each with the properties the server's shop list gives it (the
// stand-in's catalogue): MissCare turns a Miss into a Good, LifeRecovery restores a share of the
// life, Mirror reverses the lanes.
using Xunit;

public class ChipTests : EngineTest
{
	static PlayScene Start(GlobalEnum.CHIP active, GlobalEnum.CHIP pattern, float[][] singles)
	{
		PlayScene.LogIn();
		GlobalData.Instance.ChipActiveSelected = active;
		GlobalData.Instance.ChipPassiveSelected = GlobalEnum.CHIP.None;
		GlobalData.Instance.ChipPatternSelected = pattern;
		PlayScene scene = PlayScene.Open(101, PlayScene.Chart(singles, 6f, 7f, 132));
		scene.RunToStart();
		return scene;
	}

	[Fact]
	public void MissCareTurnsAMissIntoAGood()
	{
		// MissCare 30,1,1,2: for 30 seconds after one tap, a Miss (1) is judged Good (2).
		PlayScene scene = Start(GlobalEnum.CHIP.MissCare, GlobalEnum.CHIP.None, new[] { new[] { 1f }, new[] { 2f }, new[] { 3f }, new float[0] });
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
		PlayScene scene = Start(GlobalEnum.CHIP.LifeRecovery, GlobalEnum.CHIP.None, new[] { new[] { 1f }, new[] { 2f }, new[] { 3f }, new float[0] });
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
		PlayScene scene = Start(GlobalEnum.CHIP.None, GlobalEnum.CHIP.Mirror, new[] { new[] { 1f }, new[] { 2f }, new[] { 3f }, new float[0] });
		GamePlayManager m = scene.manager;

		Assert.Equal(GlobalEnum.CHIP.Mirror, m.m_pattern);
		scene.RunTo(1f);
		scene.Tap(3);
		Assert.Equal(1, m.GameScore.m_nExcellentCount);
		scene.Tap(0);
		Assert.Equal(1, m.GameScore.m_nExcellentCount);
		Assert.Equal(0, m.GameScore.m_nMissCount);
	}
}
