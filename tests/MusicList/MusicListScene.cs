// The main contents screen's music list as its scene and prefabs held it (they are not written):
// GUI_Main with the list pool, the popups (alert, filters, key, difficulty, album play, album
// slot), the loading card, the input blocker and the navigator; GUI_MainContents with its
// ContentsControl, the main and sub menus and their button prefabs; MusicListContents with its
// grid list (MusicList), scroll list (MusicList2), song panel (MusicSelect), song detail and
// search field; the tile prefabs (song with its lock, my album) and the FreeType manager whose
// recycle texts draw the tiles' titles. A test logs in to the shared server stand-in (TestServer)
// and GUI_Main opens the contents screen; the list view is the grid (OptionMusicList).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using BRIVONOR;
using ServerStandIn;
using UnityEngine;
using Xunit;

public class MusicListScene
{
	public MusicListContents contents;
	public StandInServer server;
	public Player player;

	static GameObject Node(string name, Transform parent = null)
	{
		var go = new GameObject(name);
		go.active = false;
		if (parent != null)
			go.transform.parent = parent;
		return go;
	}

	/// A node with the renderer and material a sprite's prefab holds.
	static GameObject Sprite(string name, Transform parent)
	{
		GameObject go = Node(name, parent);
		go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Sprite"));
		return go;
	}

	static T Add<T>(string name, Transform parent = null) where T : Component
	{
		return (typeof(SpriteRoot).IsAssignableFrom(typeof(T)) ? Sprite(name, parent) : Node(name, parent)).AddComponent<T>();
	}

	/// A UI button (a menu's is a toggle, Normal/Active) with its tap effect (EZButtonEffect and the EZAnimate it plays on), then T.
	internal static T Button<T>(string name, Transform parent = null) where T : Component
	{
		GameObject go = Sprite(name, parent);
		if (typeof(T).IsSubclassOf(typeof(ButtonControl)))
			go.AddComponent<UIStateToggleBtn>().states = new[] { new TextureAnim("Normal"), new TextureAnim("Active"), new TextureAnim("Disabled") };
		else
			go.AddComponent<UIButton>();
		go.AddComponent<EZAnimate>();
		go.AddComponent<EZButtonEffect>();
		return typeof(T) == typeof(UIButton) ? go.GetComponent<T>() : go.AddComponent<T>();
	}

	static FT_Text Text(string name, Transform parent, bool recycle = false)
	{
		GameObject go = Node(name, parent);
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>().sharedMaterial = FT_Manager.Material;
		var text = go.AddComponent<FT_Text>();
		text.m_LanguageData = new FT_Text.LanguageSpecificData { m_fontSize = 20 };
		text.m_InitialText = "";
		if (recycle)
		{
			go.AddComponent<FT_Static>();
			go.AddComponent<FT_Recycle>();
		}
		return text;
	}

	static ImageLoader Image(string name, Transform parent)
	{
		GameObject go = Add<SimpleSprite>(name, parent).gameObject;
		return go.AddComponent<ImageLoader>();
	}

	/// <summary>
	/// One frame of the engine with the network pump the application runs every frame.
	/// </summary>
	public static void Frame()
	{
		PlayScene.Frame();
	}

	public static bool RunUntil(Func<bool> condition, int maxFrames = 1500)
	{
		return PlayScene.RunUntil(condition, maxFrames);
	}

	/// Frames for what is under way to settle (tiles are built one a frame).
	public static void Run(int frames)
	{
		for (int i = 0; i < frames; ++i)
			Frame();
	}

	public static void Tap(IUIObject control)
	{
		((AutoSpriteControlBase)control).OnInput(new POINTER_INFO { evt = POINTER_INFO.INPUT_EVENT.TAP, isTap = true });
	}

