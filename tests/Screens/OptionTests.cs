using Xunit;

/// <summary>
/// The options, opened from home, and the speed popup: what they set is in the save file the next
/// start reads.
/// </summary>
public partial class ScreenTests
{
	[Fact]
	public void TheOptionPagesSaveTheirSettingsForTheNextStart()
	{
		GlobalData global = GlobalData.Instance;
		global.OptionGSensor = GlobalEnum.G_SENSOR.OFF;
		global.OptionOptimize = GlobalEnum.OPTIMIZE.HIGH_QUALITY;
		ScreenScene scene = ScreenScene.OpenHome();

		OptionContents option = scene.FromHome<OptionContents>(GlobalEnum.HomeSub.Option);
		ScreenScene.Press(option.m_SetupContents.m_btnMotionHigh);

		// The balance preset, then a switch of the play page by hand (the preset is then custom).
		ScreenScene.Menu(GlobalEnum.MainMenus.OPTION_Optimize);
		OptimizeContents optimize = option.m_OptimizeContents;
		ScreenScene.Press(optimize.m_btnBalance);
		ScreenScene.Menu(GlobalEnum.SubMenus.OPTIMIZE_Play);
		ScreenScene.Press(optimize.m_btnSFXOff);
		ScreenScene.Menu(GlobalEnum.SubMenus.OPTIMIZE_UI);
		ScreenScene.Press(optimize.m_OptimizeUI.m_btnMusiclistTile);

		GlobalData next = Saved();
		Assert.Equal(GlobalEnum.G_SENSOR.HIGH, next.OptionGSensor);
		Assert.True(next.OptionEffect);
		Assert.False(next.OptionImage);
		Assert.False(next.OptionSFX);
		Assert.True(next.OptionMusicList);
		Assert.True(next.IsOptionCustom);
		// The defaults again for the tests that follow (the instance outlives the test).
		global.OptionOptimize = GlobalEnum.OPTIMIZE.HIGH_QUALITY;
		global.OptionGSensor = GlobalEnum.G_SENSOR.MID;
	}

	[Fact]
	public void TheSpeedPopupStopsAtItsLimitsAndSavesTheSpeed()
	{
		GlobalData.Instance.OptionSpeed = 6;
		ScreenScene.Open();
		ScreenScene.Frame();
		// As the music list's speed menu opens it.
		GUI_Main.Instance.Popup(PopupControl.Kind.SpeedSetting, ContentsControl.CONTENTS_POSITION, null);
		PopupSpeedSetting speed = ScreenScene.Wait<PopupSpeedSetting>();
		for (int i = 0; i < 4; ++i)
			ScreenScene.Press(speed.m_btnUp);
		Assert.Equal(8, Saved().OptionSpeed);
		for (int i = 0; i < 9; ++i)
			ScreenScene.Press(speed.m_btnDown);
		Assert.Equal(1, Saved().OptionSpeed);
	}
}
