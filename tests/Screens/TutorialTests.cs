using System;
using BRIVONOR;
using Xunit;

/// <summary>
/// The tutorials: the title's on a first start, and the chip popup's with its saved check box.
/// </summary>
public partial class ScreenTests
{
	[Fact]
	public void TheTitleTutorialComesBetweenLoginAndHomeOnTheFirstStartOnly()
	{
		ScreenScene.LogIn();
		ScreenScene.Server();
		GlobalData.Instance.ShowTutorial = true;
		ScreenScene scene = ScreenScene.Open();
		GUI_Tutorial_Title tutorial = null;
		Assert.True(ScreenScene.RunUntil(() => (tutorial = UnityEngine.Object.FindObjectOfType<GUI_Tutorial_Title>()) != null), "no tutorial");
		ScreenScene.Run(20);
		Assert.True(Network.Instance.get_GameServer.Connected);
		Assert.False(scene.Showing<GUI_Home>());

		// The button of the display's orientation in the player's language.
		ScreenScene.Press(Array.Find(tutorial.m_btnLandscape, b => b.gameObject.active));
		Assert.True(ScreenScene.RunUntil(() => scene.Showing<GUI_Home>()), "no home");
		Assert.False(Saved().ShowTutorial);

		// The next login goes straight to home.
		Network.Instance.DisconnectTo(ServerType.GameServer);
		scene.main.OnServerDisconnectOK(0, PopupControl.Kind.Alert);
		Assert.True(ScreenScene.RunUntil(() => scene.Showing<GUI_Title>()), "no title");
		Assert.True(ScreenScene.RunUntil(() => scene.Showing<GUI_Home>() && Network.Instance.get_GameServer.Connected), "not home again");
	}

	[Fact]
	public void TheChipTutorialsCheckBoxIsSavedSoTheNextChipPopupHasNone()
	{
		GlobalData.Instance.ShowChipTutorial = false;
		ScreenScene.Open();
		ScreenScene.Frame();
		// As the music list's chip menu opens it.
		GUI_Main.Instance.Popup(PopupControl.Kind.Chip, ContentsControl.CONTENTS_POSITION, null);
		ScreenScene.Wait<PopupChip>();
		GUI_Tutorial_Chip tutorial = UnityEngine.Object.FindObjectOfType<GUI_Tutorial_Chip>();
		ScreenScene.Press(tutorial.m_LP_btnCollisionBox[0]);
		ScreenScene.Press(tutorial.m_LP_Button[0]);
		Assert.True(Saved().ShowChipTutorial);
		Assert.Null(UnityEngine.Object.FindObjectOfType<GUI_Tutorial_Chip>());

		ScreenScene.Press(ScreenScene.Shown<PopupChip>().m_LP_CloseBtn[0]);
		GUI_Main.Instance.Popup(PopupControl.Kind.Chip, ContentsControl.CONTENTS_POSITION, null);
		ScreenScene.Wait<PopupChip>();
		Assert.Null(UnityEngine.Object.FindObjectOfType<GUI_Tutorial_Chip>());
	}
}