	/// <summary>
	/// The camera, the server stand-in and a guest logged in on the game server (the title's way).
	/// </summary>
	void LogIn()
	{
		UnityEngine.Resources.Root = TestServer.RepoPath("Resources");
		var camera = Add<Camera>("Main Camera");
		camera.gameObject.tag = "MainCamera";
		camera.orthographic = true;
		camera.gameObject.AddComponent<EZCamera>();
		camera.gameObject.active = true;
		UnityEngine.Resources.Prefabs["_Prefabs/ScreenMargin"] = Add<SimpleSprite>("ScreenMargin").gameObject;
		var app = Add<_O2JamU_Application>("_O2JamU_Application");
		app.identifier = ApplicationIdentifier.Editor;
		app.m_ScreenMarginPrefabName = "ScreenMargin";
		app.gameObject.active = true;
		server = TestServer.Get();
		Network.Instance.DisconnectTo(ServerType.GameServer);
		Network.Instance.DisconnectTo(ServerType.LoginServer);
		GlobalData.Instance.TryFormal = false;
		GlobalData.Instance.CurrentLoginType = GlobalEnum.LoginType.GuestLogin;
		NetworkHandler.Instance.OnServerDisconnectedHandler = null;
		NetworkHandler.Instance.OnServerConnectedHandler = s => { if (s == ServerType.LoginServer) Network.Instance.Login(); };
		NetworkHandler.Instance.ConnectToServer(ServerType.LoginServer);
		Assert.True(RunUntil(() => Network.Instance.get_GameServer.Connected), "not logged in");
		NetworkHandler.Instance.OnServerConnectedHandler = null;
		lock (server)
			player = server.players.Find(p => p.userIndex == NetworkData.Instance.UserIndex);
	}

	/// <summary>
	/// FT_Manager with a DejaVu font; the recycle sources of the tiles' texts.
	/// </summary>
	static void TextManager()
	{
		var manager = Add<FT_Manager>("FT_Manager");
		byte[] font = File.ReadAllBytes("/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf");
		manager.m_DefaultLanguageData = new FT_Manager.LanguageSpecificData { font = new TextAsset(font) { name = "DejaVuSans" }, language = LocalizeType.English };
		manager.m_LanguageSpecificDatas = new FT_Manager.LanguageSpecificData[0];
		manager.m_DefaultMaterial = new Material(Shader.Find("FreeType/FT Shader")) { mainTexture = new Texture2D(2, 2) };
		manager.m_DefaultStaticMaterial = new Material(Shader.Find("FreeType/FT Shader")) { mainTexture = new Texture2D(2, 2) };
		manager.gameObject.active = true;
		FT_Manager.ClearTexts();
		FT_Manager.m_dctRecycle.Clear();
		foreach (FT_Manager.RecycleType type in new[] { FT_Manager.RecycleType.S20T240, FT_Manager.RecycleType.S20T140 })
		{
			FT_Text source = Text(type + "_Recycle", null, true);
			source.m_isRecycle = true;
			source.gameObject.active = true;
			source.gameObject.active = false;
			FT_Manager.m_dctRecycle[type] = source.GetComponent<FT_Recycle>();
		}
	}

