// The music list screen against the server stand-in's catalogue: list pages and their cache, the
// keyword search, the title sort both ways, the filter popups, an album's songs, a promotion's
// album, the key and difficulty popups, the song detail (price, ranking), the state restored after
// play, the song panel's demo mark, my albums (add, read back, duplicate, rename).
using System.Linq;
using ServerStandIn;
using UnityEngine;
using Xunit;

public class MusicListTests : EngineTest
{
	// The catalogue's listed songs (song 202 is hidden): an album of two, a single.
	static readonly string[] Listed = { "First Steps", "Lanterns" };

	[Fact]
	public void ListPageShowsTheCataloguesSongsAndComesFromTheCacheTheSecondTime()
	{
		MusicListScene scene = MusicListScene.Open();
		Assert.Equal(Listed, scene.Titles());

		// Away to my albums and back: the list is built again from the cached page (the server's
		// new title of the single does not show).
		lock (scene.server)
			scene.server.catalogue.FindSong(201).title = "Renamed";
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
				scene.server.catalogue.FindSong(201).title = Listed[1];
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
	public void TitleSortListsAToZAndTappedAgainZToA()
	{
		MusicListScene scene = MusicListScene.Open();
		GlobalData.Instance.g_SortDesc_Title = false;
		try
		{
			scene.Select(GlobalEnum.MainMenus.MUSICLIST_Sort);
			scene.Select(GlobalEnum.SubMenus.SORT_Title);
			string[] titles = { "Blue Line", "Lanterns", "Morning Run" };
			Assert.True(MusicListScene.RunUntil(() => scene.Titles().SequenceEqual(titles)), string.Join(", ", scene.Titles()));
			scene.Select(GlobalEnum.SubMenus.SORT_Title);
			Assert.True(MusicListScene.RunUntil(() => scene.Titles().SequenceEqual(titles.Reverse())), string.Join(", ", scene.Titles()));
		}
		finally
		{
			GlobalData.Instance.g_SortDesc_Title = false;
		}
	}

	[Fact]
	public void PromotionBannerOpensItsAlbumInTheList()
	{
		// The home's banner hands on the server's promotion it shows (the album First Steps).
		MusicListScene scene = MusicListScene.Open(banner: () =>
		{
			L_Promotions promotion = null;
			NetworkHandler.delegateOnReceivedPacket<G2C_RequestPromotionAck> onAck = packet => promotion = packet.promotion_list[0];
			NetworkHandler.Instance.Add_G2C_Handler(onAck);
			Network.Instance.SendPacket(new C2G_RequestPromotion());
			Assert.True(MusicListScene.RunUntil(() => promotion != null), "no promotion");
			NetworkHandler.Instance.Remove_G2C_Handler(onAck);
			return promotion;
		});

		Assert.True(MusicListScene.RunUntil(() => scene.Titles().Count == 2), string.Join(", ", scene.Titles()));
		Assert.Equal(new[] { "Morning Run", "Blue Line" }, scene.Titles());
	}

	[Fact]
	public void SongDetailShowsThePriceThePurchaseCharges()
	{
		MusicListScene scene = MusicListScene.Open();
		scene.OpenAlbum("First Steps", 2);
		scene.OpenSong("Blue Line");
		scene.Select(GlobalEnum.MainMenus.SELECTMUSIC_DetailInfo);

		PurchaseDetailItem item = null;
		Assert.True(MusicListScene.RunUntil(() => (item = Object.FindObjectOfType<PurchaseDetailItem>()) != null && item.m_txtPurchaseCost.m_SettedText != ""), "no price");
		lock (scene.server)
			Assert.Equal(scene.server.catalogue.FindSong(102).gemCost.ToString(), item.m_txtPurchaseCost.m_SettedText);
	}

	[Fact]
	public void SongWithTooFewCoinsIsMarkedDemo()
	{
		MusicListScene scene = MusicListScene.Open();
		Player player = scene.player;
		lock (scene.server)
		{
			player.coin = 0;
			player.coinRechargeAt = System.DateTime.Now;	// the last recharge: the next is a period away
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

	/// Adds the open song to my album (the add-to-album menu, then the album's tile).
	static void AddToAlbum(MusicListScene scene, int albumIndex)
	{
		scene.Select(GlobalEnum.MainMenus.SELECTMUSIC_AddFavorite);
		MusicListScene.Tap(scene.Album(albumIndex).GetComponent<UIButton>());
		MusicListScene.Run(60);
	}

	[Fact]
	public void SongAddedToMyAlbumIsReadBackAndRefusedTheSecondTime()
	{
		MusicListScene scene = MusicListScene.Open();
		ServerStandIn.MyAlbum album() { lock (scene.server) return scene.player.albums.FirstOrDefault(); }
		lock (scene.server)
		{
			scene.player.albums.Clear();
			scene.player.gem = 30;	// a new album costs gems
		}

		// Morning Run makes the first album; Blue Line goes into it.
		scene.OpenAlbum("First Steps", 2);
		scene.OpenSong("Morning Run");
		AddToAlbum(scene, -1);
		Assert.True(MusicListScene.RunUntil(() => album() != null && album().slots[0] == 101));
		int index = album().idx;
		Assert.True(MusicListScene.RunUntil(() => scene.contents.m_MusicSelect.IsOpen()), "not back at the song");
		scene.CloseSong();
		scene.OpenSong("Blue Line");
		AddToAlbum(scene, index);
		Assert.True(MusicListScene.RunUntil(() => album().slots[1] == 102));
		Assert.True(MusicListScene.RunUntil(() => !GUI_Main.Instance.BlockInputObject.gameObject.active), "input still blocked");

		// Blue Line a second time: the duplicate alert, and the album stays as it was.
		Assert.True(MusicListScene.RunUntil(() => scene.contents.m_MusicSelect.IsOpen()), "not back at the song");
		AddToAlbum(scene, index);
		PopupAlert alert = null;
		Assert.True(MusicListScene.RunUntil(() => (alert = Object.FindObjectOfType<PopupAlert>()) != null), "no alert");
		Assert.Equal(string.Format(GlobalData.GetString(StringDataEnum.AlertMsg.MYALBUM_ADD_ALREADY), "Blue Line"), alert.m_Text1.m_SettedText);
		Assert.Equal(new[] { 101, 102, 0 }, album().slots.Take(3));

		// Read back: my albums, the album's tile, its songs.
		MusicListScene.Tap(alert.m_Button1.GetComponent<UIButton>());
		scene.Select(GlobalEnum.MainMenus.SELECTMUSIC_AddFavorite);
		scene.CloseSong();
		scene.Select(GlobalEnum.MainMenus.MUSICLIST_MyAlbum);
		MusicListScene.Tap(scene.Album(index).GetComponent<UIButton>());
		Assert.True(MusicListScene.RunUntil(() => scene.Titles().Count == 2));
		Assert.Equal(new[] { "Morning Run", "Blue Line" }, scene.Titles());
	}

	[Fact]
	public void RenamedAlbumReachesTheServerAndTheTile()
	{
		MusicListScene scene = MusicListScene.Open();
		lock (scene.server)
		{
			scene.player.albums.Clear();
			scene.player.albums.Add(new ServerStandIn.MyAlbum { idx = 1, title = "Album", slots = new[] { 101, 0, 0, 0, 0, 0, 0, 0, 0, 0 } });
			scene.player.albums.Add(new ServerStandIn.MyAlbum { idx = 2, title = "Second", slots = new[] { 102, 0, 0, 0, 0, 0, 0, 0, 0, 0 } });
		}

		scene.Select(GlobalEnum.MainMenus.MUSICLIST_MyAlbum);
		MyAlbum tile = scene.Album(1), second = scene.Album(2);
		scene.Select(GlobalEnum.SubMenus.MYALBUM_Edit);
		MusicListScene.Tap(tile.m_RenameBtn);
		Device.KeyboardText = "Night Songs";

		Assert.True(MusicListScene.RunUntil(() => { lock (scene.server) return scene.player.albums[0].title == "Night Songs"; }));
		Assert.Equal("Night Songs", tile.m_AlbumNameText.m_SettedText);

		// A refused rename (the album is gone on the server) puts back its own title only.
		lock (scene.server) scene.player.albums.RemoveAll(a => a.idx == 2);
		MusicListScene.Tap(second.m_RenameBtn);
		Device.KeyboardText = "Day Songs";
		MusicListScene.Popup<PopupAlert>();
		Assert.Equal("Second", second.m_AlbumNameText.m_SettedText);
		Assert.Equal("Night Songs", tile.m_AlbumNameText.m_SettedText);
	}

	/// Taps a filter's button in its popup (opened by its sub menu) and waits for the list it gives.
	static void Filter<T>(MusicListScene scene, GlobalEnum.SubMenus menu, int button, params string[] titles) where T : PopupBase
	{
		scene.Select(menu);
		MusicListScene.Tap(MusicListScene.Popup<T>().UIButtonObjects[button]);
		Assert.True(MusicListScene.RunUntil(() => scene.Titles().SequenceEqual(titles)), menu + ": " + string.Join(", ", scene.Titles()));
	}

	[Fact]
	public void FilterPopupsListTheirSongsAndTheHiddenLockedSongShowsItsLock()
	{
		MusicListScene scene = MusicListScene.Open();
		scene.Select(GlobalEnum.MainMenus.MUSICLIST_MusicList);
		Filter<PopupFilter0>(scene, GlobalEnum.SubMenus.FILTER0, 0, "Morning Run");	// new
		Filter<PopupFilter1>(scene, GlobalEnum.SubMenus.FILTER1, 0, "Blue Line");	// original
		Filter<PopupFilter2>(scene, GlobalEnum.SubMenus.FILTER2, 2, "Last Train");	// hidden
		MusicLock lockMark = scene.Tile("Last Train").m_musicLock;
		Assert.True(lockMark.isLock);
		Assert.False(lockMark.m_lockIcon.IsHidden());
	}

	[Fact]
	public void AlbumShowsItsSongsAndItsTitleBarGoesBack()
	{
		MusicListScene scene = MusicListScene.Open();
		scene.OpenAlbum("First Steps", 2);
		Assert.Equal(new[] { "Morning Run", "Blue Line" }, scene.Titles());
		scene.AlbumBack();
		Assert.True(MusicListScene.RunUntil(() => scene.Titles().SequenceEqual(Listed)), string.Join(", ", scene.Titles()));
	}

	/// Sets the player's best scores on the server (by "song:key level type") for the test's length.
	static void BestScores(MusicListScene scene, params (string key, int score)[] scores)
	{
		lock (scene.server)
		{
			scene.player.bestScores.Clear();
			foreach (var (key, score) in scores)
				scene.player.bestScores[key] = score;
		}
	}

	[Fact]
	public void KeyAndDifficultyPopupsChangeTheBestScoreShown()
	{
		MusicListScene scene = MusicListScene.Open();
		BestScores(scene, ("101:4", 500000), ("101:7", 800000));	// 4 keys easy, 5 keys easy
		try
		{
			scene.OpenAlbum("First Steps", 2);
			MusicSelect select = scene.OpenSong("Morning Run");
			Assert.Equal("500000", select.m_BestScoreText.m_SettedText);

			scene.Select(GlobalEnum.SubMenus.KeySelect);
			MusicListScene.Tap(MusicListScene.Popup<PopupKeySelect>().m_Button[2]);	// 5 keys
			Assert.True(MusicListScene.RunUntil(() => select.m_BestScoreText.m_SettedText == "800000"), select.m_BestScoreText.m_SettedText);

			scene.Select(GlobalEnum.SubMenus.DifficultySelect);
			MusicListScene.Tap(MusicListScene.Popup<PopupDifficultySelect>().m_Button[2]);	// hard
			Assert.True(MusicListScene.RunUntil(() => select.m_BestScoreText.m_SettedText == "-"), select.m_BestScoreText.m_SettedText);
		}
		finally
		{
			BestScores(scene);
			GlobalData.Instance.OptionKey = GlobalEnum.KEYSELECT.Key_4;
			GlobalData.Instance.OptionDifficulty = GlobalEnum.DIFFICULTY.Easy;
		}
	}

	[Fact]
	public void SongDetailShowsItsRanking()
	{
		MusicListScene scene = MusicListScene.Open();
		BestScores(scene, ("101:4", 500000));
		try
		{
			scene.OpenAlbum("First Steps", 2);
			scene.OpenSong("Morning Run");
			scene.Select(GlobalEnum.MainMenus.SELECTMUSIC_DetailInfo);
			RankingScoreDetailItem ranking = null;
			Assert.True(MusicListScene.RunUntil(() => (ranking = scene.contents.GetComponentInChildren<RankingScoreDetailItem>()) != null
				&& ranking.m_aRankingScore[0].m_SettedText == "500,000"), "no ranking");
			Assert.Equal(scene.player.nickname, ranking.m_aRankingNickname[0].m_SettedText);
			Assert.Equal("", ranking.m_aRankingScore[1].m_SettedText);
		}
		finally
		{
			BestScores(scene);
		}
	}

	[Fact]
	public void ListStateSavedAsPlayBeginsIsRestoredOnceAfterIt()
	{
		MusicListScene scene = MusicListScene.Open();
		scene.OpenAlbum("First Steps", 2);
		MusicListScene.Tap(scene.OpenSong("Blue Line").m_PlayBtn);

		// The play scene replaces this one; the list comes back in the album, at the song played.
		Host.Reset();
		scene = MusicListScene.Open(afterPlay: true);
		MusicSelect select = scene.contents.m_MusicSelect;
		Assert.True(MusicListScene.RunUntil(() => select.IsOpen() && select.m_TitleText.m_SettedText == "Blue Line"), "song not restored");
		Assert.Equal(new[] { "Morning Run", "Blue Line" }, scene.Titles());

		// Once: the next time the list opens as it always does.
		Host.Reset();
		scene = MusicListScene.Open(afterPlay: true);
		Assert.Equal(Listed, scene.Titles());
		Assert.False(scene.contents.m_MusicSelect.IsOpen());
	}
}
