// The main GUI scene as the project's scene and prefabs held it (they are not written): GUI_Main
// with its input block, splash, navigator, background, popup control and inventory tile pool; the
// prefabs of the title, home and contents screens (the contents control with My Info and the
// options); the popups the title and account flows open (alert, display mode, sign-up, e-mail,
// sign-up check, login choice, login, ID and password search), the speed and chip popups, the
// title's and chip popup's tutorials and the back key's exit popup; the start scene's application
// object and the keyboard's and system's callback receivers. The server stand-in is the one the
// tests share (TestServer).
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using BRIVONOR;
using UnityEngine;
using Xunit;

public class ScreenScene
{
	public GUI_Main main;
	public MyAccountProfile profile;

	GUI_Title m_FirstTitle;

	/// <summary>
	/// The live screen of the type (a screen left is destroyed, and made again from its prefab
	/// when it comes back), or null.
	/// </summary>
	public T Made<T>() where T : GUIBehaviour
	{
		for (int i = main.m_GUIObjects.Count - 1; i >= 0; --i)
			if (main.m_GUIObjects[i] != null && main.m_GUIObjects[i].GetComponent<T>() != null)
				return main.m_GUIObjects[i].GetComponent<T>();
		return null;
	}

	public GUI_Title title { get { return Made<GUI_Title>(); } }
	public GUI_Home home { get { return Made<GUI_Home>(); } }

	/// <summary>
	/// True while the screen of the type is shown.
	/// </summary>
	public bool Showing<T>() where T : GUIBehaviour
	{
		T screen = Made<T>();
		return screen != null && screen.gameObject.active;
	}

	static ScreenScene s_Open;

	/// <summary>
	/// The start scene's application object, the server stand-in the tests share and a Network
	/// with no connection.
	/// </summary>
	public static void Server()
	{
		UnityEngine.Resources.Root = TestServer.RepoPath("Resources");
		// The start scene's application object (it lives across scenes) with its scene list.
		var margin = Add<SimpleSprite>("ScreenMargin", null);
		UnityEngine.Resources.Prefabs["_Prefabs/ScreenMargin"] = margin.gameObject;
		var app = Add<_O2JamU_Application>("_O2JamU_Application", null);
		app.identifier = ApplicationIdentifier.Editor;
		app.m_ScreenMarginPrefabName = "ScreenMargin";
		app.m_SceneInfos = new[]
		{
			new SceneInfo { SceneType = GlobalEnum.LoadScene.Empty, SceneName = "Empty" },
			new SceneInfo { SceneType = GlobalEnum.LoadScene.GUI, SceneName = "GUI" },
		};
		app.gameObject.active = true;
		Add<AD>("AD", null).gameObject.active = true;
		TestServer.Get();
		Network.Instance.DisconnectTo(ServerType.GameServer);
		Network.Instance.DisconnectTo(ServerType.LoginServer);
		NetworkHandler.Instance.OnServerConnectedHandler = null;
		NetworkHandler.Instance.OnServerDisconnectedHandler = null;
	}

	/// <summary>
	/// Logs in straight through Network, as the title does once connected: a guest, or a member
	/// signing up with an e-mail (the server makes the account; a known ID just logs in).
	/// </summary>
	public static void LogIn(string id = null, string password = null, string email = null)
	{
		GlobalData global = GlobalData.Instance;
		global.TryFormal = false;
		global.CurrentLoginType = id == null ? GlobalEnum.LoginType.GuestLogin : GlobalEnum.LoginType.SignUp;
		global.UserName = id ?? string.Empty;
		global.Password = password ?? string.Empty;
		global.Email = email ?? string.Empty;
		PlayScene.ConnectAndLogIn();
	}

	/// <summary>
	/// Logs in (as LogIn does) and opens the scene on home, as a return to home does.
	/// </summary>
	public static ScreenScene OpenHome(string id = null, string password = null, string email = null)
	{
		LogIn(id, password, email);
		GlobalData.Instance.g_LastGUI = GlobalEnum.GUIType.Home;
		ScreenScene scene = Open();
		Assert.True(RunUntil(() => scene.Showing<GUI_Home>()), "no home");
		return scene;
	}