	/// <summary>
	/// GUI_Main woken (its Start, which opens the last screen, does not run here), with the list
	/// pool and its tile prefabs, the alert popup and the input blocker; its popups are loaded as
	/// its Initialize does.
	/// </summary>
	static void MainGui()
	{
		Add<MaterialManager>("MaterialManager").gameObject.active = true;
		var main = Add<GUI_Main>("GUI_Main");
		Transform m = main.transform;
		main.m_musicPool = Add<MusicListPool>("MusicListPool", m);
		main.m_musicPool.m_MusicPrefabName = main.m_musicPool.m_AlbumPrefabName = "MusicList/Music";
		main.m_musicPool.m_MyAlbumPrefabName = "MusicList/MyAlbum";
		main.BlockInputObject = Add<SimpleSprite>("BlockInput", m);
		main.m_BlockInputIndicator = Add<PackedSprite>("BlockIndicator", m);
		main.m_nTimeOut = 30;
		var navigator = Add<SimpleSprite>("Navigator", m).gameObject;
		navigator.AddComponent<EZAnimate>();
		var navi = navigator.AddComponent<Navigator>();
		navi.m_TextObject = Node("text", navigator.transform);
		navi.m_UseDefaultMaterialText = Text("default", navigator.transform);
		main.NavigatorObject = navigator;
		main.m_PopupControl = Add<PopupControl>("PopupControl", m);
		main.m_PopupControl.m_PopupBackgroundPrefabName = "Background";
		main.m_MusicLoading = MusicLoadingScene.Card(main);

		var music = Button<Music>("Music");
		music.m_ImageLoader = Image("image", music.transform);
		music.m_TitleRecycleText = Text("title", music.transform, true).GetComponent<FT_Recycle>();
		music.m_newImg = Add<PackedSprite>("new", music.transform);
		music.m_hotImg = Add<PackedSprite>("hot", music.transform);
		music.m_freeImg = Add<PackedSprite>("free", music.transform);
		music.m_musicLock = Add<MusicLock>("lock", music.transform);
		music.m_musicLock.m_lockIcon = Add<PackedSprite>("icon", music.m_musicLock.transform);
		music.m_musicLock.m_lockBackground = Add<PackedSprite>("background", music.m_musicLock.transform);
		music.m_musicLock.m_HideObjects = new GameObject[0];
		UnityEngine.Resources.Prefabs["_Prefabs/MusicList/Music"] = music.gameObject;

		var album = Button<MyAlbum>("MyAlbum");
		Transform a = album.transform;
		album.m_ImageLoader = Image("image", a);
		album.m_AlbumNameText = Text("name", a);
		album.m_AlbumCountText = Text("count", a);
		album.m_RenameBtn = Button<UIButton>("rename", a);
		album.m_ClearBtn = Button<UIButton>("clear", a);
		album.m_RenameText = Add<PackedSprite>("renameText", a);
		album.m_ClearText = Add<PackedSprite>("clearText", a);
		album.m_RenameTextField = TextField("renameField", a);
		album.m_btnRenameTextField = Button<UIButton>("renameFieldButton", a);
		album.m_txtRenameTextField = Text("renameFieldText", a);
		album.m_PlayBtn = Button<UIButton>("play", a);
		album.m_AddBtn = Button<UIButton>("add", a);
		album.m_AddText = Add<PackedSprite>("addText", a);
		UnityEngine.Resources.Prefabs["_Prefabs/MusicList/MyAlbum"] = album.gameObject;

		main.m_PopupControl.m_PopupContents = PopupPrefabs();
		DetailPrefabs();
		main.gameObject.SetActiveRecursively(true);
		main.enabled = false;
		main.m_PopupControl.Load();
		main.m_PopupControl.gameObject.SetActiveRecursively(false);
		new GameObject("PBNKeyboardResult").AddComponent<PBN_Keyboard>();
	}

	static TextFieldControl TextField(string name, Transform parent)
	{
		GameObject go = Add<UIButton>(name, parent).gameObject;
		var field = go.AddComponent<TextFieldControl>();
		field.m_Text = Text("text", go.transform);
		return field;
	}

	/// A popup's contents with its buttons (the tap order of their indexes), under _Prefabs/_POPUP/kind.
	static PopupControl.PopupContents PopupPrefab<T>(PopupControl.Kind kind, Func<T, UIButton[]> buttons) where T : PopupBase
	{
		T popup = ResultScene.Build<T>(kind.ToString());
		popup.UIButtonObjects = buttons(popup);
		UnityEngine.Resources.Prefabs["_Prefabs/_POPUP/" + kind] = popup.gameObject;
		return new PopupControl.PopupContents { Kind = kind, ContentPrefabName = kind.ToString() };
	}

	/// The song detail (its prefab under _Prefabs/MusicList) with the ranking item; a song for sale
	/// shows its purchase item first.
	static void DetailPrefabs()
	{
		var detail = Add<MusicDetail>("MusicDetail");
		detail.m_ScrollList = Add<UIScrollList>("list", detail.transform);
		detail.m_objListItemPool = Node("pool", detail.transform);
		detail.DETAIL_DEFAULT = new[] { GlobalEnum.DetailInfoItems.RankingScore };
		detail.DETAIL_PURCHASE = new[] { GlobalEnum.DetailInfoItems.Purchase, GlobalEnum.DetailInfoItems.RankingScore };
		UnityEngine.Resources.Prefabs["_Prefabs/MusicList/MusicDetail"] = detail.gameObject;
		ResultScene.Prefab("_Prefabs/MusicList/Purchase_DetailItem", ResultScene.Build<PurchaseDetailItem>("Purchase_DetailItem"));
		var ranking = ResultScene.Build<RankingScoreDetailItem>("RankingScore_DetailItem",
			("m_aClassCode", 10), ("m_aCountry", 10), ("m_aRankingNickname", 10), ("m_aRankingScore", 10));
		ResultScene.With<UIListItem>(ranking);
		UnityEngine.Resources.Prefabs["_Prefabs/MusicList/RankingScore_DetailItem"] = ranking.gameObject;
	}

