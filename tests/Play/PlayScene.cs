// The play scene as the project's scene and prefabs held it (they are not written): GUI_GamePlay
// with its GamePlayManager, NoteManager and O2Input, the note renderer and common UI prefabs, the
// chip prefabs, the pause popup, and a small JamXML chart. A test logs in to the server stand-in (TestServer,
// in-process), builds the scene and runs frames; the song starts through GUI_GamePlay's
// start-cost check.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Serialization;
using BRIVONOR;
using ServerStandIn;
using UnityEngine;
using Xunit;

public class PlayScene
{
	public const int Keys = 4;
	public const int LongLane = 3;
	/// Judgement windows of the scene's NoteManager, in seconds.
	public const float Excellent = 0.05f, Good = 0.1f, Miss = 0.2f;

	public GamePlayManager manager;
	public NoteManager notes;
	public O2Input input;
	public UIButton chipButton;

	/// <summary>
	/// A note of the chart at a time in tunes (tune + grid).
	/// </summary>
	public static O2NoteInfo Note(float time, ENOTETYPE type = ENOTETYPE.eTYPE_NOTE)
	{
		return new O2NoteInfo { nTune = (int)time, fGrid = time - (int)time, nType = (int)type, fData = 1f, fVolume = 1f };
	}

	/// <summary>
	/// The chart: tempo and speed lanes, four key lanes (Easy, 4 keys) with the given single notes
	/// and one long note on LongLane (a segment every quarter tune), and the sound list. Every
	/// lane has a note, as the chart format always gives; with music, a sound lane starts the song's
	/// sound at its beginning.
	/// </summary>
	public static string Chart(float[][] singles, float longStart, float longEnd, int bpm, bool music = false)
	{
		var tracks = new List<O2Track>();
		tracks.Add(new O2Track { nType = (int)ENOTECHANNEL.eCHANNEL_TEMPO, noteInfo = new[] { new O2NoteInfo { fData = bpm } } });
		tracks.Add(new O2Track { nType = (int)ENOTECHANNEL.eCHANNEL_SPEED, noteInfo = new[] { new O2NoteInfo { fData = 1f } } });
		// The song's music: its sound starts at the beginning.
		if (music)
			tracks.Add(new O2Track { nType = (int)ENOTECHANNEL.eCHANNEL_AUTO, noteInfo = new[] { Note(0f, ENOTETYPE.eTYPE_PLAY_BGM), Note(7f, ENOTETYPE.eTYPE_PLAY_SOUND_END) } });
		for (int lane = 0; lane < Keys; ++lane)
		{
			var lst = new List<O2NoteInfo>();
			foreach (float t in singles[lane])
				lst.Add(Note(t));
			if (lane == LongLane)
			{
				lst.Add(Note(longStart, ENOTETYPE.eTYPE_LONGNOTESTART));
				for (float t = longStart + 0.25f; t < longEnd; t += 0.25f)
					lst.Add(Note(t, ENOTETYPE.eTYPE_LONGNOTE));
				lst.Add(Note(longEnd, ENOTETYPE.eTYPE_LONGNOTEEND));
			}
			lst.Sort((a, b) => a.CompareTo(b));
			tracks.Add(new O2Track { nType = (int)ENOTECHANNEL.eCHANNEL_NOTE, noteInfo = lst.ToArray() });
		}
		var mode = new O2Mode { nBeat = 4, nNumBeat = 4, nGrid = 192, nDifficuty = 0, nKeyCount = Keys, nNumTune = 8, trackInfo = tracks.ToArray() };
		var jam = new JamXML { fVersion = 1f, modeInfo = new[] { mode }, audioInfo = new[] { new O2AudioXML { nIdx = 1, strFileName = "bgm.ogg" } } };
		var writer = new StringWriter();
		new XmlSerializer(typeof(JamXML)).Serialize(writer, jam);
		return writer.ToString();
	}

