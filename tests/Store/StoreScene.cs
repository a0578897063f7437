// The store as its scene and prefabs held it (they are not written): GUI_Main with its popup
// control and the popups the store opens, the store contents with its music panel (slide list,
// tile pool and song tile prefab) and a coin, a gem and a ticket button, and the billing callback
// receiver; the inventory of MyInfo on demand. The server stand-in runs in-process on ports of its
// own (a coin song added to its catalogue); a guest logs in through Network, and the test sets the
// balances the server holds, which reach the client through the project's refresh request.
using System;
using System.Net.Sockets;
using System.Threading;
using BRIVONOR;
using ServerStandIn;
using UnityEngine;
using Xunit;

public class StoreScene
{
	/// The coin song the test adds to the catalogue, and its price in coins.
	public const int CoinSong = 103, CoinSongPrice = 3;
	/// The catalogue's first coin pack (the store's coin button): 10 coins for 5 cash.
	public const int PackCoins = 10, PackCash = 5;

	static StandInServer s_Server;

	public GUI_Main main;
	public StoreContents store;
	public StoreMusic music;
	public StoreButton coinButton, gemButton, ticketButton;

	/// A server stand-in of the store's own (not TestServer's: its catalogue gets the coin song), on
	/// the first free pair of ports below 32768 (the login reply carries the game port as a short).
	static StandInServer Server()
	{
		if (s_Server != null)
			return s_Server;
		Catalogue catalogue = Catalogue.Load(TestServer.RepoPath("stubs/Server/Catalogue.xml"));
		catalogue.albums[0].songs.Add(new Song { idx = CoinSong, albumIdx = 1, artistIdx = 1, title = "Coin Road", artist = "Stand-in Band", asset = "music_103", key = "k103", level = 3, playCost = 1, purchaseType = 1, gemCost = CoinSongPrice, type = (eMusicType)1, bpm = 120 });
		for (int port = 28000 + Environment.ProcessId % 1000 * 2; ; port += 2)
		{
			var server = new StandInServer(catalogue, port, port + 1);
			try
			{
				server.StartThread();
				return s_Server = server;
			}
			catch (SocketException)
			{
				server.Stop();
			}
		}
	}

	public static T Add<T>(string name, Component parent = null) where T : Component
	{
		var go = new GameObject(name);
		go.active = false;
		if (parent != null)
			go.transform.parent = parent.transform;
		return go.AddComponent<T>();
	}

	public static FT_Text Text(string name, Component parent)
	{
		FT_Text text = Add<MeshFilter>(name, parent).gameObject.AddComponent<FT_Text>();
		text.m_LanguageData = new FT_Text.LanguageSpecificData { m_fontSize = 20 };
		text.gameObject.AddComponent<MeshRenderer>();
		return text;
	}

	static UIButton[] Buttons(int count, Component parent)
	{
		var buttons = new UIButton[count];
		for (int i = 0; i < count; ++i)
			buttons[i] = Add<UIButton>("button" + i, parent);
		return buttons;
	}

	static ImageLoader Loader(Component parent)
	{
		return Add<SimpleSprite>("image", parent).gameObject.AddComponent<ImageLoader>();
	}

	static PopupControl.PopupContents Contents(PopupControl.Kind kind, PopupBase popup)
	{
		Resources.Prefabs["_Prefabs/_POPUP/" + kind] = popup.gameObject;
		return new PopupControl.PopupContents { Kind = kind, ContentPrefabName = kind.ToString() };
	}

	/// The popup background with its five frames (its prefab under _Prefabs/_POPUP) and the alert.
	public static PopupAlert BackgroundAndAlert()
	{
		var background = Add<PopupBackground>("PopupBackground");
		background.m_PopupBlock = new GameObject("block");
		background.m_PopupBlock.transform.parent = background.transform;
		GameObject[] frames = new GameObject[5];
		for (int i = 0; i < frames.Length; ++i)
		{
			var frame = Add<PopupBackgroundBase>("frame" + i, background);
			frame.gameObject.AddComponent<SimpleSprite>();
			frame.gameObject.AddComponent<EZAnimate>().transitions = new[] { new EZTransition("Open") };
			frame.m_landTitleImg = frame.m_portTitleImg = Add<PackedSprite>("title", frame);
			frame.m_landTitleBar = frame.m_portTitleBar = frame.m_landTitleImg.gameObject;
			frame.m_landCloseBtn = frame.m_portCloseBtn = Add<UIButton>("close", frame);
			frames[i] = frame.gameObject;
		}
		background.m_Popup = frames[0];
		background.m_Popup_small = frames[1];
		background.m_Popup_chip = frames[2];
		background.m_Popup_purchase_music = frames[3];
		background.m_Popup_purchase_alert = frames[4];
		Resources.Prefabs["_Prefabs/_POPUP/PopupBackground"] = background.gameObject;

		var alert = Add<PopupAlert>("Alert");
		alert.m_Text1 = Text("text1", alert);
		alert.m_Text2 = Text("text2", alert);
		alert.m_TextField = Add<TextFieldControl>("field", alert);
		alert.UIButtonObjects = Buttons(2, alert);
		alert.m_Button1 = alert.UIButtonObjects[0].gameObject;
		alert.m_Button2 = alert.UIButtonObjects[1].gameObject;
		alert.m_ButtonText1 = Text("buttonText1", alert);
		alert.m_ButtonText2 = Text("buttonText2", alert);
		return alert;
	}