	/// The popup background (its kinds' backgrounds), the alert and the music list's popups.
	static PopupControl.PopupContents[] PopupPrefabs()
	{
		var background = Add<PopupBackground>("Background");
		Transform b = background.transform;
		background.m_PopupBlock = Node("block", b);
		GameObject Backdrop(string name)
		{
			GameObject go = Add<SimpleSprite>(name, b).gameObject;
			go.AddComponent<EZAnimate>();
			var bg = go.AddComponent<PopupBackgroundBase>();
			bg.m_landTitleImg = bg.m_portTitleImg = Add<PackedSprite>("title", go.transform);
			bg.m_landTitleBar = bg.m_portTitleBar = Node("titleBar", go.transform);
			bg.m_landCloseBtn = bg.m_portCloseBtn = Add<UIButton>("close", go.transform);
			return go;
		}
		background.m_Popup = Backdrop("popup");
		background.m_Popup_small = Backdrop("small");
		background.m_Popup_chip = Backdrop("chip");
		background.m_Popup_purchase_music = Backdrop("purchaseMusic");
		background.m_Popup_purchase_alert = Backdrop("purchaseAlert");
		UnityEngine.Resources.Prefabs["_Prefabs/_POPUP/Background"] = background.gameObject;

		var alert = Add<PopupAlert>("Alert");
		Transform t = alert.transform;
		alert.m_Text1 = Text("text1", t);
		alert.m_Text2 = Text("text2", t);
		alert.m_TextField = TextField("field", t);
		alert.m_Button1 = Add<UIButton>("button1", t).gameObject;
		alert.m_ButtonText1 = Text("buttonText1", t);
		alert.m_Button2 = Add<UIButton>("button2", t).gameObject;
		alert.m_ButtonText2 = Text("buttonText2", t);
		alert.UIButtonObjects = new[] { alert.m_Button1.GetComponent<UIButton>(), alert.m_Button2.GetComponent<UIButton>() };
		UnityEngine.Resources.Prefabs["_Prefabs/_POPUP/Alert"] = alert.gameObject;

		return new[]
		{
			new PopupControl.PopupContents { Kind = PopupControl.Kind.Alert, ContentPrefabName = "Alert" },
			PopupPrefab<PopupFilter0>(PopupControl.Kind.Filter_0, p => p.m_Button),
			PopupPrefab<PopupFilter1>(PopupControl.Kind.Filter_1, p => p.m_Button),
			PopupPrefab<PopupFilter2>(PopupControl.Kind.Filter_2, p => p.m_Button),
			PopupPrefab<PopupKeySelect>(PopupControl.Kind.KeySelect, p => p.m_Button),
			PopupPrefab<PopupDifficultySelect>(PopupControl.Kind.DifficultySelect, p => p.m_Button),
			PopupPrefab<PopupAlbumPlay>(PopupControl.Kind.AlbumPlay, p => new[] { p.seqButton, p.randomButton }),
			PopupPrefab<PopupPurchaseMyAlbum>(PopupControl.Kind.PurchaseMyAlbum, p => new[] { Add<UIButton>("cancel", p.transform), Add<UIButton>("buy", p.transform) }),
		};
	}