	/// <summary>
	/// The server stand-in and a guest logged in on the game server (the title's way), with a new
	/// player's coins and gems (or the gems given).
	/// </summary>
	public static void LogIn(long gems = -1)
	{
		UnityEngine.Resources.Root = TestServer.RepoPath("Resources");
		// The save file and PlayerPrefs go there; a test before may have removed the folder.
		Directory.CreateDirectory(Application.persistentDataPath);
		// The start scene's application object (it lives across scenes) with its margin prefab and
		// its scene list.
		var margin = Add<SimpleSprite>("ScreenMargin", null);
		UnityEngine.Resources.Prefabs["_Prefabs/ScreenMargin"] = margin.gameObject;
		var app = Add<_O2JamU_Application>("_O2JamU_Application", null);
		app.identifier = ApplicationIdentifier.Editor;
		app.m_ScreenMarginPrefabName = "ScreenMargin";
		app.m_SceneInfos = new[]
		{
			new SceneInfo { SceneType = GlobalEnum.LoadScene.Empty, SceneName = "Empty" },
			new SceneInfo { SceneType = GlobalEnum.LoadScene.GUI, SceneName = "GUI" },
			new SceneInfo { SceneType = GlobalEnum.LoadScene.Play, SceneName = "Play" },
		};
		app.gameObject.active = true;
		StandInServer server = TestServer.Get();
		Network.Instance.DisconnectTo(ServerType.GameServer);
		Network.Instance.DisconnectTo(ServerType.LoginServer);
		GlobalData.Instance.TryFormal = false;
		GlobalData.Instance.CurrentLoginType = GlobalEnum.LoginType.GuestLogin;
		NetworkHandler.Instance.OnServerDisconnectedHandler = null;
		ConnectAndLogIn();
		// A play costs a coin and its chips gems: the guest the tests share starts each with the
		// same purse on both sides.
		lock (server)
		{
			Player p = server.players.Find(x => x.userIndex == NetworkData.Instance.UserIndex);
			NetworkData.Instance.Coin = p.coin = server.catalogue.maxCoin;
			NetworkData.Instance.GEM = p.gem = gems < 0 ? server.catalogue.newGem : gems;
		}
	}

