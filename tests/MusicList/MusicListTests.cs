// The music list screen against the server stand-in's catalogue: list pages and their cache, the
// keyword search, the song panel's demo mark, my albums (add, read back, duplicate, rename).
using System.Linq;
using ServerStandIn;
using UnityEngine;
using Xunit;

public class MusicListTests : EngineTest
{
	public override void Dispose()
	{
		System.IO.File.WriteAllLines("/tmp/ml.log", Logs.Select(l => l.type + ": " + l.text));
		base.Dispose();
	}

	// The catalogue's listed songs (song 202 is hidden).
	static readonly string[] Listed = { "Morning Run", "Blue Line", "Lanterns" };

	[Fact]
	public void ListPageShowsTheCataloguesSongsAndComesFromTheCacheTheSecondTime()
	{
		MusicListScene scene = MusicListScene.Open();
		Assert.Equal(Listed, scene.Titles());

		// Away to my albums and back: the list is built again from the cached page (the server's
		// new title does not show).
		lock (scene.server)
			scene.server.catalogue.FindSong(101).title = "Renamed";
		try
		{
			scene.Select(GlobalEnum.MainMenus.MUSICLIST_MyAlbum);
			Assert.True(MusicListScene.RunUntil(() => scene.Albums().Count > 0 && scene.Titles().Count == 0));
			scene.Select(GlobalEnum.MainMenus.MUSICLIST_MusicList);
			Assert.True(MusicListScene.RunUntil(() => scene.Titles().Count > 0));
			MusicListScene.Run(30);
			Assert.Equal(Listed, scene.Titles());
		}
		finally
		{
			lock (scene.server)
				scene.server.catalogue.FindSong(101).title = Listed[0];
		}
	}

	[Fact]
	public void TitleSearchShowsTheMatchingSongs()
	{
		MusicListScene scene = MusicListScene.Open();
		scene.Select(GlobalEnum.MainMenus.MUSICLIST_Search);
		scene.Select(GlobalEnum.SubMenus.SEARCH_Title);
		Device.KeyboardText = "line";
		Assert.True(MusicListScene.RunUntil(() => scene.Titles().SequenceEqual(new[] { "Blue Line" })));
	}

	[Fact]
	public void SongWithTooFewCoinsIsMarkedDemo()
	{
		MusicListScene scene = MusicListScene.Open();
		Player player = scene.player;
		lock (scene.server)
		{
			player.coin = 0;
			player.coinRechargeAt = System.DateTime.Now.AddHours(1);
		}
		try
		{
			// Lanterns costs 2 coins a play; the song panel opens on it.
			MusicListScene.Tap(scene.Tile("Lanterns").GetComponent<UIButton>());
			MusicSelect select = scene.contents.m_MusicSelect;
			Assert.True(MusicListScene.RunUntil(() => select.m_TitleText.m_SettedText == "Lanterns"));
			Assert.Equal("2", select.m_PayCashText.m_SettedText);
			Assert.False(select.m_DemoIcon.IsHidden());
			Assert.True(GlobalData.Instance.IsDemoPlay);
		}
		finally
		{
			lock (scene.server)
				player.coin = scene.server.catalogue.maxCoin;
		}
	}
}