	/// <summary>
	/// ContentsControl with the main and sub menus (their button prefabs) and back button.
	/// </summary>
	public static ContentsControl Control(Transform parent)
	{
		var control = Add<ContentsControl>("ContentsControl", parent);
		Transform c = control.transform;
		control.m_MainMenu = Add<GUI_MainMenu>("MainMenu", c);
		control.m_SubMenu = Add<GUI_SubMenu>("SubMenu", c);
		control.m_MainMenu.SubMenu = control.m_SubMenu;
		control.m_MainMenu.BackgroundPanel = Add<SimpleSprite>("background", control.m_MainMenu.transform).gameObject;
		control.m_SubMenu.BackgroundPanel = Add<SimpleSprite>("background", control.m_SubMenu.transform).gameObject;
		control.m_MainMenu.m_MainMenuPrefabName = "MainMenuButton";
		control.m_MainMenu.m_MainMenuPrefabRedName = "MainMenuButton";
		control.m_SubMenu.SubMenuButtonPrefabName = control.m_SubMenu.SubMenuChipButtonPrefabName = "SubMenuButton";
		control.m_SubMenu.SubMenuSeparateLinePrefabName = "SubMenuLine";
		var back = Add<BackButtonControl>("back", control.m_SubMenu.transform);
		back.gameObject.AddComponent<EZAnimate>();
		back.m_BackButton = Button<UIButton>("button", back.transform);
		back.m_BackBtnSpriteText = Add<PackedSprite>("text", back.transform);
		control.m_SubMenu.m_BackButton = back;

		var mainButton = Button<MainMenuButton>("MainMenuButton");
		mainButton.m_Image = Add<PackedSprite>("image", mainButton.transform);
		mainButton.m_TextSprite = Add<PackedSprite>("text", mainButton.transform);
		UnityEngine.Resources.Prefabs["_Prefabs/MainMenuButton"] = mainButton.gameObject;
		var subButton = Button<SubMenuButton>("SubMenuButton");
		subButton.m_SpriteText = Add<PackedSprite>("text", subButton.transform);
		subButton.m_GemPriceBackground = Add<SimpleSprite>("gem", subButton.transform);
		subButton.m_GemPriceText = Text("gemText", subButton.transform);
		UnityEngine.Resources.Prefabs["_Prefabs/SubMenuButton"] = subButton.gameObject;
		UnityEngine.Resources.Prefabs["_Prefabs/SubMenuLine"] = Add<SimpleSprite>("SubMenuLine").gameObject;
		return control;
	}

	/// <summary>
	/// MusicListContents and the controls its fields name.
	/// </summary>
	static MusicListContents Contents(Transform parent)
	{
		GameObject go = Node("MusicSelectContents", parent);
		go.AddComponent<EZAnimate>();
		var contents = go.AddComponent<MusicListContents>();
		contents.m_Contents = GlobalEnum.ContentsSub.MusicSelect;
		contents.m_MusicDetailPrefabName = "MusicDetail";
		Transform c = contents.transform;

		GameObject grid = Node("MusicList", c);
		grid.AddComponent<UISlideList>().viewableArea = new Vector2(800f, 400f);
		var list = contents.m_MusicList = grid.AddComponent<MusicList>();
		list.m_MusicListContents = contents;
		list.m_Loading = Add<PackedSprite>("loading", grid.transform);
		list.m_InfoMusicListText = Text("info", grid.transform);
		list.m_SlideArrowLeft = Add<PackedSprite>("left", grid.transform);
		list.m_SlideArrowRight = Add<PackedSprite>("right", grid.transform);
		var title = Add<AlbumTitleBar>("title", grid.transform);
		title.m_titleName = Text("name", title.transform);
		title.m_backBtn = Add<UIButton>("back", title.transform);
		list.m_objTitle = title.gameObject;

		GameObject scroll = Node("MusicList2", c);
		scroll.AddComponent<UIScrollList>();
		var list2 = contents.m_MusicList2 = scroll.AddComponent<MusicList2>();
		list2.m_MusicListContents = contents;
		list2.m_strMusicPrefab = "MusicList/Music2";
		list2.m_Loading = Add<PackedSprite>("loading", scroll.transform);
		list2.m_InfoMusicListText = Text("info", scroll.transform);
		list2.m_albumTitle = Node("title", scroll.transform);

		contents.m_MusicSelect = MusicSelect(c);
		contents.m_SearchTextField = TextField("search", c);
		return contents;
	}