	/// The popup background, and the contents of the popups the store opens.
	static PopupControl Popups(GUI_Main main)
	{
		PopupAlert alert = BackgroundAndAlert();

		var song = Add<PopupPurchaseMusic>("PurchaseMusic");
		song.UIButtonObjects = Buttons(2, song);
		song.m_txtTitle = Text("title", song);
		song.m_objImage = song.gameObject;
		song.m_ImageLoader = Loader(song);
		song.m_txtMusicTitle = Text("song", song);
		song.m_txtImpormation = Text("information", song);
		song.m_imgMymoneyIcon = Add<PackedSprite>("moneyIcon", song);
		song.m_txtMymoney = Text("money", song);
		song.m_imgPriceIcon = Add<PackedSprite>("priceIcon", song);
		song.m_txtPrice = Text("price", song);
		song.m_imgPriceIcon_sale = Add<PackedSprite>("saleIcon", song);
		song.m_imgPriceSaleIcon_sale = Add<PackedSprite>("saleIcon2", song);
		song.m_txtPrice_sale = Text("salePrice", song);
		song.m_txtPriceSale_sale = Text("salePrice2", song);
		song.m_imgPriceSaleLine = Add<PackedSprite>("saleLine", song);
		song.m_objPrice = new GameObject("priceTag");
		song.m_objSalePrice = new GameObject("saleTag");

		var purchaseAlert = Add<PopupPurchaseAlert>("PurchaseAlert");
		purchaseAlert.UIButtonObjects = Buttons(3, purchaseAlert);
		purchaseAlert.m_txtTitle = Text("title", purchaseAlert);
		purchaseAlert.m_txtAlert1 = Text("alert1", purchaseAlert);
		purchaseAlert.m_txtAlert2 = Text("alert2", purchaseAlert);

		var coins = Add<PopupPurchaseCoin>("PurchaseCoin");
		coins.UIButtonObjects = Buttons(2, coins);
		coins.m_PurchaseValueText = Text("amount", coins);
		coins.m_WalletValueText = Text("wallet", coins);
		coins.m_PriceValueText = Text("price", coins);

		var control = Add<PopupControl>("PopupControl", main);
		control.m_PopupBackgroundPrefabName = "PopupBackground";
		control.m_PopupContents = new[]
		{
			Contents(PopupControl.Kind.Alert, alert), Contents(PopupControl.Kind.PurchaseMusic, song),
			Contents(PopupControl.Kind.PurchaseAlert, purchaseAlert), Contents(PopupControl.Kind.PurchaseCoin, coins),
			Contents(PopupControl.Kind.PurchaseGem, ResultScene.Build<PopupPurchaseGem>("PurchaseGem")),
			Contents(PopupControl.Kind.PurchaseItem, ResultScene.Build<PopupPurchaseItem>("PurchaseItem")),
			Contents(PopupControl.Kind.PurchaseSelect, ResultScene.Build<PopupPurchaseSelect>("PurchaseSelect")),
		};
		return control;
	}

	/// A pool and the song tile it makes (its prefab under _Prefabs), with the tile's album part.
	static T Pool<T>(GUI_Main main, string tileName, Action<UIButton> album) where T : StoreMusicListPool
	{
		var tile = Add<UIButton>(tileName);
		tile.gameObject.AddComponent<EZAnimate>();
		tile.gameObject.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Sprite"));
		tile.gameObject.AddComponent<EZButtonEffect>();
		album(tile);
		Resources.Prefabs["_Prefabs/" + tileName] = tile.gameObject;

		var pool = Add<T>(typeof(T).Name, main);
		pool.m_MusicPrefabName = tileName;
		return pool;
	}

