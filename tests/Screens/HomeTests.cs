using System;
using System.Collections.Generic;
using BRIVONOR;
using ServerStandIn;
using UnityEngine;
using Xunit;

/// <summary>
/// The home screen: the login notices and the back key's exit popup.
/// </summary>
public partial class ScreenTests
{
	[Fact]
	public void EachLoginNoticeShowsOnceOverTheNextLoginsAndAnEndedOneNever()
	{
		StandInServer server = TestServer.Get();
		List<LoginNotifycation> notices = server.catalogue.notices;
		var kept = new List<LoginNotifycation>(notices);
		lock (server)
		{
			notices.Add(new LoginNotifycation { idx = 7, view_string = "Server check at 4:00", end_notify = DateTime.Now.AddDays(1) });
			notices.Add(new LoginNotifycation { idx = 8, view_string = "Old event", end_notify = DateTime.Now.AddDays(-1) });
		}
		try
		{
			// The guest exists already (a new account's first home shows its first-login reward)
			// and has not hidden the home notice for today.
			ScreenScene.LogIn();
			GlobalData.Instance.ShowHomeNotice = true;
			ScreenScene.Server();
			ScreenScene scene = ScreenScene.Open();
			var shown = new List<string>();
			for (int login = 0; login < 3; ++login)
			{
				Assert.True(ScreenScene.RunUntil(() => scene.Showing<GUI_Home>() && Network.Instance.get_GameServer.Connected), "no home");
				ScreenScene.Frame();
				PopupAlert alert = ScreenScene.Shown<PopupAlert>();
				if (alert != null)
				{
					shown.Add(alert.m_Text1.m_SettedText);
					ScreenScene.Press(alert.UIButtonObjects[0]);
				}
				// Logged in again as after a disconnect: its alert's OK leads to the title.
				Network.Instance.DisconnectTo(ServerType.GameServer);
				scene.main.OnServerDisconnectOK(0, PopupControl.Kind.Alert);
			}
			Assert.Equal(new[] { "Welcome", "Server check at 4:00" }, shown);
		}
		finally
		{
			lock (server)
			{
				notices.Clear();
				notices.AddRange(kept);
			}
		}
	}

	[Fact]
	public void TheHomeMenuIsUnlockedWhenTheNoticeIsDueButThereIsNone()
	{
		// The pop icon ads are off (as the server's settings of an earlier home visit left them).
		ScreenScene.LogIn();
		NetworkData.Instance.ADPopcorn = false;
		GlobalData.Instance.ShowHomeNotice = true;
		GlobalData.Instance.WasLogin = false;
		GlobalData.Instance.notifycation = null;
		GlobalData.Instance.g_LastGUI = GlobalEnum.GUIType.Home;
		ScreenScene scene = ScreenScene.Open();
		Assert.True(ScreenScene.RunUntil(() => scene.Showing<GUI_Home>()), "no home");
		ScreenScene.Frame();
		ScreenScene.Press(scene.home.GetComponentsInChildren<UIStateToggleBtn>(true)[0]);
		Assert.True(ScreenScene.RunUntil(() => UnityEngine.Object.FindObjectOfType<MyInfoContents>() != null), "home menu locked");
	}

	[Fact]
	public void TheBackKeyAsksToQuitWhereStayKeepsTheGameAndQuitEndsIt()
	{
		ScreenScene scene = ScreenScene.OpenHome();

		ScreenScene.BackKey();
		GUI_Exit exit = UnityEngine.Object.FindObjectOfType<GUI_Exit>();
		UIButton[] quitAndStay = exit.GetComponentsInChildren<UIButton>();
		ScreenScene.Press(quitAndStay[1]);
		Assert.False(exit.gameObject.active);
		Assert.False(Host.QuitRequested);
		Assert.True(scene.Showing<GUI_Home>());

		ScreenScene.BackKey();
		Assert.True(exit.gameObject.active);
		ScreenScene.Press(quitAndStay[0]);
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void PromotionBannerTappedWhileOpeningStillClosesFromItsButton()
	{
		ScreenScene.OpenHome();
		PromotionBanner banner = ResultScene.Build<PromotionBanner>("PromotionBanner");
		UIButton background = ResultScene.With<UIButton>(banner);
		banner.Initialize(new List<L_Promotions> { new L_Promotions { asset_idx = "promotion_1", url_idx = "http://promotion.test" } });
		banner.Active(0, Vector3.zero);
		ScreenScene.Frame();
		// A tap on the background while the banner still opens (0.5 s), then its close button.
		ScreenScene.Tap(background);
		Assert.True(ScreenScene.RunUntil(() => banner.m_CloseBtn.gameObject.active), "banner not open");
		ScreenScene.Tap(banner.m_CloseBtn);
		Assert.True(ScreenScene.RunUntil(() => !banner.gameObject.active), "banner stays open");
		Assert.False(banner.IsOpen);
	}
}