	static MusicSelect MusicSelect(Transform parent)
	{
		var select = Button<MusicSelect>("MusicSelect", parent);
		Transform s = select.transform;
		select.m_Panel = Node("panel", s);
		select.m_LoadingDetailIndicator = Add<PackedSprite>("loading", s);
		select.m_ImageLoader = Image("image", s);
		select.m_DetailInfo = Node("detail", s);
		Transform d = select.m_DetailInfo.transform;
		select.m_CloseBtn = Button<UIButton>("close", s);
		select.m_PrevBtn = Button<UIButton>("prev", d);
		select.m_NextBtn = Button<UIButton>("next", d);
		select.m_PlayBtn = Button<UIButton>("play", d);
		select.m_StoreBtn = Button<UIButton>("store", d);
		select.m_ArtistText = Text("artist", d);
		select.m_LevelText = Text("level", d);
		select.m_BestScoreText = Text("best", d);
		select.m_TitleText = Text("title", s);
		select.m_PayCashText = Text("cost", d);
		select.m_PayCashFree = Add<SimpleSprite>("free", d);
		select.m_CoinIcon = Add<PackedSprite>("coin", d);
		select.m_grade = Add<PackedSprite>("grade", d);
		select.m_DemoIcon = Add<PackedSprite>("demo", d);

		// The coin panel sits beside the screen, shown while the song panel is open.
		var cash = select.m_PointGemPanel = Add<CashPanel>("cash", s.parent.parent);
		cash.m_Coin = Text("coin", cash.transform);
		cash.m_Coin.gameObject.AddComponent<FT_SlideBoard>();
		cash.m_Gem = Text("gem", cash.transform);
		cash.m_btnPurchase = Button<UIButton>("purchase", cash.transform);
		cash.m_imgPurchase = Add<PackedSprite>("purchased", cash.transform);
		cash.m_txtPurchase = Text("purchasedText", cash.transform);
		var timer = cash.m_CoinRechargeTimer = Add<CoinRechargeTimer>("timer", cash.transform);
		timer.mCoinPrgBack = Add<PackedSprite>("back", timer.transform);
		timer.mCoinPrgGage = Add<PackedSprite>("gauge", timer.transform);
		timer.mMaxCoinText = Text("max", timer.transform);

		var ranking = select.m_RankingPanel = Add<RankingPanel>("ranking", d);
		ranking.m_1stScore = Text("score", ranking.transform);
		ranking.m_nickName = Text("nickname", ranking.transform);
		ranking.m_countryIcon = Add<SimpleSprite>("country", ranking.transform);
		ranking.m_classIcon = Add<SimpleSprite>("class", ranking.transform);
		ranking.m_moreButton = Button<UIButton>("more", ranking.transform);
		return select;
	}

	/// <summary>
	/// Builds the scene and opens the music list as GUI_Main opens the contents screen (the
	/// contents inactive until their menus are in), on the promotion the home's banner hands on if
	/// one is given; runs until the first page's tiles are in. After a play the list state saved
	/// when it began stays for the screen to restore.
	/// </summary>
	public static MusicListScene Open(bool afterPlay = false, Func<L_Promotions> banner = null)
	{
		Screen.SetResolution(960, 640, true);
		var scene = new MusicListScene();
		scene.LogIn();
		GlobalData global = GlobalData.Instance;
		global.OptionMusicList = true;
		global.OptionAnimation = false;
		global.OptionKey = GlobalEnum.KEYSELECT.Key_4;
		global.OptionDifficulty = GlobalEnum.DIFFICULTY.Easy;
		global.MenuMainSelected = GlobalEnum.MainMenus.None;
		global.MenuSubSelected = GlobalEnum.SubMenus.None;
		global.m_promotionBanner = banner?.Invoke();
		global.IsShowFreeChip = false;
		if (!afterPlay)
			global.g_SavedMusicListState.Clear();
		global.RefreshFilter();
		global.g_ActiveContents = GlobalEnum.ContentsSub.MusicSelect;
		global.g_SelectedHome = GlobalEnum.HomeSub.None;
		global.g_LastGUI = GlobalEnum.GUIType.None;
		PBN_KeyboardHelper.Instance.Close();

		TextManager();
		MainGui();
		var screen = Add<GUI_MainContents>("MainContents");
		ContentsControl control = screen.m_ContentsControl = Control(screen.transform);
		scene.contents = Contents(control.transform);
		control.m_MenuContents.Add(scene.contents);
		control.gameObject.active = true;
		control.m_MainMenu.gameObject.active = control.m_SubMenu.gameObject.active = true;

		// The screen as FindGUI makes it from its prefab (DoInit), then opened by GUI_Main.
		GUI_Main.Instance.m_GUIObjects.Add(screen.gameObject);
		screen.DoInit();
		GUI_Main.Instance.ActiveGUI(GlobalEnum.GUIType.MainContents, false);
		Assert.True(RunUntil(() => scene.Titles().Count > 0), "no list");
		Run(30);
		return scene;
	}

