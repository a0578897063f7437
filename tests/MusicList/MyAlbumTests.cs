// My albums against the server stand-in: a song removed and an album cleared, an album slot
// bought (refused with too few gems, then bought at the price shown and named), album play handed
// to the loading card in order and at random.
using System.Linq;
using UnityEngine;
using Xunit;

public class MyAlbumTests : EngineTest
{
	static int[] Slots(MusicListScene scene, int album)
	{
		lock (scene.server)
			return scene.player.albums.Find(a => a.idx == album).slots;
	}

	[Fact]
	public void SongRemovedFromAnAlbumThenTheAlbumCleared()
	{
		MusicListScene scene = MusicListScene.Open();
		scene.MyAlbums(new[] { 101, 102, 201 });
		scene.Select(GlobalEnum.MainMenus.MUSICLIST_MyAlbum);
		MusicListScene.Tap(scene.Album(1).GetComponent<UIButton>());
		// RunUntil runs frames until the condition holds (or its frame limit runs out) and returns
		// the condition's last value; a count of 3 means all three seeded songs are listed.
		Assert.True(MusicListScene.RunUntil(() => scene.Titles().Count == 3), "album not open");

		scene.OpenSong("Blue Line");
		scene.Select(GlobalEnum.MainMenus.SELECTMUSIC_DelFavorite);
		// With 102 removed from {101, 102, 201}, the songs after it move forward and the freed
		// slot becomes 0 at the end, giving {101, 201, 0} in the first three slots.
		Assert.True(MusicListScene.RunUntil(() => Slots(scene, 1).Take(3).SequenceEqual(new[] { 101, 201, 0 })), "not removed");
		// The failure message is the titles actually listed.
		Assert.True(MusicListScene.RunUntil(() => scene.Titles().SequenceEqual(new[] { "Morning Run", "Lanterns" })), string.Join(", ", scene.Titles()));

		// Back on the album list, the Edit sub-menu gives the album its clear button, and the
		// alert's first button confirms the clear.
		scene.AlbumBack();
		MyAlbum album = scene.Album(1);
		scene.Select(GlobalEnum.SubMenus.MYALBUM_Edit);
		MusicListScene.Tap(album.m_ClearBtn);
		MusicListScene.Tap(MusicListScene.Popup<PopupAlert>().m_Button1.GetComponent<UIButton>());
		Assert.True(MusicListScene.RunUntil(() => Slots(scene, 1).All(s => s == 0)), "not cleared");
		// The count reads songs over slots, so 0 of 10 once every slot is 0.
		Assert.Equal("0/10", album.m_AlbumCountText.m_SettedText);
	}

