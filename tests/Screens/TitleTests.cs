using System.IO;
using BRIVONOR;
using O2JamCommon;
using UnityEngine;
using Xunit;

/// <summary>
/// The title's account flows: finding an ID or a password from the login form, logging out back
/// to the login choice, and a login elsewhere sending the player back to the title.
/// </summary>
public partial class ScreenTests
{
	/// <summary>
	/// A member; the title opens on its login form with no ID in it, as after the member logged
	/// out (the logout of an ID login).
	/// </summary>
	static ScreenScene MemberAtTheLoginForm(string id, string password)
	{
		ScreenScene.Member(id, password, string.Empty);
		GlobalData.Instance.UserName = string.Empty;
		GlobalData.Instance.bIsLogOut = true;
		ScreenScene scene = ScreenScene.Open();
		ScreenScene.Wait<PopupLogin>();
		return scene;
	}

	static PopupAlert Alert(StringDataEnum.AlertMsg text)
	{
		PopupAlert alert = ScreenScene.Wait<PopupAlert>();
		Assert.StartsWith(GlobalData.GetString(text).Split('{')[0], alert.m_Text1.m_SettedText);
		return alert;
	}

	[Fact]
	public void FindIdAnswersAKnownEmailWithItsIdAndAnUnknownOneWithItsAlert()
	{
		MemberAtTheLoginForm("finder1", "secret1");
		ScreenScene.Press(ScreenScene.Shown<PopupLogin>().UIButtonObjects[1]);
		ScreenScene.Press(ScreenScene.Wait<PopupFindUserImpormation>().UIButtonObjects[0]);

		PopupFindID find = ScreenScene.Wait<PopupFindID>();
		ScreenScene.Type(find.m_textfield_Email, "nobody@mail.test");
		ScreenScene.Press(find.UIButtonObjects[0]);
		// Its OK opens the ID search again.
		ScreenScene.Press(Alert(StringDataEnum.AlertMsg.EMAIL_NOT_FOUND_0).UIButtonObjects[1]);

		find = ScreenScene.Wait<PopupFindID>();
		ScreenScene.Type(find.m_textfield_Email, "finder1@mail.test");
		ScreenScene.Press(find.UIButtonObjects[0]);
		PopupAlert alert = Alert(StringDataEnum.AlertMsg.FIND_ID);
		Assert.Contains("finder1", alert.m_Text1.m_SettedText);

		// Its OK goes back to the login form with the ID filled in.
		ScreenScene.Press(alert.UIButtonObjects[1]);
		Assert.Equal("finder1", ScreenScene.Wait<PopupLogin>().m_IDText.m_SettedText);
		Assert.False(Network.Instance.get_LoginServer.Connected);
	}

	[Fact]
	public void FindPasswordRefusesAnUnknownIdThenChangesThePasswordThatThenLogsIn()
	{
		ScreenScene scene = MemberAtTheLoginForm("forgot1", "old123");
		ScreenScene.Press(ScreenScene.Shown<PopupLogin>().UIButtonObjects[1]);
		foreach (string id in new[] { "nobody1", "forgot1" })
		{
			ScreenScene.Press(ScreenScene.Wait<PopupFindUserImpormation>().UIButtonObjects[1]);
			PopupFindPassword find = ScreenScene.Wait<PopupFindPassword>();
			ScreenScene.Type(find.m_textfield_ID, id);
			ScreenScene.Type(find.m_textfield_Email, "forgot1@mail.test");
			ScreenScene.Type(find.m_textfield_Password, "new456");
			ScreenScene.Press(find.UIButtonObjects[1]);
			if (id == "nobody1")
				ScreenScene.Press(Alert(StringDataEnum.AlertMsg.NoExistAccount).UIButtonObjects[0]);
		}
		ScreenScene.Press(Alert(StringDataEnum.AlertMsg.FIND_PASSWORD_SUCCESS).UIButtonObjects[0]);

		// Back from the password search to the login form, which logs in with the new password.
		ScreenScene.Press(ScreenScene.Wait<PopupFindPassword>().UIButtonObjects[0]);
		ScreenScene.Press(ScreenScene.Wait<PopupFindUserImpormation>().UIButtonObjects[2]);
		PopupLogin login = ScreenScene.Wait<PopupLogin>();
		ScreenScene.Type(login.m_IDTextField, "forgot1");
		ScreenScene.Type(login.m_PasswordTextField, "new456");
		ScreenScene.Press(login.UIButtonObjects[0]);
		Assert.True(ScreenScene.RunUntil(() => scene.Showing<GUI_Home>() && Network.Instance.get_GameServer.Connected), "not logged in");
		Assert.Equal("forgot1", GlobalData.Instance.UserName);
	}

