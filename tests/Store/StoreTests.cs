// Buying in the store against the server stand-in and the device stand-in: a coin or gem song from
// the music panel (StoreMusic: local funds check, C2G_PurchaseMusic, the server's price or refusal),
// a coin pack with money (StoreButton: C2G_RequestChinaMobileCpparam, then the phone's billing,
// which answers unpaid), packs for cash (StoreButton's exchange popups, C2G_BuyCashTo*), the
// web/app choice the server's settings turn on, the coin recharge, MyInfo's inventory.
using System.Linq;
using UnityEngine;
using Xunit;

public class StoreTests : EngineTest
{
	/// The titles of the song tiles a list shows.
	static string[] Tiles<T>(System.Func<T, FT_Text> title) where T : AlbumBase
	{
		return Object.FindObjectsOfType(typeof(T)).Cast<T>().Where(t => t.transform.parent != null && t.gameObject.active)
			.Select(t => title(t).m_SettedText).OrderBy(t => t).ToArray();
	}

	/// Opens the music panel on the coin songs as the store's coin-song tab does, or, once they
	/// are in, on the gem songs as its gem-song tab then asks.
	static void OpenSongs(StoreScene scene, GlobalEnum.StorePurchaseType kind)
	{
		scene.music.Init(null);
		scene.music.ScreenInOut(true, false, GlobalEnum.SubMenus.STOREMUSIC_Point);
		if (kind == GlobalEnum.StorePurchaseType.Point)
			return;
		Assert.True(StoreScene.RunUntil(() => Tiles<SingleAlbum>(t => t.m_TitleText).Length > 0), "no tiles");
		scene.music.RequestPurchaseType(kind);
	}

	/// Taps the song's tile and confirms in the purchase popup, which shows the price.
	static void BuySong(string title, int price)
	{
		SingleAlbum tile = null;
		Assert.True(StoreScene.RunUntil(() => (tile = Object.FindObjectsOfType(typeof(SingleAlbum)).Cast<SingleAlbum>()
			.FirstOrDefault(t => t.transform.parent != null && t.m_TitleText.m_SettedText == title)) != null), "no tile");
		StoreScene.Tap(tile.GetComponent<UIButton>());
		PopupPurchaseMusic confirm = null;
		Assert.True(StoreScene.RunUntil(() => (confirm = StoreScene.Popup<PopupPurchaseMusic>()) != null), "no purchase popup");
		Assert.Equal(price.ToString(), confirm.m_txtPrice.m_SettedText);
		StoreScene.RunFrames(2);
		StoreScene.Tap(confirm.UIButtonObjects[1]);
	}

	static void BuyCoinSong(StoreScene scene)
	{
		OpenSongs(scene, GlobalEnum.StorePurchaseType.Point);
		BuySong("Coin Road", StoreScene.CoinSongPrice);
	}

	static PopupPurchaseAlert RefusalAlert()
	{
		PopupPurchaseAlert alert = null;
		Assert.True(StoreScene.RunUntil(() => (alert = StoreScene.Popup<PopupPurchaseAlert>()) != null), "no alert");
		Assert.Equal(GlobalData.GetString(StringDataEnum.ShopText.SHOP_COINFailed), alert.m_txtAlert1.m_SettedText);
		return alert;
	}

	[Fact]
	public void CoinSongWithEnoughCoinsCostsTheServersPriceAndIsOwned()
	{
		StoreScene scene = StoreScene.Open();
		StoreScene.Balances(5, 0, 0);

		BuyCoinSong(scene);

		Assert.True(StoreScene.RunUntil(() => NetworkData.Instance.Coin == 5 - StoreScene.CoinSongPrice), "coin not lowered");
		Assert.True(StoreScene.Owns(StoreScene.CoinSong));
		PopupPurchaseAlert thanks = null;
		Assert.True(StoreScene.RunUntil(() => (thanks = StoreScene.Popup<PopupPurchaseAlert>()) != null), "no thank-you");
		Assert.Equal(GlobalData.GetString(StringDataEnum.StoreText.THANKYOU), thanks.m_txtAlert2.m_SettedText);
	}