	/// <summary>
	/// Connects to the login server, logs in as GlobalData says once connected, as the title
	/// does, and waits for the game server connection.
	/// </summary>
	public static void ConnectAndLogIn()
	{
		NetworkHandler.Instance.OnServerConnectedHandler = server => { if (server == ServerType.LoginServer) Network.Instance.Login(); };
		NetworkHandler.Instance.ConnectToServer(ServerType.LoginServer);
		DateTime end = DateTime.Now.AddSeconds(10);
		while (!Network.Instance.get_GameServer.Connected && DateTime.Now < end)
		{
			Network.Instance.UpdateNetwork();
			Thread.Sleep(5);
		}
		Assert.True(Network.Instance.get_GameServer.Connected, "not logged in");
		NetworkHandler.Instance.OnServerConnectedHandler = null;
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

	public static bool RunUntil(Func<bool> condition, int maxFrames = 2000)
	{
		for (int i = 0; i < maxFrames && !condition(); ++i)
			Frame();
		return condition();
	}

	static GameObject Node(string name, Transform parent = null)
	{
		var go = new GameObject(name);
		go.active = false;
		if (parent != null)
			go.transform.parent = parent;
		return go;
	}

	static T Add<T>(string name, Transform parent) where T : Component
	{
		GameObject go = Node(name, parent);
		// A sprite is drawn with its material, which the editor had set.
		if (typeof(SpriteRoot).IsAssignableFrom(typeof(T)))
			go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Sprite")) { name = name };
		return go.AddComponent<T>();
	}

	static T[] Many<T>(string name, int count, Transform parent) where T : Component
	{
		var list = new T[count];
		for (int i = 0; i < count; ++i)
			list[i] = Add<T>(name + i, parent);
		return list;
	}

	static FT_Text Text(string name, Transform parent)
	{
		GameObject go = Node(name, parent);
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>();
		var text = go.AddComponent<FT_Text>();
		text.m_LanguageData = new FT_Text.LanguageSpecificData();
		return text;
	}

	static JamcomboProgress Gauge(string name, Transform parent)
	{
		var gauge = Add<JamcomboProgress>(name, parent);
		gauge.m_startPos = Node("start", gauge.transform).transform;
		gauge.m_left = Add<SimpleSprite>("left", gauge.transform);
		gauge.m_right = Add<SimpleSprite>("right", gauge.transform);
		gauge.m_center = Add<SimpleSprite>("center", gauge.transform);
		gauge.m_jamEffect = Add<Animation>("effect", gauge.transform);
		gauge.m_jamEffect.gameObject.AddComponent<MeshRenderer>();
		return gauge;
	}

	static EZAnimate Effect(string name, Transform parent)
	{
		var ani = Add<EZAnimate>(name, parent);
		ani.transitions = new[] { new EZTransition("Play") };
		return ani;
	}

	/// <summary>
	/// The note renderer (landscape, four lanes) with its common UI, as their prefabs held them.
	/// </summary>
	static void RendererPrefabs()
	{
		var renderer = Add<NoteRenderer>("NoteRenderer_4", null);
		Transform root = renderer.transform;
		renderer.m_IsLandscape = true;
		renderer.m_fStartScale = 0.5f;
		renderer.m_strCommonUIPrefab = "CommonUI";
		renderer.m_strPerfectPrefab = "Perfect";
		renderer.m_strGameOverPrefab = "GameOver";
		renderer.m_perfactMaterial = new Material(Shader.Find("Perfect")) { name = "perfect" };
		renderer.m_gameOverMaterial = new Material(Shader.Find("GameOver")) { name = "gameover" };
		renderer.m_bitEffect = new[] { Add<Animation>("bit", root) };
		renderer.m_NoteLine = Many<PackedSprite>("line", Keys, root);
		renderer.m_effect = Many<PackedSprite>("effect", Keys, root);
		Transform pool = Node("notes", root).transform;
		renderer.m_note = Add<PackedSprite>("note", pool).gameObject;
		renderer.m_start = new Transform[Keys];
		renderer.m_end = new Transform[Keys];
		renderer.m_checkLine = new Transform[Keys];
		renderer.m_LongNote = new GameObject[Keys];
		renderer.m_LongNoteStart = new GameObject[Keys];
		renderer.m_LongNoteEnd = new GameObject[Keys];
		for (int i = 0; i < Keys; ++i)
		{
			renderer.m_start[i] = Node("start" + i, root).transform;
			renderer.m_start[i].localPosition = new Vector3(i * 60f, 400f, 0f);
			renderer.m_end[i] = Node("end" + i, root).transform;
			renderer.m_end[i].localPosition = new Vector3(i * 60f, 0f, 0f);
			renderer.m_checkLine[i] = Node("check" + i, root).transform;
			renderer.m_checkLine[i].localPosition = new Vector3(i * 60f, 50f, 0f);
			var body = Add<SimpleSprite>("long" + i, pool);
			body.width = 40f;
			body.height = 40f;
			renderer.m_LongNote[i] = body.gameObject;
			renderer.m_LongNoteStart[i] = Add<PackedSprite>("longStart" + i, pool).gameObject;
			renderer.m_LongNoteEnd[i] = Add<PackedSprite>("longEnd" + i, pool).gameObject;
		}
		UnityEngine.Resources.Prefabs["NotePrefabs/NoteRenderer_4"] = renderer.gameObject;

		var ui = Add<GameCommonUI>("CommonUI", null);
		Transform u = ui.transform;
		ui.m_touch = Add<UIButton>("touch", u);
		Node("image", ui.m_touch.transform);
		ui.m_shake = Add<UIButton>("shake", u);
		Node("image", ui.m_shake.transform);
		ui.m_DemoIcon = Add<PackedSprite>("demo", u);
		ui.m_DemoText = Text("demoText", u);
		ui.m_MusicTitle = Text("title", u);
		ui.m_ready = Add<PackedSprite>("ready", u);
		ui.m_readyNum = Add<PackedSprite>("readyNum", u);
		ui.m_screenEffect = Effect("screenEffect", u);
		ui.m_backGround = Add<SimpleSprite>("background", u);
		ui.m_jamComboEffect = Add<Animation>("jamEffect", u);
		ui.m_jamComboEffectNum = Add<PackedSprite>("jamNum", u);
		ui.m_jamComboEffectString = Add<PackedSprite>("jamString", u);
		ui.m_jamComboKeepEffect = Add<Animation>("jamKeep", u);
		ui.m_comboGage = new[] { Gauge("jam1", u), Gauge("jam2", u) };
		ui.m_comboState = new[] { Node("state1", u), Node("state2", u) };
		ui.m_lifeGauge = Gauge("life", u);
		ui.m_objJudgment = Add<PackedSprite>("judgment", u);
		ui.m_objJudgment.gameObject.AddComponent<Animation>();
		ui.m_excellentComboNum = new PackedSprite[6];
		ui.m_goodComboNum = new PackedSprite[6];
		for (int i = 0; i < 6; ++i)
		{
			ui.m_excellentComboNum[i] = Add<PackedSprite>("num", Node("excellent" + i, u).transform);
			ui.m_excellentComboNum[i].gameObject.AddComponent<Animation>();
			ui.m_goodComboNum[i] = Add<PackedSprite>("num", Node("good" + i, u).transform);
			ui.m_goodComboNum[i].gameObject.AddComponent<Animation>();
		}
		ui.m_scoreNum = Many<PackedSprite>("score", 6, u);
		ui.m_missGage = Add<Animation>("missGage", u);
		ui.m_missGage.gameObject.AddComponent<MeshRenderer>();
		ui.m_pauseBtn = Add<UIButton>("pause", u);
		ui.m_pauseBtn.methodToInvoke = "PauseButtonDown";
		ui.m_missComboNum = Add<PackedSprite>("missNum", u);
		ui.m_missCombo = Add<Animation>("missCombo", u);
		ui.m_objChipSocket = new GameObject[6];
		for (int i = 0; i < 6; ++i)
			ui.m_objChipSocket[i] = Node("socket" + i, u);
		ui.m_icnChipAcitve = Add<PackedSprite>("iconActive", u);
		ui.m_icnChipPassive = Add<PackedSprite>("iconPassive", u);
		ui.m_icnChipPattern = Add<PackedSprite>("iconPattern", u);
		ui.m_btnChip = Add<UIButton>("chip", u);
		ui.m_danger = new GameObject[0];
		UnityEngine.Resources.Prefabs["NotePrefabs/CommonUI"] = ui.gameObject;
	}

	/// <summary>
	/// The chip prefabs' names of their parts' prefabs and sound, by field.
	/// </summary>
	static readonly Dictionary<string, string> ChipParts = new Dictionary<string, string>
	{
		{ "CHIP_RESOURCE_FLASH", "Flash" }, { "CHIP_RESOURCE_TIMER", "Timer" }, { "CHIP_RESOURCE_TIMER_FLASH", "TimerFlash" },
		{ "CHIP_RESOURCE_NUMBER", "Number" }, { "m_strActiveNumberPrefab", "Number" }, { "CHIP_RESOURCE_CHECK_L", "Check" },
		{ "CHIP_RESOURCE_COOLDOWN", "CoolDown" }, { "m_strCoolDownPrefab", "CoolDown" }, { "CHIP_RESOURCE_EFFECT_L", "ExplosionEffect" },
		{ "m_strLandscapePrefab", "FlashBackEffect" }, { "CHIP_RESOURCE_SOUND", "chip" },
	};

	static void Prefab(Component part)
	{
		UnityEngine.Resources.Prefabs["_Prefabs/_CHIP/" + part.name] = part.gameObject;
	}

	/// <summary>
	/// The chips' prefabs (the none chip; each chip class under its slot's name, with the names of
	/// the parts it shows) and their parts: the flashes, MissCare's and RelieveJuddge's timer, the
	/// count, RelieveJuddge's check mark, Explosion's and FlashBack's effects and cool-down.
	/// </summary>
	static void ChipPrefabs()
	{
		Prefab(Add<ChipNone>("chip_NONE", null));
		var chips = new[]
		{
			("active_MissCare", typeof(ChipMissCare)), ("active_LifeRecovery", typeof(ChipLifeRecovery)), ("active_Explosion", typeof(ChipExplosion)),
			("active_FlashBack", typeof(ChipFlashBack)), ("active_RelieveJuddge", typeof(ChipRelieveJuddge)), ("passive_Medicine", typeof(ChipMedicine)),
			("passive_JamTime", typeof(ChipJamTime)), ("passive_LiteShield", typeof(ChipLiteShield)), ("passive_OneTouch", typeof(ChipOneTouch)),
			("pattern_Mirror", typeof(ChipMirror)), ("pattern_Random", typeof(ChipRandom)), ("pattern_SuperRandom", typeof(ChipSuperRandom)),
			("pattern_BigPattern", typeof(ChipBigPattern)),
		};
		foreach ((string name, Type type) in chips)
		{
			Component chip = Node(name).AddComponent(type);
			foreach (FieldInfo f in type.GetFields())
				if (ChipParts.ContainsKey(f.Name))
					f.SetValue(chip, ChipParts[f.Name]);
			Prefab(chip);
		}

		Prefab(Effect("Flash", null));
		Prefab(Effect("TimerFlash", null));
		var timer = Add<ChipInGameTimer>("Timer", null);
		timer.m_imgGauge = Add<SimpleSprite>("gauge", timer.transform);
		Prefab(timer);
		Prefab(Add<PackedSprite>("Number", null));
		Prefab(Add<PackedSprite>("Check", null));
		Prefab(ResultScene.Build<Effect_Explosion>("ExplosionEffect"));
		Prefab(ResultScene.Build<Effect_FlashBack>("FlashBackEffect"));
		Prefab(ResultScene.Build<ChipInGameCoolDown>("CoolDown"));
	}

	/// <summary>
	/// The alert popup GUI_GamePlay shows (its m_alertPrefabName under NotePrefabs).
	/// </summary>
	static void AlertPrefab()
	{
		var alert = Add<GUI_Alert>("Alert", null);
		Transform a = alert.transform;
		alert.m_Close = Add<UIButton>("close", a);
		alert.m_accept = Add<UIButton>("accept", a);
		alert.m_ok = Add<UIButton>("ok", a);
		alert.m_cancel = Add<UIButton>("cancel", a);
		alert.m_title = Text("title", a);
		alert.m_text1 = Text("text1", a);
		alert.m_text2 = Text("text2", a);
		alert.m_okText = Text("okText", a);
		alert.m_acceptText = Text("acceptText", a);
		alert.m_cancelText = Text("cancelText", a);
		alert.m_popupBG = Effect("background", a);
		alert.m_objPopup = Node("popup", a);
		UnityEngine.Resources.Prefabs["NotePrefabs/Alert"] = alert.gameObject;
	}

	/// <summary>
	/// The pause popup GamePlayManager opens (its m_pausePrefab under NotePrefabs) with its speed
	/// setting and sync panels; the Next button's first child is its label.
	/// </summary>
	static void PausePrefab()
	{
		var pause = ResultScene.Build<GUI_PausePopup>("Pause");
		Node("label", pause.NextBtn.transform);
		ResultScene.Prefab("NotePrefabs/Pause", pause);
	}

	/// <summary>
	/// Chooses the song (its catalogue entry and the loaded chart with one sound; the songs after
	/// it in an album play) and builds the play scene; its objects wake together as a loaded
	/// scene's do, and GUI_GamePlay starts the song.
	/// </summary>
	public static PlayScene Open(int musicIdx, string chart, params int[] nextInAlbum)
	{
		Screen.SetResolution(960, 640, true);
		GlobalData global = GlobalData.Instance;
		global.OptionKey = GlobalEnum.KEYSELECT.Key_4;
		global.OptionDifficulty = GlobalEnum.DIFFICULTY.Easy;
		global.OptionSpeed = 1;
		global.OptionSFX = false;
		global.OptionEffect = false;
		global.IsDemoPlay = false;
		global.ModifyJudgmentTime = GlobalData.defaultSync;
		// The home screen turns the life gauge on from the server's game settings once the player's
		// level reaches it.
		NetworkData.Instance.isUseLifeGauge = true;

		NowPlayData playData = global.g_NowPlayData;
		playData.Clear();
		var songs = new List<_GetMusicInfobyAlbumIDX>();
		foreach (int idx in new[] { musicIdx }.Concat(nextInAlbum))
			songs.Add(new _GetMusicInfobyAlbumIDX { music_idx = idx, title = "song", level = 1 });
		playData.SavePlayData(songs, 0, 1);
		playData.is_album_play = nextInAlbum.Length > 0;
		playData.PlayClone(new NowPlayData(chart, new Dictionary<string, AudioClip> { { "bgm.ogg", new AudioClip { name = "bgm", length = 10f } } }));

		RendererPrefabs();
		ChipPrefabs();
		AlertPrefab();
		PausePrefab();

		var scene = new PlayScene();
		var all = new List<GameObject>();

		var camera = Add<Camera>("Main Camera", null);
		camera.gameObject.tag = "MainCamera";
		camera.orthographic = true;
		camera.orthographicSize = 320f;
		all.Add(camera.gameObject);
		all.Add(Add<PB_Audio>("PB_Audio", null).gameObject);

		scene.notes = Add<NoteManager>("NoteManager", null);
		scene.notes.m_fExcellent = Excellent;
		scene.notes.m_fGood = Good;
		scene.notes.m_fMiss = Miss;
		all.Add(scene.notes.gameObject);

		scene.input = Add<O2Input>("O2Input", null);
		scene.input.m_nMaxKeyNum = Keys;
		scene.input.m_touch = new GameObject[Keys];
		scene.input.m_size = new Vector2[Keys];
		for (int i = 0; i < Keys; ++i)
		{
			scene.input.m_touch[i] = Node("key" + i, scene.input.transform);
			scene.input.m_touch[i].transform.localPosition = new Vector3(-90f + i * 60f, -250f, 0f);
			scene.input.m_size[i] = new Vector2(60f, 100f);
		}
		all.Add(scene.input.gameObject);

		scene.manager = Add<GamePlayManager>("GamePlayManager", null);
		GamePlayManager m = scene.manager;
		m.m_landscapePrefabs = new[] { "NoteRenderer_1", "NoteRenderer_2", "NoteRenderer_3", "NoteRenderer_4", "NoteRenderer_5" };
		m.m_portraitPrefabs = m.m_landscapePrefabs;
		m.m_pausePrefab = "Pause";
		m.m_nExcellent = new[] { 100, 200, 300 };
		m.m_nGood = new[] { 50, 100, 150 };
		m.m_nLongExcellent = new[] { 10, 20, 30 };
		m.m_nLongGood = new[] { 5, 10, 15 };
		m.m_nPerfect = 1000;
		m.m_nComboBonus = 10;
		m.m_fJamGage = new[] { 2f, 2f };
		m.JAM_COMBO_TIME = 5f;
		m.m_200comboSoundName = new[] { "combo" };
		m.m_audioSource = new AudioSource[0];
		all.Add(m.gameObject);

		var gamePlay = Add<GUI_GamePlay>("GUI_GamePlay", null);
		gamePlay.m_gamePlayManager = m;
		gamePlay.m_BlockInput = Add<SimpleSprite>("BlockInput", gamePlay.transform).gameObject;
		gamePlay.m_resultPrefab = "Result";
		gamePlay.m_alertPrefabName = "Alert";
		all.Add(gamePlay.gameObject);
		all.Add(gamePlay.m_BlockInput);

		foreach (GameObject go in all)
			go.active = true;
		foreach (Transform key in scene.input.transform)
			key.gameObject.active = true;
		return scene;
	}

	/// <summary>
	/// Runs frames until the song's clock is running (the start-cost check answered and the
	/// count-down ended) and holds O2Input so the test sets the key states.
	/// </summary>
	public void RunToStart()
	{
		Assert.True(RunUntil(() => notes.BPM != null && notes.BPM.Play && notes.BPM.CurrentGrid > 0f), "the song did not start");
		input.Pause = true;
		chipButton = UnityEngine.Object.FindObjectOfType<GameCommonUI>().m_btnChip;
	}

	/// <summary>
	/// Runs frames until the song's clock reaches the time (in tunes), plus a delay in seconds.
	/// </summary>
	public void RunTo(float time, float secondsLate = 0f)
	{
		float target = time + secondsLate * notes.BPM.BPM - 0.5f * Host.FrameTime * notes.BPM.BPM;
		Assert.True(RunUntil(() => notes.BPM.CurrentGrid >= target), "clock stopped at " + notes.BPM.CurrentGrid);
	}

	/// <summary>
	/// Touches a key for this frame (DOWN), then lets it go (UP, NONE) or holds it (PRESS).
	/// </summary>
	public void Tap(int key, bool hold = false)
	{
		input.KeyState[key] = eINPUTSTATE.STATE_DOWN;
		Frame();
		if (hold)
		{
			input.KeyState[key] = eINPUTSTATE.STATE_PRESS;
			return;
		}
		Release(key);
	}

	public void Release(int key)
	{
		input.KeyState[key] = eINPUTSTATE.STATE_UP;
		Frame();
		input.KeyState[key] = eINPUTSTATE.STATE_NONE;
	}

	public void TapChip()
	{
		chipButton.OnInput(new POINTER_INFO { evt = POINTER_INFO.INPUT_EVENT.TAP });
	}

	/// <summary>
	/// Taps the pause button and returns the pause popup once it has started.
	/// </summary>
	public GUI_PausePopup Pause()
	{
		ResultScene.Tap(UnityEngine.Object.FindObjectOfType<GameCommonUI>().m_pauseBtn);
		Frame();
		return UnityEngine.Object.FindObjectOfType<GUI_PausePopup>();
	}
}