	/// <summary>
	/// The account panel opened over home, as MyAccountContents opens it.
	/// </summary>
	static MyAccountProfile Profile(ScreenScene scene)
	{
		MyAccountProfile profile = scene.profile;
		profile.Init();
		profile.ScreenInOut(true, false, null);
		profile.UpdateData();
		ScreenScene.Frame();
		return profile;
	}

	[Fact]
	public void LogOutGoesBackToTheLoginChoiceWhoseGuestButtonLogsInAgain()
	{
		ScreenScene scene = ScreenScene.OpenHome();

		ScreenScene.Press(Profile(scene).m_Logout);
		PopupSelectLoginMethod choice = ScreenScene.Wait<PopupSelectLoginMethod>();
		Assert.True(scene.Showing<GUI_Title>());
		Assert.False(Network.Instance.get_GameServer.Connected);
		Assert.False(GlobalData.Instance.bIsLogOut);

		ScreenScene.Press(choice.UIButtonObjects[0]);
		Assert.True(ScreenScene.RunUntil(() => scene.Showing<GUI_Home>() && Network.Instance.get_GameServer.Connected), "not logged in");
	}

	/// <summary>
	/// The same member logs in from another phone (connectors of its own, the client's classes).
	/// </summary>
	static void LogInElsewhere(string id, string password)
	{
		string config = File.ReadAllText(TestServer.RepoPath("Resources/_NetworkConfig/ClientConfig.xml"));
		var login = new LoginServer(config, Network.GAME_VERSION, (short)ApplicationIdentifier.Editor);
		var game = new GameServer(config);
		login.AddHandler<L2C_LoginAck>((s, ack) => game.ConnectTo(ack.hostIp.ToString(), ack.port, ack.connectionKey));
		login.OnConnectedCallback = connected => login.SendPacket(new C2L_Login { isFormal = true, login_id = id, password = password, email = string.Empty, game_version = Network.GAME_VERSION });
		login.ConnectTo("127.0.0.1");
		for (int i = 0; i < 2000 && !game.Connected; ++i)
		{
			login.Update();
			game.Update();
			System.Threading.Thread.Sleep(2);
		}
		Assert.True(game.Connected, "not logged in elsewhere");
	}

	[Fact]
	public void ALoginElsewhereSendsThePlayerBackToTheTitleWhichLogsInAgain()
	{
		ScreenScene.Member("twice1", "secret1", "secret1");
		ScreenScene scene = ScreenScene.Open();
		Assert.True(ScreenScene.RunUntil(() => scene.Showing<GUI_Home>()), "no home");

		LogInElsewhere("twice1", "secret1");
		Assert.True(ScreenScene.RunUntil(() => scene.Showing<GUI_Title>()), "no title");
		Assert.True(ScreenScene.RunUntil(() => scene.Showing<GUI_Home>() && Network.Instance.get_GameServer.Connected), "not in again");
		// No disconnect alert: the title's own login is what the player sees.
		Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<PopupAlert>(), a => a.m_Text1.m_SettedText == "Disconnected to Game");
	}
}