	[Fact]
	public void GemSongIsListedOnceAndCostsItsGemPrice()
	{
		StoreScene scene = StoreScene.Open();
		StoreScene.Balances(0, 7, 0);

		// The gem songs for sale, each once (the list asks pages 1 and 2 at once).
		OpenSongs(scene, GlobalEnum.StorePurchaseType.Gem);
		Assert.True(StoreScene.RunUntil(() => Tiles<SingleAlbum>(t => t.m_TitleText).Contains("Lanterns")), "no tiles");
		StoreScene.RunFrames(30);
		Assert.Equal(new[] { "Blue Line", "Lanterns" }, Tiles<SingleAlbum>(t => t.m_TitleText));
		BuySong("Blue Line", 5);

		Assert.True(StoreScene.RunUntil(() => NetworkData.Instance.GEM == 2), "gem not lowered");
		Assert.True(StoreScene.Owns(102));
		Assert.Equal(0, NetworkData.Instance.Coin);
	}

	[Fact]
	public void CoinSongWithTooFewCoinsIsRefusedWithoutARequest()
	{
		StoreScene scene = StoreScene.Open();
		StoreScene.Balances(2, 0, 0);
		int replies = 0;
		NetworkHandler.delegateOnReceivedPacket<G2C_PurchaseMusicAck> onReply = packet => replies++;
		NetworkHandler.Instance.Add_G2C_Handler(onReply);
		try
		{
			BuyCoinSong(scene);
			RefusalAlert();
			StoreScene.RunFrames(60);
		}
		finally
		{
			NetworkHandler.Instance.Remove_G2C_Handler(onReply);
		}

		Assert.Equal(0, replies);
		Assert.Equal(2, NetworkData.Instance.Coin);
		Assert.False(StoreScene.Owns(StoreScene.CoinSong));
	}

	[Fact]
	public void ServersShortOfCoinRefusalLeavesTheBalance()
	{
		StoreScene scene = StoreScene.Open();
		StoreScene.Balances(5, 0, 0);
		// The server's coins went down meanwhile: the client still counts 5, the server refuses 90002.
		StoreScene.OnServer((c, p) => p.coin = 1);

		BuyCoinSong(scene);
		RefusalAlert();

		Assert.Equal(5, NetworkData.Instance.Coin);
		Assert.False(StoreScene.Owns(StoreScene.CoinSong));
	}

	/// Fills the coin, gem and ticket panels from the login's shop list as the store does on
	/// opening, brings in the button's panel as its tab does and taps the button.
	static void TapPack(StoreScene scene, StoreButton button)
	{
		StoreCoin coin = scene.store.m_Coin;
		coin.Init();
		coin.UpdateCoinInfo();
		scene.store.m_Item.Init();
		scene.store.m_Item.UpdateItemInfo();
		if (button == scene.ticketButton)
			scene.store.m_Item.ScreenInOut(true, true, null);
		else
			coin.ScreenInOut(true, false, button == scene.gemButton ? GlobalEnum.SubMenus.STOREPOINTGEM_Gem : GlobalEnum.SubMenus.STOREPOINTGEM_Point);
		StoreScene.RunFrames(2);
		StoreScene.Tap(button.GetComponent<UIButton>());
	}

	static void TapCoinPack(StoreScene scene)
	{
		TapPack(scene, scene.coinButton);
	}

	[Fact]
	public void MoneyPurchaseEndsUnpaidAndTheBalancesStay()
	{
		StoreScene scene = StoreScene.Open();
		StoreScene.Balances(5, 7, 0);
		int result = -1;
		SOLVETRA_IAP.IAPEvent onEvent = (eventIndex, productId) => result = eventIndex;
		SOLVETRA_IAP.OnIAPEvent += onEvent;
		try
		{
			TapCoinPack(scene);
			Assert.True(StoreScene.RunUntil(() => result >= 0), "billing did not answer");
		}
		finally
		{
			SOLVETRA_IAP.OnIAPEvent -= onEvent;
		}
		StoreScene.RunFrames(30);

		Assert.Equal((int)SOLVETRA_IAP.eInAppPurchaseEvent.eIAPTransactionFailed, result);
		Assert.Equal(5, NetworkData.Instance.Coin);
		Assert.Equal(7, NetworkData.Instance.GEM);
		Assert.Equal(0, NetworkData.Instance.Cash);
	}