	static void StoreTile(UIButton tile)
	{
		var album = tile.gameObject.AddComponent<SingleAlbum>();
		album.m_ImageLoader = Loader(tile);
		album.m_TitleText = Text("title", tile);
		album.m_CostText = Text("cost", tile);
		album.m_PointIcon = Add<SimpleSprite>("point", tile);
		album.m_GemIcon = Add<SimpleSprite>("gem", tile);
	}

	static void InventoryTile(UIButton tile)
	{
		var album = tile.gameObject.AddComponent<CollectionSingleAlbum>();
		album.m_ImageLoader = Loader(tile);
		album.m_TitleText = Text("title", tile);
		album.m_UsableText = Text("count", tile);
	}

	/// A slide list of song tiles (the store's, the inventory's).
	static T SlideList<T>(Component parent) where T : StoreMusicList
	{
		var list = Add<UISlideList>("MusicList", parent);
		list.viewableArea = new Vector2(400f, 400f);
		var musicList = list.gameObject.AddComponent<T>();
		musicList.m_Loading = Add<PackedSprite>("loading", list);
		musicList.m_InfoMusicListText = Text("info", list);
		musicList.m_SlideArrowLeft = Add<PackedSprite>("left", list);
		musicList.m_SlideArrowRight = Add<PackedSprite>("right", list);
		return musicList;
	}

	static StoreButton Pack(string name, StoreButton.StoreType type, Component parent)
	{
		var button = Add<UIButton>(name, parent).gameObject.AddComponent<StoreButton>();
		button.m_StoreType = type;
		button.m_PriceText = Text("price", button);
		button.m_NameText = Text("name", button);
		button.m_Icon = Add<PackedSprite>("icon", button);
		return button;
	}

	static StoreContents Store()
	{
		var store = Add<StoreContents>("StoreContents");
		store.gameObject.AddComponent<EZAnimate>();

		store.m_Music = Add<StoreMusic>("Music", store);
		store.m_Music.m_MusicListForPurchase = SlideList<StoreMusicList>(store.m_Music);

		store.m_Coin = Add<StoreCoin>("Coin", store);
		var points = Add<Transform>("points", store.m_Coin);
		var gems = Add<Transform>("gems", store.m_Coin);
		store.m_Coin.m_pointRootObject = points.gameObject;
		store.m_Coin.m_gemRootObject = gems.gameObject;
		store.m_Coin.m_CoinBtn = new[] { Pack("coinButton", StoreButton.StoreType.Point, points) };
		store.m_Coin.m_GemBtn = new[] { Pack("gemButton", StoreButton.StoreType.Gem, gems) };

		store.m_Item = Add<StoreItem>("Item", store);
		var tickets = Add<Transform>("tickets", store.m_Item);
		store.m_Item.ticketRootObject = tickets.gameObject;
		store.m_Item.ticketItemButtons = new[] { Pack("ticketButton", StoreButton.StoreType.Item, tickets) };
		return store;
	}

	/// MyInfo's inventory (MyInfoContents hands it its pages) with its song list, woken.
	public static MyInventory Inventory()
	{
		var info = Add<MyInfoContents>("MyInfoContents");
		var inventory = info.m_Inventory = Add<MyInventory>("Inventory", info);
		inventory.musicGameObject = Add<Transform>("music", inventory).gameObject;
		inventory.ticketGameObject = Add<Transform>("tickets", inventory).gameObject;
		inventory.m_NoMusicText = Text("noMusic", inventory);
		inventory.m_MusicListForPurchase = SlideList<InventoryMusicList>(inventory.musicGameObject.transform);
		info.gameObject.SetActiveRecursively(true);
		return inventory;
	}

