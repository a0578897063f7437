/*
 * Tests that drive the game's screens through ScreenScene: each opens the scene, runs frames with
 * RunUntil until a condition holds, then checks NetworkData, GlobalData, the saved settings and
 * the popups on show. The constructor gives every test its own save directory and a known start
 * state, and Dispose closes the scene, puts the display back to landscape and only then restores
 * the path. Saved() builds a second GlobalData so a test can check what reached the save file, not
 * only what is in memory. Packet handlers added to NetworkHandler are removed in finally blocks so
 * that later tests do not feed them.
 */
using System;
using System.IO;
using BRIVONOR;
using UnityEngine;
using Xunit;

/// <summary>
/// The title's login, the home screen's entry, the account's guest sign-up and the display mode
/// popup, through the server stand-in and the device stand-in.
/// </summary>
public partial class ScreenTests : EngineTest
{
	readonly string mSavedPath = Application.persistentDataPath;

	public ScreenTests()
	{
		// A random directory per test instance keeps one test's saved login type or display mode
		// from being read by another.
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "screens-" + Path.GetRandomFileName());
		ScreenScene.Server();
		// Every test starts with the title as the last GUI and the notice, tutorial and logout
		// flags off; a test changes these before Open when it needs another start.
		GlobalData global = GlobalData.Instance;
		global.g_LastGUI = GlobalEnum.GUIType.Title;
		global.ShowNotice = false;
		global.ShowTutorial = false;
		global.bIsLogOut = false;
	}

	public override void Dispose()
	{
		// The scene is closed before the display is reset, so its screens are gone when the
		// orientation changes.
		ScreenScene.Close();
		// Landscape again for the tests that follow (the settings file is this test's own).
		GlobalData.Instance.g_NativeOrientation = ScreenOrientation.LandscapeLeft;
		GlobalData.Instance.DisplayChange(ScreenOrientation.LandscapeLeft, false);
		Screen.orientation = ScreenOrientation.LandscapeLeft;
		base.Dispose();
		// This is restored after base.Dispose, so anything written during disposal still goes to
		// this test's directory.
		Application.persistentDataPath = mSavedPath;
	}

	// Each GlobalData reads the save file when it is made, as the game's one instance does at start.
	static GlobalData Saved() { return (GlobalData)Activator.CreateInstance(typeof(GlobalData), true); }

	[Fact]
	public void GuestLoginFillsNetworkDataSavesTheLoginTypeAndOpensHome()
	{
		// The login fields are reset so that the checks below can pass only if the login writes
		// them; UserIndex 0 is the value the ack must replace.
		GlobalData.Instance.TryFormal = false;
		GlobalData.Instance.CurrentLoginType = GlobalEnum.LoginType.None;
		NetworkData.Instance.UserIndex = 0;
		L2C_LoginAck ack = null;
		// The lambda keeps the last L2C_LoginAck it is given, so the test can compare the packet's
		// fields with what NetworkData stored.
		NetworkHandler.delegateOnReceivedPacket<L2C_LoginAck> onLogin = packet => ack = packet;
		NetworkHandler.Instance.Add_L2C_Handler(onLogin);
		try
		{
			ScreenScene scene = ScreenScene.Open();
			Assert.True(ScreenScene.RunUntil(() => GlobalData.Instance.g_LastGUI == GlobalEnum.GUIType.Home && scene.Showing<GUI_Home>()), "home not reached");

			Assert.NotNull(ack);
			Assert.Equal(ack.userIndex, NetworkData.Instance.UserIndex);
			Assert.Equal(ack.nickname, NetworkData.Instance.UserNickname);
			Assert.Equal(ack.coin, NetworkData.Instance.Coin);
			// A fresh GlobalData reads the save file, which shows that GuestLogin reached disk and
			// not only the running instance.
			Assert.Equal(GlobalEnum.LoginType.GuestLogin, Saved().CurrentLoginType);

			// The welcome banner slides in and, after its time-out, out again.
			Assert.True(scene.main.NavigatorObject.active);
			// The second argument raises RunUntil's limit so that the banner's time-out can pass.
			Assert.True(ScreenScene.RunUntil(() => !scene.main.NavigatorObject.active, 400), "banner stays");
		}
		finally
		{
			// This runs even when an assert throws, so the closure does not keep receiving later
			// tests' login packets.
			NetworkHandler.Instance.Remove_L2C_Handler(onLogin);
		}
	}

	[Fact]
	public void WrongPasswordComesBackAsTheTitlesMismatchAlert()
	{
		ScreenScene.Member("member1", "right1", "wrong1");
		ScreenScene.Open();
		Assert.True(ScreenScene.RunUntil(() => ScreenScene.Shown<PopupAlert>() != null), "no alert");
		PopupAlert alert = ScreenScene.Shown<PopupAlert>();
		Assert.Equal(GlobalData.GetString(StringDataEnum.AlertMsg.MismatchInfo), alert.m_Text1.m_SettedText);
		// The failed login must leave the game server unconnected.
		Assert.False(Network.Instance.get_GameServer.Connected);

		// Its button clears the password for the login form.
		ScreenScene.Tap(alert.UIButtonObjects[0]);
		Assert.Equal(string.Empty, GlobalData.Instance.Password);
	}

	[Fact]
	public void HomeAsksForTheGameConfigAndMissionsAndKeepsThem()
	{
		ScreenScene.LogIn();
		GlobalData.Instance.g_LastGUI = GlobalEnum.GUIType.Home;
		// These values are cleared so that the checks below prove the answers to Home's requests
		// filled them: "KR", a cycle time of 5 and a GEM reward.
		NetworkData.Instance.ownCountry = string.Empty;
		NetworkData.Instance.alert_cycle_time = 0;
		GlobalData.Mission.MyMissionInfoList = new System.Collections.Generic.List<MyMissionInfo>();
		GlobalData.Mission.MissionRewardType = eMissionType.NONE;

		ScreenScene scene = ScreenScene.Open();
		Assert.True(ScreenScene.RunUntil(() => GlobalData.Mission.MyMissionInfoList.Count > 0 && NetworkData.Instance.ownCountry.Length > 0), "no answers");

		Assert.True(scene.Showing<GUI_Home>());
		Assert.Equal("KR", NetworkData.Instance.ownCountry);
		Assert.Equal(5, NetworkData.Instance.alert_cycle_time);
		Assert.Equal(1, GlobalData.Instance.ReviewReward);
		Assert.Equal(MissionData.SLOT_COUNT, GlobalData.Mission.MyMissionInfoList.Count);
		Assert.Equal(eMissionType.GEM, GlobalData.Mission.MissionRewardType);
	}

	[Fact]
	public void GuestSignUpSendsTheRegistrationAndATakenIdShowsItsAlert()
	{
		// The first LogIn registers "taken1"; a new server session and a guest login then follow,
		// so the sign-up below asks for an ID that already exists.
		ScreenScene.LogIn("taken1", "secret1", "taken1@localhost");
		ScreenScene.Server();
		ScreenScene.LogIn();
		Assert.Equal(9, NetworkData.Instance.account_flag);
		GlobalData.Instance.g_LastGUI = GlobalEnum.GUIType.Home;
		G2C_RequestAccountRegistAck ack = null;
		NetworkHandler.delegateOnReceivedPacket<G2C_RequestAccountRegistAck> onRegist = packet => ack = packet;
		NetworkHandler.Instance.Add_G2C_Handler(onRegist);
		try
		{
			ScreenScene scene = ScreenScene.Open();
			// This result is not asserted; the profile steps below run whether or not home has
			// been reached.
			ScreenScene.RunUntil(() => scene.Showing<GUI_Home>() && GlobalData.Instance.g_LastGUI == GlobalEnum.GUIType.Home);

			// The account panel opens as MyAccountContents opens it; its button starts the sign-up.
			MyAccountProfile profile = scene.profile;
			profile.Init();
			profile.ScreenInOut(true, false, null);
			profile.UpdateData();
			ScreenScene.Frame();
			ScreenScene.Tap(profile.m_ChangeFormalUser);
			ScreenScene.Frame();

			PopupSignUp signUp = ScreenScene.Shown<PopupSignUp>();
			ScreenScene.Type(signUp.m_textfield_ID, "taken1");
			ScreenScene.Type(signUp.m_textfield_Password, "guest12");
			ScreenScene.Type(signUp.m_textfield_PasswordConfirm, "guest12");
			ScreenScene.Tap(signUp.UIButtonObjects[1]);
			ScreenScene.Frame();

			PopupEmailVerify email = ScreenScene.Shown<PopupEmailVerify>();
			ScreenScene.Type(email.m_textfield_Email, "guest@mail.test");
			ScreenScene.Tap(email.UIButtonObjects[1]);
			ScreenScene.Frame();

			PopupSignUpCheck check = ScreenScene.Shown<PopupSignUpCheck>();
			ScreenScene.Tap(check.m_tglToggle);
			ScreenScene.Tap(check.UIButtonObjects[1]);
			Assert.True(ScreenScene.RunUntil(() => ScreenScene.Shown<PopupAlert>() != null), "no alert");

			// The ack shows that the registration request was sent with the typed ID even though
			// it was refused.
			Assert.Equal("taken1", ack.user_id);
			Assert.Equal(GlobalData.GetString(StringDataEnum.AlertMsg.NICKNAME_VALID_DUPLICATE), ScreenScene.Shown<PopupAlert>().m_Text1.m_SettedText);
			// The input block must be lifted once the refusal alert shows, and the unchanged
			// account_flag of 9 shows that the guest account was not converted.
			Assert.False(scene.main.BlockInputObject.gameObject.active);
			Assert.Equal(9, NetworkData.Instance.account_flag);
		}
		finally
		{
			NetworkHandler.Instance.Remove_G2C_Handler(onRegist);
		}
	}

	[Fact]
	public void ChoosingPortraitSavesTheDisplayAndReloadsTheScreens()
	{
		GlobalData.Instance.ChangeDisplay = false;
		GlobalData.Instance.WasLogin = false;
		ScreenScene scene = ScreenScene.Open();
		ScreenScene.Frame();
		Assert.True(ScreenScene.RunUntil(() => scene.title.LoadingIndicator.gameObject.active), "no title");

		// The title's notice button (named by its prefab) opens the display mode choice.
		scene.title.SendMessage("OnNoticeOK_Clicked");
		PopupDisplayMode popup = ScreenScene.Shown<PopupDisplayMode>();
		ScreenScene.Frame();
		ScreenScene.Tap(popup.UIButtonObjects[1]);

		Assert.Equal(ScreenOrientation.Portrait, GlobalData.Instance.CurrentDisplay);
		Assert.Equal(ScreenOrientation.Portrait, Saved().CurrentDisplay);
		// The default of -1 tells a missing key apart from a stored orientation.
		Assert.Equal((int)ScreenOrientation.Portrait, PlayerPrefs.GetInt("CurrentDisplay", -1));
		Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
		// Portrait is confirmed by the screen's dimensions as well as by its orientation value.
		Assert.True(Screen.width < Screen.height);
		Assert.True(GlobalData.Instance.ChangeDisplay);
		// The screens go with the scene, which loads again through the empty one.
		Assert.True(ScreenScene.RunUntil(() => scene.main == null && Application.loadedLevelName == "GUI", 100), "scene not reloaded");
	}
}