	static PopupPurchaseCoin CashExchange(StoreScene scene)
	{
		TapCoinPack(scene);
		PopupPurchaseCoin exchange = null;
		Assert.True(StoreScene.RunUntil(() => (exchange = StoreScene.Popup<PopupPurchaseCoin>()) != null), "no exchange popup");
		Assert.Equal(StoreScene.PackCoins.ToString(), exchange.m_PurchaseValueText.m_SettedText);
		StoreScene.RunFrames(2);
		StoreScene.Tap(exchange.UIButtonObjects[1]);
		return exchange;
	}

	[Fact]
	public void CashExchangeWithEnoughCashRaisesCoin()
	{
		StoreScene scene = StoreScene.Open();
		StoreScene.Balances(2, 0, 20);

		CashExchange(scene);

		Assert.True(StoreScene.RunUntil(() => NetworkData.Instance.Coin == 2 + StoreScene.PackCoins), "coin not raised");
		Assert.Equal(20 - StoreScene.PackCash, NetworkData.Instance.Cash);
	}

	/// The exchange popup a pack opens: what it gives and its price; then its buy button.
	static void Exchange<T>(StoreScene scene, StoreButton button, string gives, int price) where T : PopupBase
	{
		TapPack(scene, button);
		T exchange = null;
		Assert.True(StoreScene.RunUntil(() => (exchange = StoreScene.Popup<T>()) != null), "no exchange popup");
		// The gem and ticket popups name their texts alike.
		Assert.Equal(gives, (string)((dynamic)exchange).m_PurchaseValueText.m_SettedText);
		Assert.Equal(price.ToString(), (string)((dynamic)exchange).m_PriceValueText.m_SettedText);
		StoreScene.RunFrames(2);
		StoreScene.Tap(exchange.UIButtonObjects[1]);
		Assert.True(StoreScene.RunUntil(() => StoreScene.Popup<PopupAlert>() != null), "no alert");
		StoreScene.Tap(StoreScene.Popup<PopupAlert>().UIButtonObjects[0]);
		StoreScene.RunFrames(30);
	}