	/// Builds the scene, wakes it as a loaded scene wakes, and logs a guest in.
	public static StoreScene Open()
	{
		Resources.Root = TestServer.RepoPath("Resources");
		Screen.SetResolution(960, 640, true);
		var margin = Add<SimpleSprite>("ScreenMargin");
		Resources.Prefabs["_Prefabs/ScreenMargin"] = margin.gameObject;
		var app = Add<_O2JamU_Application>("_O2JamU_Application");
		app.identifier = ApplicationIdentifier.Editor;
		app.m_ScreenMarginPrefabName = "ScreenMargin";
		var camera = Add<Camera>("Main Camera");
		camera.gameObject.tag = "MainCamera";
		camera.orthographic = true;
		camera.gameObject.AddComponent<EZCamera>();
		// The billing plug-in's callback receiver, named by its result key.
		var billing = Add<SOLVETRA_IAP>("PBNIAPResult");
		// The ad manager, which the home's settings start.
		var ad = Add<AD>("AD");

		var scene = new StoreScene();
		scene.main = Add<GUI_Main>("GUI_Main");
		GUI_Main main = scene.main;
		main.m_MusicLoading = Add<MusicLoading>("MusicLoading", main);
		main.m_homeNotice = Add<HomeNotice>("HomeNotice", main);
		main.BlockInputObject = Add<SimpleSprite>("BlockInput", main);
		main.m_BlockInputIndicator = Add<PackedSprite>("Indicator", main);
		main.Splash = new GameObject("Splash");
		main.NavigatorObject = new GameObject("Navigator");
		main.m_PopupControl = Popups(main);
		main.m_StoreMusicListPool = Pool<StoreMusicListPool>(main, "StoreMusicTile", StoreTile);
		main.m_InventoryMusicListPool = Pool<InventoryMusicListPool>(main, "InventoryTile", InventoryTile);
		scene.store = Store();
		scene.music = scene.store.m_Music;
		scene.coinButton = scene.store.m_Coin.m_CoinBtn[0];
		scene.gemButton = scene.store.m_Coin.m_GemBtn[0];
		scene.ticketButton = scene.store.m_Item.ticketItemButtons[0];

		GlobalData.Instance.g_LastGUI = GlobalEnum.GUIType.None;
		foreach (Component root in new Component[] { app, camera, billing, ad, main, scene.store })
			root.gameObject.SetActiveRecursively(true);
		RunFrames(2);
		LogIn();
		return scene;
	}

	static void LogIn()
	{
		StandInServer server = Server();
		NetworkHandler.Instance.OnServerDisconnectedHandler = null;
		Network.Instance.DisconnectTo(ServerType.GameServer);
		Network.Instance.DisconnectTo(ServerType.LoginServer);
		GlobalData.Instance.TryFormal = false;
		GlobalData.Instance.CurrentLoginType = GlobalEnum.LoginType.GuestLogin;
		NetworkHandler.Instance.OnServerConnectedHandler = s => { if (s == ServerType.LoginServer) Network.Instance.Login(); };
		Network.Instance.get_LoginServer.ConnectTo("127.0.0.1", server.LoginPort);
		Assert.True(RunUntil(() => Network.Instance.get_GameServer.Connected), "not logged in");
		NetworkHandler.Instance.OnServerConnectedHandler = null;
	}

	/// Sets what the server holds for the player, and brings it to the client with the refresh
	/// request the lobby sends.
	public static void Balances(long coin, long gem, long cash)
	{
		OnServer((c, p) =>
		{
			p.coin = coin;
			p.gem = gem;
			p.cash = cash;
			p.coinRechargeAt = DateTime.Now;	// the last recharge: the next is a period away
			p.ticketExpiredAt = DateTime.Now.AddDays(-1);	// no ticket
			p.ownedSongs.Clear();
		});
		Network.Instance.SendPacket(new C2G_RequestPlayerSimplyInfo());
		Assert.True(RunUntil(() => NetworkData.Instance.Coin == coin && NetworkData.Instance.GEM == gem && NetworkData.Instance.Cash == cash), "balances not refreshed");
	}

	/// Changes what the server holds: its catalogue, the player.
	public static void OnServer(Action<Catalogue, Player> change)
	{
		lock (s_Server)
			change(s_Server.catalogue, s_Server.players.Find(x => x.userIndex == NetworkData.Instance.UserIndex));
	}

	public static bool Owns(int musicIdx)
	{
		lock (s_Server)
			return s_Server.players.Find(x => x.userIndex == NetworkData.Instance.UserIndex).ownedSongs.Contains(musicIdx);
	}

	/// One frame of the engine, with the network pump the application runs.
	public static void Frame()
	{
		Network.Instance.UpdateNetwork();
		Host.Step();
		Thread.Sleep(1);
	}

	public static void RunFrames(int n)
	{
		for (int i = 0; i < n; ++i)
			Frame();
	}

	public static bool RunUntil(Func<bool> condition, int maxFrames = 1000)
	{
		for (int i = 0; i < maxFrames && !condition(); ++i)
			Frame();
		return condition();
	}

	public static void Tap(IUIObject control)
	{
		control.OnInput(new POINTER_INFO { evt = POINTER_INFO.INPUT_EVENT.TAP, isTap = true });
	}

	/// The content of the open popup of a kind (null when none is open).
	public static T Popup<T>() where T : PopupBase
	{
		foreach (T popup in UnityEngine.Object.FindObjectsOfType(typeof(T)))
			if (popup.gameObject.active && popup.transform.parent != null)
				return popup;
		return null;
	}
}
