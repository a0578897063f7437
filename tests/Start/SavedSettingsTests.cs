/*
 * Writes settings through GlobalData into a temporary data folder, reads them back with fresh
 * instances, and checks that an unreadable file yields the defaults.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class SavedSettingsTests : EngineTest
{
	// Each GlobalData reads the save file when it is made, as the game's one instance does at start.
	static GlobalData Fresh() { return (GlobalData)Activator.CreateInstance(typeof(GlobalData), true); }

	[Fact]
	public void SettingsComeBackFromTheEncryptedFileAndACorruptFileGivesDefaults()
	{
		string saved = Application.persistentDataPath;
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "settings-" + Path.GetRandomFileName());
		try
		{
			GlobalData first = Fresh();
			first.UserName = "nightowl";
			first.OptionSpeed = 3;
			first.OptionDifficulty = GlobalEnum.DIFFICULTY.Hard;
			first.OptionOptimize = GlobalEnum.OPTIMIZE.HIGH_PERFORMANCE;
			first.ShowTutorial = false;

			string file = DRATERIA_Text.GetDocumentsFilePath("o2jamu.dat");
			// The name must not appear as plain text in the saved file.
			Assert.DoesNotContain("nightowl", File.ReadAllText(file));
			// Saving also stores the display orientation in PlayerPrefs under CurrentDisplay; -1
			// is returned only when the key is missing.
			Assert.Equal((int)ScreenOrientation.LandscapeLeft, PlayerPrefs.GetInt("CurrentDisplay", -1));

			GlobalData second = Fresh();
			Assert.Equal("nightowl", second.UserName);
			Assert.Equal(3, second.OptionSpeed);
			Assert.Equal(GlobalEnum.DIFFICULTY.Hard, second.OptionDifficulty);
			Assert.Equal(GlobalEnum.OPTIMIZE.HIGH_PERFORMANCE, second.OptionOptimize);
			Assert.False(second.OptionEffect);
			Assert.False(second.ShowTutorial);

			// Nine arbitrary bytes replace the file; loading it then falls back to an empty name,
			// speed 1, and effect and tutorial on.
			File.WriteAllBytes(file, new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9 });
			GlobalData third = Fresh();
			Assert.Equal(string.Empty, third.UserName);
			Assert.Equal(1, third.OptionSpeed);
			Assert.True(third.OptionEffect);
			Assert.True(third.ShowTutorial);
			// Yet another instance still reads the default empty name.
			Assert.Equal(string.Empty, Fresh().UserName);
		}
		finally
		{
			Application.persistentDataPath = saved;
		}
	}
}