	[Fact]
	public void GemAndTicketPacksShowTheirNamesAndPricesAndGoForCash()
	{
		StoreScene scene = StoreScene.Open();
		StoreScene.Balances(0, 2, 30);

		// The catalogue's first gem pack: 10 gems for 5 cash; the 7-day pass for 10.
		Exchange<PopupPurchaseGem>(scene, scene.gemButton, "10 " + GlobalData.GetString(StringDataEnum.UITEXT.GEM), 5);
		Assert.Equal(12, NetworkData.Instance.GEM);
		Assert.Equal(25, NetworkData.Instance.Cash);
		Exchange<PopupPurchaseItem>(scene, scene.ticketButton, "1 " + GlobalData.GetString(StringDataEnum.UITEXT.ITEM), 10);
		Assert.Equal(15, NetworkData.Instance.Cash);
		Assert.InRange((NetworkData.Instance.TicketExpiredAt - System.DateTime.Now).TotalDays, 6.9, 7);

		foreach (var (button, name, price) in new[] { (scene.coinButton, StringDataEnum.StoreText.POINT_CLIP, 5f),
			(scene.gemButton, StringDataEnum.StoreText.GEM_CLIP, 5f), (scene.ticketButton, StringDataEnum.StoreText.TICKET_7DAY_MUSICPASS, 10f) })
		{
			Assert.Equal(GlobalData.GetString(name), button.m_NameText.m_SettedText);
			Assert.EndsWith(price.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture), button.m_PriceText.m_SettedText);
		}
	}

	[Fact]
	public void WebPurchaseSettingOffersTheWebOrAppChoice()
	{
		StoreScene scene = StoreScene.Open();
		NetworkData data = NetworkData.Instance;
		var kept = (data.isWebPurchase, data.ADFresca, data.ADPopcorn, data.ADInmobi);
		StoreScene.OnServer((catalogue, player) => catalogue.webPurchase = true);
		try
		{
			// The home asks the server's settings on its way in and keeps them.
			StoreScene.Add<GUI_Home>("Home").gameObject.active = true;
			Network.Instance.SendPacket(new C2G_GameConfigSettings());
			Assert.True(StoreScene.RunUntil(() => data.isWebPurchase), "setting not kept");

			TapCoinPack(scene);
			Assert.True(StoreScene.RunUntil(() => StoreScene.Popup<PopupPurchaseSelect>() != null), "no web/app choice");
		}
		finally
		{
			StoreScene.OnServer((catalogue, player) => catalogue.webPurchase = false);
			(data.isWebPurchase, data.ADFresca, data.ADPopcorn, data.ADInmobi) = kept;
		}
	}

	[Fact]
	public void InventoryListsEachOwnedSongOnce()
	{
		StoreScene.Open();
		StoreScene.Balances(0, 0, 0);
		StoreScene.OnServer((catalogue, player) => player.ownedSongs.UnionWith(new[] { 102, 201, StoreScene.CoinSong }));

		// MyInfo's inventory tab (its pages 1 and 2 asked at once).
		MyInventory inventory = StoreScene.Inventory();
		inventory.Init();
		inventory.ScreenInOut(true, false, GlobalEnum.SubMenus.INVENTORY_Music);
		Assert.True(StoreScene.RunUntil(() => Tiles<CollectionSingleAlbum>(t => t.m_TitleText).Length > 0), "no tiles");
		StoreScene.RunFrames(30);

		Assert.Equal(new[] { "Blue Line", "Coin Road", "Lanterns" }, Tiles<CollectionSingleAlbum>(t => t.m_TitleText));
	}

	[Fact]
	public void CashExchangeWithTooLittleCashIsRefusedBeforeSending()
	{
		StoreScene scene = StoreScene.Open();
		StoreScene.Balances(2, 0, StoreScene.PackCash - 1);

		CashExchange(scene);
		StoreScene.RunFrames(60);

		// One alert, the popup's own: a request would have brought the server's refusal alert too.
		PopupAlert[] alerts = Object.FindObjectsOfType(typeof(PopupAlert)).Cast<PopupAlert>().Where(a => a.transform.parent != null).ToArray();
		Assert.Single(alerts);
		Assert.Equal(GlobalData.GetString(StringDataEnum.ShopText.SHOP_COINFailed), alerts[0].m_Text1.m_SettedText);
		Assert.Equal(2, NetworkData.Instance.Coin);
		Assert.Equal(StoreScene.PackCash - 1, NetworkData.Instance.Cash);
	}

	[Fact]
	public void RechargeTimerAndServerCountTheSameCoinsAfterAPeriod()
	{
		StoreScene.Open();
		StoreScene.Balances(3, 0, 0);
		// The last recharge a period less a second ago (the catalogue's period), read by the lobby's refresh.
		System.DateTime last = default;
		StoreScene.OnServer((catalogue, player) => player.coinRechargeAt = last = System.DateTime.Now.AddSeconds(1 - catalogue.rechargeTime));
		Network.Instance.SendPacket(new C2G_RequestPlayerSimplyInfo());
		Assert.True(StoreScene.RunUntil(() => NetworkData.Instance.CoinRechargeAt == last), "not refreshed");
		var timer = StoreScene.Add<CoinRechargeTimer>("CoinRechargeTimer");
		timer.mCoinPrgBack = StoreScene.Add<PackedSprite>("back", timer);
		timer.mCoinPrgGage = StoreScene.Add<PackedSprite>("gauge", timer);
		timer.mMaxCoinText = StoreScene.Text("max", timer);
		int updates = 0;

		timer.Active(() => updates++);
		timer.Tick();
		Assert.Equal(3, NetworkData.Instance.Coin);
		System.Threading.Thread.Sleep(1500);
		timer.Tick();
		Assert.Equal(4, NetworkData.Instance.Coin);
		Assert.Equal(2, updates);

		// The server's count after the same time, with its next period's start.
		Network.Instance.SendPacket(new C2G_RequestPlayerSimplyInfo());
		Assert.True(StoreScene.RunUntil(() => NetworkData.Instance.CoinRechargeAt != last), "not refreshed");
		Assert.Equal(4, NetworkData.Instance.Coin);
	}
}