	static List<T> Tiles<T>(Component list) where T : Component
	{
		return list.GetComponentsInChildren<T>(true).Where(t => t.transform.parent.name.StartsWith("Container")).ToList();
	}

	/// The titles the grid's song tiles show.
	public List<string> Titles()
	{
		return Tiles<Music>(contents.m_MusicList).Select(m => m.m_TitleRecycleText.GetComponent<FT_Text>().m_SettedText).ToList();
	}

	public List<MyAlbum> Albums()
	{
		return Tiles<MyAlbum>(contents.m_MusicList);
	}

	public Music Tile(string title)
	{
		Assert.True(RunUntil(() => Titles().Contains(title)), "no tile " + title + " in " + string.Join(", ", Titles()));
		return Tiles<Music>(contents.m_MusicList).First(m => m.m_TitleRecycleText.GetComponent<FT_Text>().m_SettedText == title);
	}

	/// Taps a song's tile and waits for the song panel to show it.
	public MusicSelect OpenSong(string title)
	{
		Tap(Tile(title).GetComponent<UIButton>());
		MusicSelect select = contents.m_MusicSelect;
		Assert.True(RunUntil(() => select.IsOpen() && select.m_TitleText.m_SettedText == title), "no song panel");
		Run(30);
		return select;
	}

	/// Taps an album's tile and waits for its songs.
	public void OpenAlbum(string title, int songs)
	{
		Tap(Tile(title).GetComponent<UIButton>());
		Assert.True(RunUntil(() => !Titles().Contains(title) && Titles().Count == songs), "album not open");
		Run(30);
	}

	public void CloseSong()
	{
		Tap(contents.m_MusicSelect.m_CloseBtn);
		Run(60);
	}

	public MyAlbum Album(int index)
	{
		MyAlbum album = null;
		Assert.True(RunUntil(() => (album = Albums().FirstOrDefault(a => a.AlbumIndex == index)) != null), "no album " + index);
		return album;
	}

	/// The open popup of a kind once it takes taps.
	public static T Popup<T>() where T : PopupBase
	{
		T popup = null;
		Assert.True(RunUntil(() => (popup = StoreScene.Popup<T>()) != null), "no " + typeof(T).Name);
		Run(5);
		return popup;
	}

	/// Taps the album title bar's back button.
	public void AlbumBack()
	{
		Tap(contents.m_MusicList.m_objTitle.GetComponent<AlbumTitleBar>().m_backBtn);
	}

	/// Sets the player's gems on the server and brings them to the client with the refresh request
	/// the lobby sends.
	public void Gems(long gem)
	{
		lock (server)
			player.gem = gem;
		Network.Instance.SendPacket(new C2G_RequestPlayerSimplyInfo());
		Assert.True(RunUntil(() => NetworkData.Instance.GEM == gem), "gems not refreshed");
	}

	/// Gives the player these albums on the server (index from 1, ten slots each).
	public void MyAlbums(params int[][] songs)
	{
		lock (server)
		{
			player.albums.Clear();
			for (int i = 0; i < songs.Length; ++i)
				player.albums.Add(new ServerStandIn.MyAlbum { idx = i + 1, title = "Album " + (i + 1), slots = songs[i].Concat(new int[10 - songs[i].Length]).ToArray() });
		}
	}

	/// Taps a main menu button; its tap effect (0.2 s) ends, then the menus change.
	public void Select(GlobalEnum.MainMenus menu)
	{
		Tap(contents.mMainMenuInstance.GetButton(menu).GetComponent<UIStateToggleBtn>());
		Run(30);
	}

	public void Select(GlobalEnum.SubMenus menu)
	{
		Tap(contents.mSubMenuInstance.GetComponentsInChildren<SubMenuButton>(true).First(b => b.m_Menu == menu).GetComponent<UIStateToggleBtn>());
		Run(30);
	}
}
