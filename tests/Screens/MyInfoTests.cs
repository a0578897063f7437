using System;
using ServerStandIn;
using Xunit;

/// <summary>
/// My Info, opened from home: the account's profile (with its recharging coin) and grade tabs
/// and the inventory's ticket time, from the refresh the screen asks for.
/// </summary>
public partial class ScreenTests
{
	[Fact]
	public void MyInfoShowsTheRefreshedProfileGradeAndTicketTimeLeft()
	{
		ScreenScene scene = ScreenScene.OpenHome("myinfo1", "secret1", "myinfo1@mail.test");
		StandInServer server = TestServer.Get();
		lock (server)
		{
			Player player = server.players.Find(p => p.loginId == "myinfo1");
			player.nickname = "Night Owl";
			player.level = 3;
			player.exp = 450;
			player.ticketExpiredAt = DateTime.Now.AddDays(2).AddHours(3).AddMinutes(10).AddSeconds(30);
			// No coins, the next one due in a second.
			player.coin = 0;
			player.coinRechargeAt = DateTime.Now.AddSeconds(1 - server.catalogue.rechargeTime);
		}

		MyInfoContents info = scene.FromHome<MyInfoContents>(GlobalEnum.HomeSub.MyInfo);
		MyAccountProfile profile = info.m_Account.m_MyAccountProfile;
		Assert.True(ScreenScene.RunUntil(() => profile.m_NicknameText.m_SettedText == "Night Owl"), "not refreshed");
		Assert.Equal("Level 3", profile.m_ClassText.m_SettedText);
		Assert.Equal("myinfo1@mail.test", profile.m_EmailText.m_SettedText);
		// The profile's coin panel counts the recharged coin once its period has passed.
		Assert.Equal("0", profile.m_PointGemPanel.m_Coin.m_SettedText);
		System.Threading.Thread.Sleep(1500);
		ScreenScene.Frame();
		Assert.Equal("1", profile.m_PointGemPanel.m_Coin.m_SettedText);

		ScreenScene.Menu(GlobalEnum.SubMenus.MYINFO_STATE);
		MyAccountState grade = info.m_Account.m_MyAccountState;
		Assert.True(grade.gameObject.active);
		Assert.Equal("Level 3", grade.m_txtGrade.m_SettedText);
		Assert.Equal("50%", grade.m_txtPercent.m_SettedText);

		ScreenScene.Menu(GlobalEnum.MainMenus.MYINFO_Inventory);
		ScreenScene.Menu(GlobalEnum.SubMenus.INVENTORY_Ticket);
		Assert.True(info.m_Inventory.ticketGameObject.active);
		Assert.Equal("2DAY 3HOUR 10MINUTE", info.m_Inventory.remainTimeText.m_SettedText);
	}
}