	/// <summary>
	/// Chooses a home menu (the call home's buttons make) and gives the contents panel it opens,
	/// once the panel has slid in.
	/// </summary>
	public T FromHome<T>(GlobalEnum.HomeSub menu) where T : MenuContentsBase
	{
		home.SendMessage("OnHomeButtonSelect", menu);
		Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<T>() != null), "no " + typeof(T).Name);
		Run(40);
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	/// <summary>
	/// A member made by an e-mail sign-up; the title's saved login is then that ID with the
	/// password given.
	/// </summary>
	public static void Member(string id, string password, string savedPassword)
	{
		LogIn(id, password, id + "@mail.test");
		Server();
		GlobalData global = GlobalData.Instance;
		global.TryFormal = true;
		global.CurrentLoginType = GlobalEnum.LoginType.FormalLogin;
		global.UserName = id;
		global.Password = savedPassword;
	}

	/// <summary>
	/// The title takes its login and disconnect handlers back when it is left (PreDeactivation);
	/// a test ends without leaving it (or with the scene reloaded), so this does that part before
	/// the engine is reset.
	/// </summary>
	public static void Close()
	{
		if (s_Open != null)
			foreach (GUI_Title title in new[] { s_Open.m_FirstTitle, s_Open.title })
				if (!ReferenceEquals(title, null))
					typeof(GUI_Title).GetMethod("PreDeactivation", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(title, null);
		s_Open = null;
	}

	/// <summary>
	/// One frame of the engine with the network pump the application runs every frame.
	/// </summary>
	public static void Frame()
	{
		Network.Instance.UpdateNetwork();
		Host.Step();
		Thread.Sleep(1);
	}

	/// <summary>
	/// Frames for what is under way to end (a slide takes 0.3 s, 18 frames).
	/// </summary>
	public static void Run(int frames)
	{
		for (int i = 0; i < frames; ++i)
			Frame();
	}

	public static bool RunUntil(Func<bool> condition, int maxFrames = 3000)
	{
		for (int i = 0; i < maxFrames && !condition(); ++i)
			Frame();
		return condition();
	}

	public static void Tap(AutoSpriteControlBase control)
	{
		control.OnInput(new POINTER_INFO { evt = POINTER_INFO.INPUT_EVENT.TAP });
	}

	/// <summary>
	/// Taps a menu button of the contents screen (main or sub menu) and lets its tap effect and
	/// the slides it starts end.
	/// </summary>
	public static void Menu(GlobalEnum.MainMenus menu)
	{
		Tap(UnityEngine.Object.FindObjectOfType<GUI_MainMenu>().GetButton(menu).GetComponent<UIStateToggleBtn>());
		Run(40);
	}

	public static void Menu(GlobalEnum.SubMenus menu)
	{
		Tap(Array.Find(UnityEngine.Object.FindObjectsOfType<SubMenuButton>(), b => b.m_Menu == menu).GetComponent<UIStateToggleBtn>());
		Run(40);
	}

	/// <summary>
	/// Taps a text field and types into the keyboard the device opens.
	/// </summary>
	public static void Type(TextFieldControl field, string text)
	{
		Tap(field.GetComponent<UIButton>());
		Device.KeyboardText = text;
		Assert.True(RunUntil(() => !PBN_KeyboardHelper.Instance.IsOpenKeyboard, 100), "keyboard stays open");
		Frame();
	}

	/// <summary>
	/// Taps a control and lets the frame end (a closed popup is gone after it).
	/// </summary>
	public static void Press(AutoSpriteControlBase control)
	{
		Tap(control);
		Frame();
	}

	/// <summary>
	/// Runs until a popup of the type is open and started, and gives its content.
	/// </summary>
	public static T Wait<T>() where T : PopupBase
	{
		Assert.True(RunUntil(() => Shown<T>() != null), "no " + typeof(T).Name);
		Frame();	// its Start wires its buttons
		return Shown<T>();
	}

	/// <summary>
	/// The open popup's content of the type, or null.
	/// </summary>
	public static T Shown<T>() where T : PopupBase
	{
		foreach (T popup in UnityEngine.Object.FindObjectsOfType(typeof(T)))
			if (popup.gameObject.active)
				return popup;
		return null;
	}

	static GameObject Node(string name, Transform parent)
	{
		var go = new GameObject(name);
		go.active = false;
		if (parent != null)
			go.transform.parent = parent;
		return go;
	}

	static T Add<T>(string name, Transform parent) where T : Component
	{
		return Node(name, parent).AddComponent<T>();
	}

	static FT_Text Text(string name, Transform parent)
	{
		GameObject go = Node(name, parent);
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>().sharedMaterial = FT_Manager.Material;
		var text = go.AddComponent<FT_Text>();
		text.m_LanguageData = new FT_Text.LanguageSpecificData { m_fontSize = 20 };
		text.m_InitialText = text.m_SettedText = string.Empty;
		return text;
	}

	static EZAnimate Effect(GameObject go)
	{
		var ani = go.AddComponent<EZAnimate>();
		ani.transitions = new[] { new EZTransition("Play") };
		return ani;
	}

	static UIStateToggleBtn Toggle(string name, Transform parent)
	{
		var toggle = Add<UIStateToggleBtn>(name, parent);
		toggle.states = new[] { new TextureAnim("Unchecked"), new TextureAnim("Checked"), new TextureAnim("Disabled") };
		return toggle;
	}

	static TextFieldControl Field(string name, Transform parent, TextfieldValidChecker.ValidType type, FT_Text target = null)
	{
		GameObject go = Node(name, parent);
		go.AddComponent<UIButton>();
		var field = go.AddComponent<TextFieldControl>();
		field.m_Text = Text("text", go.transform);
		field.checkerType = type;
		field.checker = Add<TextfieldValidChecker>("checker", go.transform);
		field.checker.Valid = Add<SimpleSprite>("valid", field.checker.transform);
		field.checker.Invalid = Add<SimpleSprite>("invalid", field.checker.transform);
		field.checker.target = target;
		return field;
	}

	static UIButton[] Buttons(PopupBase popup, params string[] names)
	{
		popup.UIButtonObjects = new UIButton[names.Length];
		for (int i = 0; i < names.Length; ++i)
			popup.UIButtonObjects[i] = Add<UIButton>(names[i], popup.transform);
		return popup.UIButtonObjects;
	}

	static void Prefab(string name, Component root)
	{
		UnityEngine.Resources.Prefabs["_Prefabs/_POPUP/" + name] = root.gameObject;
	}

	/// <summary>
	/// The popup background (its common frame, the other frames and the input block) and the
	/// popups' contents, under _Prefabs/_POPUP.
	/// </summary>
	static PopupControl.PopupContents[] PopupPrefabs()
	{
		var background = Add<PopupBackground>("PopupBackground", null);
		Transform b = background.transform;
		background.m_PopupBlock = Add<SimpleSprite>("block", b).gameObject;
		GameObject Frame(string name)
		{
			var frame = Add<PopupBackgroundBase>(name, b);
			frame.gameObject.AddComponent<SimpleSprite>();
			Effect(frame.gameObject);
			frame.m_landTitleImg = frame.m_portTitleImg = Add<PackedSprite>("titleImage", frame.transform);
			frame.m_landTitleBar = frame.m_portTitleBar = Node("titleBar", frame.transform);
			frame.m_landCloseBtn = frame.m_portCloseBtn = Add<UIButton>("close", frame.transform);
			return frame.gameObject;
		}
		background.m_Popup = Frame("popup");
		background.m_Popup_small = Frame("small");
		background.m_Popup_chip = Frame("chip");
		background.m_Popup_purchase_music = Add<SimpleSprite>("purchaseMusic", b).gameObject;
		background.m_Popup_purchase_alert = Add<SimpleSprite>("purchaseAlert", b).gameObject;
		Prefab("PopupBackground", background);

		var alert = Add<PopupAlert>("Alert", null);
		Transform a = alert.transform;
		alert.m_Text1 = Text("text1", a);
		alert.m_Text2 = Text("text2", a);
		alert.m_TextField = Field("field", a, TextfieldValidChecker.ValidType.None);
		alert.m_Button1 = Buttons(alert, "button1", "button2")[0].gameObject;
		alert.m_Button2 = alert.UIButtonObjects[1].gameObject;
		alert.m_ButtonText1 = Text("buttonText1", alert.m_Button1.transform);
		alert.m_ButtonText2 = Text("buttonText2", alert.m_Button2.transform);
		Prefab("Alert", alert);

		var display = Add<PopupDisplayMode>("DisplayMode", null);
		Buttons(display, "landscape", "portrait");
		display.m_icnDefault = Add<PackedSprite>("default", display.transform);
		Prefab("DisplayMode", display);

		var signUp = Add<PopupSignUp>("SignUp", null);
		Transform s = signUp.transform;
		Buttons(signUp, "close", "ok");
		signUp.m_textfield_ID = Field("id", s, TextfieldValidChecker.ValidType.ID);
		signUp.m_textfield_Password = Field("password", s, TextfieldValidChecker.ValidType.Password);
		signUp.m_textfield_PasswordConfirm = Field("confirm", s, TextfieldValidChecker.ValidType.ConfirmPassword, signUp.m_textfield_Password.m_Text);
		signUp.m_text_ID = Text("idText", s);
		signUp.m_text_Password = Text("passwordText", s);
		signUp.m_text_PasswordConfirm = Text("confirmText", s);
		Prefab("SignUp", signUp);

		var email = Add<PopupEmailVerify>("EmailVerify", null);
		Buttons(email, "close", "ok");
		email.m_textfield_Email = Field("email", email.transform, TextfieldValidChecker.ValidType.Email);
		email.m_text_Email = Text("emailText", email.transform);
		Prefab("EmailVerify", email);

		var check = Add<PopupSignUpCheck>("SignUpCheck", null);
		Transform c = check.transform;
		Buttons(check, "edit", "ok");
		check.m_Title = Text("title", c);
		check.m_Text1 = Text("text1", c);
		check.m_Text2 = Text("text2", c);
		check.m_tglToggle = Toggle("toggle", c);
		check.m_imgToggle = Add<SimpleSprite>("tick", c);
		check.m_txtToggle = Text("toggleText", c);
		Prefab("SignUpCheck", check);

		var select = Add<PopupSelectLoginMethod>("SelectLoginMethod", null);
		Buttons(select, "guest", "login", "policy");
		Prefab("SelectLoginMethod", select);

		var login = Add<PopupLogin>("Login", null);
		Buttons(login, "ok", "find", "signUp", "back");
		login.m_IDTextField = Field("id", login.transform, TextfieldValidChecker.ValidType.ID);
		login.m_PasswordTextField = Field("password", login.transform, TextfieldValidChecker.ValidType.Password);
		login.m_IDText = Text("idText", login.transform);
		login.m_Password = Text("passwordText", login.transform);
		Prefab("Login", login);

		var find = Add<PopupFindUserImpormation>("FindUserImpormation", null);
		Buttons(find, "findId", "findPassword", "back");
		Prefab("FindUserImpormation", find);

		var findId = Add<PopupFindID>("FindID", null);
		Buttons(findId, "ok", "back");
		findId.m_textfield_Email = Field("email", findId.transform, TextfieldValidChecker.ValidType.Email);
		findId.m_text_Email = Text("emailText", findId.transform);
		Prefab("FindID", findId);

		var findPassword = Add<PopupFindPassword>("FindPassword", null);
		Transform f = findPassword.transform;
		Buttons(findPassword, "back", "ok");
		findPassword.m_textfield_ID = Field("id", f, TextfieldValidChecker.ValidType.ID);
		findPassword.m_textfield_Email = Field("email", f, TextfieldValidChecker.ValidType.Email);
		findPassword.m_textfield_Password = Field("password", f, TextfieldValidChecker.ValidType.Password);
		findPassword.m_text_ID = Text("idText", f);
		findPassword.m_text_Email = Text("emailText", f);
		findPassword.m_text_Password = Text("passwordText", f);
		Prefab("FindPassword", findPassword);

		var speed = Add<PopupSpeedSetting>("SpeedSetting", null);
		Controls(speed);
		Prefab("SpeedSetting", speed);

		// The chip popup and the chip tutorial it makes over itself while the tutorial is not done.
		PopupChip chip = GuiTestSceneTests.ChipPrefab();
		chip.m_strTutorialChipEnPrefab = chip.m_strTutorialChipKrPrefab = "Tutorial_Chip";
		Prefab("PopupChip", chip);
		var chipTutorial = Add<GUI_Tutorial_Chip>("Tutorial_Chip", null);
		chipTutorial.m_objLand = Node("landscape", chipTutorial.transform);
		chipTutorial.m_objPort = Node("portrait", chipTutorial.transform);
		GuiTestSceneTests.LandscapeAndPortrait(chipTutorial, chipTutorial.m_objLand, chipTutorial.m_objPort);
		UnityEngine.Resources.Prefabs["_Prefabs/Tutorial_Chip"] = Host.MakePrefab(chipTutorial.gameObject);

		return new[]
		{
			new PopupControl.PopupContents { Kind = PopupControl.Kind.SpeedSetting, ContentPrefabName = "SpeedSetting" },
			new PopupControl.PopupContents { Kind = PopupControl.Kind.Chip, ContentPrefabName = "PopupChip", useCloseButton = true },
			new PopupControl.PopupContents { Kind = PopupControl.Kind.SelectLoginMethod, ContentPrefabName = "SelectLoginMethod" },
			new PopupControl.PopupContents { Kind = PopupControl.Kind.Login, ContentPrefabName = "Login" },
			new PopupControl.PopupContents { Kind = PopupControl.Kind.FindUserImpormation, ContentPrefabName = "FindUserImpormation" },
			new PopupControl.PopupContents { Kind = PopupControl.Kind.FindID, ContentPrefabName = "FindID" },
			new PopupControl.PopupContents { Kind = PopupControl.Kind.FindPassword, ContentPrefabName = "FindPassword" },
			new PopupControl.PopupContents { Kind = PopupControl.Kind.Alert, ContentPrefabName = "Alert" },
			new PopupControl.PopupContents { Kind = PopupControl.Kind.ChangeDisplayMode, ContentPrefabName = "DisplayMode" },
			new PopupControl.PopupContents { Kind = PopupControl.Kind.SignUp, ContentPrefabName = "SignUp", useCloseButton = true },
			new PopupControl.PopupContents { Kind = PopupControl.Kind.EmailVerify, ContentPrefabName = "EmailVerify", useCloseButton = true },
			new PopupControl.PopupContents { Kind = PopupControl.Kind.SignUp_Check, ContentPrefabName = "SignUpCheck" },
		};
	}

	static GUI_Title Title(Transform parent)
	{
		var title = Add<GUI_Title>("Title", parent);
		Transform t = title.transform;
		title.m_Pannel = Node("panel", t);
		title.Notice = Node("notice", t);
		Effect(title.Notice);
		title.m_NoticeOKButton = Add<UIButton>("ok", title.Notice.transform);
		title.m_NoticeCheckToggle = Toggle("check", title.Notice.transform);
		title.NoticeContent1 = Node("content1", title.Notice.transform);
		title.NoticeContent2 = Node("content2", title.Notice.transform);
		title.LoadingIndicator = Add<PackedSprite>("loading", t);
		title.m_strTutorialPrefab = "Tutorial_Title";
		return title;
	}

	/// <summary>
	/// The tutorial the title shows on a first start: a picture and a button for each orientation,
	/// in English (0) and Korean (1).
	/// </summary>
	static GUI_Tutorial_Title TitleTutorial()
	{
		var tutorial = Add<GUI_Tutorial_Title>("Tutorial_Title", null);
		tutorial.m_Object = new GameObject[2];
		tutorial.m_btnLandscape = new UIButton[2];
		tutorial.m_btnPortrait = new UIButton[2];
		for (int i = 0; i < 2; ++i)
		{
			tutorial.m_Object[i] = Node("language" + i, tutorial.transform);
			tutorial.m_btnLandscape[i] = Add<UIButton>("landscape", tutorial.m_Object[i].transform);
			tutorial.m_btnPortrait[i] = Add<UIButton>("portrait", tutorial.m_Object[i].transform);
		}
		return tutorial;
	}

	/// <summary>
	/// Gives each public control field of a panel that the scene left empty a control of its own
	/// (an array stays empty); the radio buttons whose names begin with one of the prefixes given
	/// sit together, a group for each prefix.
	/// </summary>
	static void Controls(Component panel, params string[] radioGroups)
	{
		Type[] kinds = { typeof(UIButton), typeof(UIRadioBtn), typeof(UIStateToggleBtn), typeof(PackedSprite), typeof(SimpleSprite) };
		foreach (FieldInfo f in panel.GetType().GetFields())
		{
			Type type = f.FieldType;
			if (f.GetValue(panel) != null)
				continue;
			if (type.IsArray)
				f.SetValue(panel, Array.CreateInstance(type.GetElementType(), 0));
			else if (type == typeof(GameObject))
				f.SetValue(panel, Node(f.Name, panel.transform));
			else if (type == typeof(FT_Text))
				f.SetValue(panel, Text(f.Name, panel.transform));
			else if (Array.IndexOf(kinds, type) >= 0)
			{
				int group = Array.FindIndex(radioGroups, g => f.Name.StartsWith(g)) + 1;
				Transform parent = group == 0 ? panel.transform : panel.transform.Find(radioGroups[group - 1]) ?? Node(radioGroups[group - 1], panel.transform).transform;
				Component control = Node(f.Name, parent).AddComponent(type);
				if (control is UIRadioBtn radio)
					radio.radioGroup = group;
				f.SetValue(panel, control);
			}
		}
	}

	/// <summary>
	/// A contents screen's panel of the kind (its slide played by its EZAnimate).
	/// </summary>
	static T MenuContents<T>(GlobalEnum.ContentsSub kind, Transform parent) where T : MenuContentsBase
	{
		GameObject go = Node(kind + "Contents", parent);
		go.AddComponent<EZAnimate>();
		var contents = go.AddComponent<T>();
		contents.m_Contents = kind;
		return contents;
	}

	/// <summary>
	/// My Info as the contents screen holds it: the account (profile, grade, SNS tabs), the
	/// inventory (its song list and ticket page) and the weekly recipe.
	/// </summary>
	static MyInfoContents MyInfo(Transform parent)
	{
		var info = MenuContents<MyInfoContents>(GlobalEnum.ContentsSub.MyInfo, parent);
		GameObject go = info.gameObject;
		var account = info.m_Account = Add<MyAccountContents>("Account", go.transform);
		account.m_MyAccountProfile = Profile(account.transform);
		Controls(account.m_MyAccountState = Add<MyAccountState>("State", account.transform));
		Controls(account.m_MyAccountSNS = Add<MyAccountSNS>("SNS", account.transform));
		Controls(account);
		var inventory = info.m_Inventory = Add<MyInventory>("Inventory", go.transform);
		GameObject list = Node("musicList", inventory.transform);
		list.AddComponent<UISlideList>().viewableArea = new Vector2(400f, 400f);
		Controls(inventory.m_MusicListForPurchase = list.AddComponent<InventoryMusicList>());
		Controls(inventory);
		info.m_WeeklyRecipe = Add<WeeklyRecipe>("WeeklyRecipe", go.transform);
		return info;
	}

	/// <summary>
	/// The options as the contents screen holds them: the setup, optimize (preset, play and UI
	/// pages) and about pages.
	/// </summary>
	static OptionContents Option(Transform parent)
	{
		var option = MenuContents<OptionContents>(GlobalEnum.ContentsSub.Option, parent);
		GameObject go = option.gameObject;
		Controls(option.m_SetupContents = Add<SetupContents>("Setup", go.transform), "m_btnDisplay", "m_btnMotion");
		OptimizeContents optimize = option.m_OptimizeContents = Add<OptimizeContents>("Optimize", go.transform);
		Controls(optimize.m_OptimizeUI = Add<OptimizeUI>("UI", optimize.transform), "m_btnAnimation", "m_btnMusiclist");
		Controls(optimize, "m_btnEffect", "m_btnImage", "m_btnVibration", "m_btnSFX");
		Controls(option.m_AboutContents = Add<AboutContents>("About", go.transform));
		return option;
	}

	/// <summary>
	/// The contents screen: the contents control (its menus shown with the screen) with My Info and
	/// the options.
	/// </summary>
	static GUI_MainContents MainContents()
	{
		var screen = Add<GUI_MainContents>("MainContents", null);
		ContentsControl control = screen.m_ContentsControl = MusicListScene.Control(screen.transform);
		control.m_MenuContents.Add(MyInfo(control.transform));
		control.m_MenuContents.Add(Option(control.transform));
		screen.m_GUIObjects = new[]
		{
			new GUIBehaviour.GUIObjectData { GameObj = control.m_MainMenu.gameObject },
			new GUIBehaviour.GUIObjectData { GameObj = control.m_SubMenu.gameObject },
		};
		return screen;
	}

	static ImageLoader Image(string name, Transform parent)
	{
		GameObject go = Node(name, parent);
		go.AddComponent<SimpleSprite>();
		var image = go.AddComponent<ImageLoader>();
		image.m_Loading = Add<PackedSprite>("loading", go.transform);
		image.m_ProgressText = Text("progress", go.transform);
		return image;
	}

	static ProgressControl Progress(string name, Transform parent)
	{
		var progress = Add<ProgressControl>(name, parent);
		progress.m_Gauge = Add<PackedSprite>("gauge", progress.transform);
		return progress;
	}

	static GUI_Home Home(Transform parent)
	{
		var home = Add<GUI_Home>("Home", parent);
		HomeButton myInfo = MusicListScene.Button<HomeButton>("myInfo", home.transform);
		myInfo.m_Menu = GlobalEnum.HomeSub.MyInfo;
		home.m_GUIObjects = new[] { new GUIBehaviour.GUIObjectData { GameObj = myInfo.gameObject } };
		var preview = Add<MissionPreview>("mission", home.transform);
		Transform p = preview.transform;
		preview.m_MissionProgress = Progress("missionProgress", p);
		preview.m_TimeProgress = Progress("timeProgress", p);
		preview.m_MissionComplete = Add<SimpleSprite>("complete", p);
		preview.m_RewardImage = Image("reward", p);
		preview.m_MissionRemainTime = Text("remain", p);
		preview.m_MissionPercent = Text("percent", p);
		preview.m_HaveNotMissionImg = Add<SimpleSprite>("noMission", p);
		preview.m_HaveNotMissionText = Add<PackedSprite>("noMissionText", p);
		home.m_MissionPreview = preview;

		var refresh = Add<Popup_Alert_Mission>("refreshMission", home.transform);
		Transform r = refresh.transform;
		refresh.m_accept = Add<UIButton>("accept", r);
		refresh.m_DescriptionText = Text("description", r);
		refresh.m_AmountText = Text("amount", r);
		refresh.m_MissionTimeLength = Text("time", r);
		refresh.m_acceptText = Text("acceptText", r);
		refresh.m_popupBG = Effect(Node("background", r));
		refresh.m_MissionItemImageLoader = new ImageLoader[MissionData.SLOT_COUNT];
		refresh.m_MissionItemCountText = new FT_Text[MissionData.SLOT_COUNT];
		for (int i = 0; i < MissionData.SLOT_COUNT; ++i)
		{
			refresh.m_MissionItemImageLoader[i] = Image("item" + i, r);
			refresh.m_MissionItemCountText[i] = Text("count" + i, r);
		}
		refresh.m_MissionReward = Image("missionReward", r);
		refresh.m_objPopup = Node("popup", r);
		home.m_RefreshMission = refresh;
		return home;
	}

	static MyAccountProfile Profile(Transform parent)
	{
		var profile = Add<MyAccountProfile>("Profile", parent);
		Transform p = profile.transform;
		profile.m_txtGameVersion = Text("version", p);
		profile.m_NicknameText = Text("nickname", p);
		profile.m_EmailText = Text("email", p);
		profile.m_Gameversion = Text("gameVersion", p);
		profile.m_ClassIcon = Add<SimpleSprite>("classIcon", p);
		profile.m_ClassNameFiled = Node("className", p);
		profile.m_ClassText = Text("classText", p);
		profile.m_formalUserDescription = Text("formalDescription", p);
		profile.m_Logout = Add<UIButton>("logout", p);
		profile.m_ChangeFormalUser = Add<UIButton>("changeFormal", p);
		profile.m_textUserStateChange = Text("stateChange", p);
		var cash = Add<CashPanel>("cash", p);
		cash.m_Coin = Text("coin", cash.transform);
		cash.m_Coin.gameObject.AddComponent<FT_SlideBoard>();
		cash.m_Gem = Text("gem", cash.transform);
		cash.m_CoinRechargeTimer = Add<CoinRechargeTimer>("timer", cash.transform);
		cash.m_CoinRechargeTimer.mCoinPrgBack = Add<PackedSprite>("back", cash.m_CoinRechargeTimer.transform);
		cash.m_CoinRechargeTimer.mCoinPrgGage = Add<PackedSprite>("gauge", cash.m_CoinRechargeTimer.transform);
		cash.m_CoinRechargeTimer.mMaxCoinText = Text("max", cash.m_CoinRechargeTimer.transform);
		profile.m_PointGemPanel = cash;
		profile.m_objEmailField = Node("emailField", p);
		profile.m_objEmailLabel = Node("emailLabel", p);
		return profile;
	}

	/// <summary>
	/// The exit popup the back key opens: its panel (input block, quit and stay buttons, which
	/// name their handlers) comes on as the popup is shown.
	/// </summary>
	static GUI_Exit Exit()
	{
		var exit = Add<GUI_Exit>("GUI_Exit", null);
		GameObject panel = Node("panel", exit.transform);
		exit.blockInput = Node("block", panel.transform);
		foreach (string handler in new[] { "OnClickedOk", "OnClickedCancel" })
		{
			var button = Add<UIButton>(handler, panel.transform);
			button.scriptWithMethodToInvoke = exit;
			button.methodToInvoke = handler;
		}
		exit.m_GUIObjects = new[] { new GUIBehaviour.GUIObjectData { GameObj = panel } };
		return exit;
	}

	/// <summary>
	/// The phone's back key, as the phone reports it (a message to the system plug-in's object).
	/// </summary>
	public static void BackKey()
	{
		GameObject.Find("PBNSystemResult").SendMessage("TriggerDeviceKeyPressed", "KEYCODE_BACK");
		Frame();
	}

	static void Activate(Transform t, params Transform[] skip)
	{
		if (Array.IndexOf(skip, t) >= 0)
			return;
		t.gameObject.active = true;
		foreach (Transform child in t)
			Activate(child, skip);
	}

	/// <summary>
	/// Builds the scene; its objects wake together as a loaded scene's do, and GUI_Main opens the
	/// screen GlobalData names last (the title at the start).
	/// </summary>
	public static ScreenScene Open()
	{
		Screen.SetResolution(960, 640, true);
		var scene = s_Open = new ScreenScene();

		// The particle prefab the home and contents screens play.
		UnityEngine.Resources.Prefabs["_Prefabs/Particle"] = Add<MBParticleSystem>("Particle", null).gameObject;

		var camera = Add<Camera>("Main Camera", null);
		camera.gameObject.tag = "MainCamera";
		camera.gameObject.AddComponent<EZCamera>();
		camera.gameObject.active = true;
		// The text manager with a DejaVu font as the language font, and the material manager.
		var text = Add<FT_Manager>("FT_Manager", null);
		var font = new TextAsset(File.ReadAllBytes("/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf")) { name = "DejaVuSans" };
		text.m_DefaultLanguageData = new FT_Manager.LanguageSpecificData { font = font, language = LocalizeType.English };
		text.m_LanguageSpecificDatas = new FT_Manager.LanguageSpecificData[0];
		text.m_DefaultMaterial = new Material(Shader.Find("FreeType/FT Shader")) { mainTexture = new Texture2D(2, 2) };
		text.m_DefaultStaticMaterial = new Material(Shader.Find("FreeType/FT Shader")) { mainTexture = new Texture2D(2, 2) };
		text.gameObject.active = true;
		FT_Manager.ClearTexts();
		Add<MaterialManager>("MaterialManager", null).gameObject.active = true;
		var audio = Add<PB_Audio>("PB_Audio", null);
		var keyboard = Add<PBN_Keyboard>("PBNKeyboardResult", null);
		var system = Add<PBN_System>("PBNSystemResult", null);
		UnityEngine.Resources.Prefabs["_Prefabs/_Android/GUI_Exit"] = Exit().gameObject;

		scene.main = Add<GUI_Main>("GUI_Main", null);
		GUI_Main main = scene.main;
		Transform m = main.transform;
		main.BlockInputObject = Add<SimpleSprite>("BlockInput", m);
		main.m_BlockInputIndicator = Add<PackedSprite>("indicator", m);
		// The splash fades in and out (0.3 s each) while the next screen is made.
		main.Splash = Node("Splash", m);
		main.Splash.AddComponent<SimpleSprite>();
		var splash = main.Splash.AddComponent<EZAnimate>();
		splash.transitions = new[] { new EZTransition("GUISplashShow"), new EZTransition("GUISplashHide") };
		foreach (EZTransition t in splash.transitions)
			t.AddElement(EZAnimation.ANIM_TYPE.Alpha).duration = 0.3f;
		main.m_MusicLoading = Add<MusicLoading>("MusicLoading", m);
		var notice = main.m_homeNotice = Add<HomeNotice>("HomeNotice", m);
		notice.m_ImageLoader = Image("image", notice.transform);
		notice.m_btnInput = Add<UIButton>("input", notice.transform);
		notice.m_btnLeft = Add<UIButton>("left", notice.transform);
		notice.m_btnRight = Add<UIButton>("right", notice.transform);
		notice.m_btnclose = Add<UIButton>("close", notice.transform);
		notice.m_checkImg = Node("checkImage", notice.transform);
		notice.m_check = Toggle("check", notice.transform);

		var navigator = Node("Navigator", m);
		navigator.AddComponent<SimpleSprite>();
		navigator.AddComponent<EZAnimate>();
		var navi = navigator.AddComponent<Navigator>();
		navi.m_UseDefaultMaterialText = Text("text", navigator.transform);
		navi.m_TextObject = Node("textPosition", navigator.transform);
		main.NavigatorObject = navigator;

		var background = Add<Background>("Background", m);
		background.m_DecoBackground = new PackedSprite[0];
		background.m_Background = Add<PackedSprite>("background", background.transform);
		background.m_ChristmasBackground = Add<PackedSprite>("christmas", background.transform);
		background.m_BackgroundAnimationObject = Node("animation", background.transform);
		main.m_BackgroundScript = background;

		// The pool of the inventory's song tiles and its tile prefab.
		var tile = Add<UIButton>("InventoryTile", null);
		var owned = tile.gameObject.AddComponent<CollectionSingleAlbum>();
		owned.m_ImageLoader = Image("image", tile.transform);
		owned.m_TitleText = Text("title", tile.transform);
		owned.m_UsableText = Text("count", tile.transform);
		UnityEngine.Resources.Prefabs["_Prefabs/InventoryTile"] = tile.gameObject;
		main.m_InventoryMusicListPool = Add<InventoryMusicListPool>("InventoryPool", m);
		main.m_InventoryMusicListPool.m_MusicPrefabName = "InventoryTile";

		main.m_PopupControl = Add<PopupControl>("Popups", m);
		main.m_PopupControl.m_PopupBackgroundPrefabName = "PopupBackground";
		main.m_PopupControl.m_PopupContents = PopupPrefabs();

		// The screens the scene holds, and their prefabs, from which GUI_Main makes a screen again
		// when it comes back (a screen left is destroyed).
		scene.m_FirstTitle = Title(m);
		main.m_GUIObjects.Add(scene.m_FirstTitle.gameObject);
		main.m_GUIObjects.Add(Home(m).gameObject);
		UnityEngine.Resources.Prefabs["_Prefabs/MainMenu/Title"] = Title(null).gameObject;
		UnityEngine.Resources.Prefabs["_Prefabs/MainMenu/Home"] = Home(null).gameObject;
		UnityEngine.Resources.Prefabs["_Prefabs/MainMenu/MainContents"] = Host.MakePrefab(MainContents().gameObject);
		UnityEngine.Resources.Prefabs["_Prefabs/Tutorial_Title"] = Host.MakePrefab(TitleTutorial().gameObject);
		Controls(Add<TouchTip>("TouchTip", m));
		scene.profile = Profile(m);

		foreach (Component c in new Component[] { audio, keyboard, system })
			c.gameObject.active = true;
		// The screens come on when GUI_Main shows them.
		Activate(m, main.m_MusicLoading.transform, main.m_homeNotice.transform, scene.profile.transform,
			main.m_GUIObjects[0].transform, main.m_GUIObjects[1].transform);
		return scene;
	}
}