	[Fact]
	public void AlbumSlotIsRefusedWithTooFewGemsThenBoughtAtThePriceShownAndNamed()
	{
		MusicListScene scene = MusicListScene.Open();
		scene.MyAlbums();
		// The gem count is saved so the finally block can put it back, whatever the test sets.
		long gems;
		lock (scene.server)
			gems = scene.player.gem;
		try
		{
			// Album_Cost[1] is the price read for the slot after the first album.
			int price = NetworkData.Instance.Album_Cost[1];
			// One gem short of the price, so the purchase must be refused.
			scene.Gems(price - 1);
			scene.Select(GlobalEnum.MainMenus.MUSICLIST_MyAlbum);

			// No album yet: the slot after the first album is for sale at its price.
			MusicListScene.Tap(scene.Album(-2).GetComponent<UIButton>());
			PopupPurchaseMyAlbum purchase = MusicListScene.Popup<PopupPurchaseMyAlbum>();
			Assert.Equal(price.ToString(), purchase.m_PriceValueText.m_SettedText);
			// The purchase popup's second button is the one that confirms the purchase.
			MusicListScene.Tap(purchase.UIButtonObjects[1]);
			PopupAlert alert = MusicListScene.Popup<PopupAlert>();
			Assert.Equal(GlobalData.GetString(StringDataEnum.ShopText.SHOP_GEMFailed), alert.m_Text1.m_SettedText);
			// Closing the refusal alert frees the list for the second attempt.
			MusicListScene.Tap(alert.m_Button1.GetComponent<UIButton>());

			// With the price in gems: bought, and named in the alert's field.
			scene.Gems(price);
			MusicListScene.Tap(scene.Album(-2).GetComponent<UIButton>());
			purchase = MusicListScene.Popup<PopupPurchaseMyAlbum>();
			MusicListScene.Tap(purchase.UIButtonObjects[1]);
			alert = MusicListScene.Popup<PopupAlert>();
			// Tapping the field opens input; Device.KeyboardText supplies what is typed, and the
			// wait makes sure the field shows it before the second button confirms the name.
			MusicListScene.Tap(alert.m_TextField.GetComponent<UIButton>());
			Device.KeyboardText = "Road Songs";
			Assert.True(MusicListScene.RunUntil(() => alert.m_TextField.GetText() == "Road Songs"), "not typed");
			MusicListScene.Tap(alert.m_Button2.GetComponent<UIButton>());

			Assert.True(MusicListScene.RunUntil(() => { lock (scene.server) return scene.player.albums.Count == 2; }), "not bought");
			lock (scene.server)
			{
				// The gems equalled the price exactly, so the purchase leaves 0.
				Assert.Equal(0, scene.player.gem);
				Assert.Equal(new[] { GlobalData.Instance.DEFAULT_ALBUM_NAME1, "Road Songs" }, scene.player.albums.Select(a => a.title));
			}
			// The new album's list entry must show its name too, not just the server record.
			Assert.True(MusicListScene.RunUntil(() => scene.Album(2).m_AlbumNameText.m_SettedText == "Road Songs"), "not shown");
		}
		finally
		{
			// Restored under the lock even when an assertion failed.
			lock (scene.server)
				scene.player.gem = gems;
		}
	}

	[Fact]
	public void AlbumPlayHandsItsSongsToTheLoadingInOrderOrAtRandom()
	{
		MusicListScene scene = MusicListScene.Open();
		// 102 is the song titled "Blue Line" in the first test.
		scene.MyAlbums(new[] { 102, 101 });
		// g_NowPlayData is global, so the finally block clears it for later tests.
		NowPlayData play = GlobalData.Instance.g_NowPlayData;
		try
		{
			scene.Select(GlobalEnum.MainMenus.MUSICLIST_MyAlbum);
			MyAlbum album = scene.Album(1);
			scene.Select(GlobalEnum.SubMenus.MYALBUM_Play);
			MusicLoading loading = GUI_Main.Instance.m_MusicLoading;
			// The same album is played in order first, then at random.
			foreach (bool random in new[] { false, true })
			{
				// Without clearing, is_album_play left over from the first pass would satisfy the
				// wait at once.
				play.Clear();
				MusicListScene.Tap(album.GetComponent<UIButton>());
				PopupAlbumPlay popup = MusicListScene.Popup<PopupAlbumPlay>();
				MusicListScene.Tap(random ? popup.randomButton : popup.seqButton);
				Assert.True(MusicListScene.RunUntil(() => play.is_album_play), "not loading");
				Assert.Equal(random, play.is_album_play_random);
				// Both modes hand over the album's songs in album order; only the current song
				// differs.
				Assert.Equal(new[] { 102, 101 }, play.GetPlayMusicData().Select(m => m.mMusicInfo.music_idx));
				// In order the album's first song, at random the one picked.
				Assert.Equal(random ? play.GetCurrentMusicData().mMusicInfo.title : "Blue Line", loading.m_TitleText[1].m_SettedText);
				// Cancelling the download and running 60 frames closes the loading card before the
				// next tap.
				MusicListScene.Tap(loading.m_DownloadCancelBtn[1]);
				MusicListScene.Run(60);
			}
		}
		finally
		{
			// Cleared even on failure.
			play.Clear();
		}
	}
}
