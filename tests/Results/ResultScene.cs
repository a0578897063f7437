// The result screens as the project's prefabs held them (they are not written): a component on its
// own object whose empty inspector references get objects of their types, as the editor had them
// wired, and the play scene's GUI_GamePlay, which opens the result prefab. The server stand-in and
// the login are PlayScene's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public static class ResultScene
{
	/// <summary>
	/// Makes a T on its own (inactive) object and wires its inspector fields: strings are empty,
	/// empty arrays and lists of parts get four (or the count given by field name), and the parts
	/// of the project's own panels are wired in turn.
	/// </summary>
	public static T Build<T>(string name, params (string field, int count)[] counts) where T : Component
	{
		var go = new GameObject(name);
		go.active = false;
		T c = (T)Attach(go, typeof(T));
		Wire(c, 0, counts);
		return c;
	}

	/// <summary>
	/// Puts another component on the object of c (as the prefab had it).
	/// </summary>
	public static T With<T>(Component c) where T : Component
	{
		return c.gameObject.GetComponent<T>() ?? (T)Attach(c.gameObject, typeof(T));
	}

	/// <summary>
	/// The sprite's animations by name, as the editor set them up (and saved them built).
	/// </summary>
	public static void Anims(PackedSprite sprite, params string[] names)
	{
		sprite.textureAnimations = Array.ConvertAll(names, n => new TextureAnim(n));
		sprite.animations = new UVAnimation[names.Length];
		for (int i = 0; i < names.Length; ++i)
		{
			sprite.animations[i] = new UVAnimation();
			sprite.animations[i].SetAnim(sprite.textureAnimations[i], i);
		}
	}

	/// <summary>
	/// Registers the tree as the prefab under the Resources path.
	/// </summary>
	public static void Prefab(string path, Component root)
	{
		UnityEngine.Resources.Prefabs[path] = Host.MakePrefab(root.gameObject);
	}

	static Component Attach(GameObject go, Type type)
	{
		// The components the type requires come first, as the editor adds them.
		foreach (RequireComponent need in type.GetCustomAttributes(typeof(RequireComponent), true))
			if (go.GetComponent(need.m_Type0) == null)
				Attach(go, need.m_Type0.IsAbstract ? typeof(SimpleSprite) : need.m_Type0);
		// Sprites and texts draw with their renderer and material, which the editor had set.
		if ((typeof(SpriteRoot).IsAssignableFrom(type) || type == typeof(FT_Text)) && go.GetComponent<MeshRenderer>() == null)
		{
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Sprite")) { name = go.name };
		}
		Component c = go.AddComponent(type);
		if (c is FT_Text text)
			text.m_LanguageData = new FT_Text.LanguageSpecificData();
		return c;
	}

	static bool IsPart(Type t)
	{
		return t == typeof(GameObject) || (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && t != typeof(MonoBehaviour));
	}

	/// <summary>
	/// The project's panels are wired through; the library's controls, sprites and texts are leaves.
	/// </summary>
	static bool IsPanel(Type t)
	{
		return t.Assembly == typeof(GUIBehaviour).Assembly && !typeof(SpriteRoot).IsAssignableFrom(t) && !typeof(ControlBase).IsAssignableFrom(t)
			&& t != typeof(FT_Text) && t != typeof(UIScrollList) && t != typeof(SpriteText) && t != typeof(UIRollingText);
	}

	static object Part(Type t, string name, Transform parent, int depth)
	{
		var go = new GameObject(name);
		go.active = false;
		go.transform.parent = parent;
		if (t == typeof(GameObject))
			return go;
		if (t == typeof(Transform))
			return go.transform;
		Component c = Attach(go, t);
		if (depth < 3 && IsPanel(t))
			Wire(c, depth + 1);
		return c;
	}

	static void Wire(Component c, int depth, params (string field, int count)[] counts)
	{
		for (Type t = c.GetType(); t != null && t.Assembly == typeof(GUIBehaviour).Assembly; t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
					continue;
				Type ft = f.FieldType;
				object v = f.GetValue(c);
				int k = Array.FindIndex(counts, e => e.field == f.Name);
				int n = k < 0 ? 4 : counts[k].count;
				if (ft == typeof(string))
				{
					if (v == null)
						f.SetValue(c, string.Empty);
				}
				else if (IsPart(ft))
				{
					if (v == null)
						f.SetValue(c, Part(ft, f.Name, c.transform, depth));
				}
				else if (ft.IsArray && IsPart(ft.GetElementType()))
				{
					var a = (Array)v;
					if (a == null || a.Length == 0)
						a = Array.CreateInstance(ft.GetElementType(), n);
					for (int i = 0; i < a.Length; ++i)
						if (a.GetValue(i) == null)
							a.SetValue(Part(ft.GetElementType(), f.Name + i, c.transform, depth), i);
					f.SetValue(c, a);
				}
				else if (ft.IsArray && v == null)
				{
					f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
				}
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && IsPart(ft.GetGenericArguments()[0]))
				{
					var list = (IList)(v ?? Activator.CreateInstance(ft));
					for (int i = list.Count; i < n; ++i)
						list.Add(Part(ft.GetGenericArguments()[0], f.Name + i, c.transform, depth));
					f.SetValue(c, list);
				}
			}
		}
	}

	/// <summary>
	/// The options of the play just ended (4 keys, Easy, no effects, no chips) and its play data,
	/// emptied.
	/// </summary>
	static NowPlayData Options()
	{
		GlobalData global = GlobalData.Instance;
		global.OptionKey = GlobalEnum.KEYSELECT.Key_4;
		global.OptionDifficulty = GlobalEnum.DIFFICULTY.Easy;
		global.OptionEffect = false;
		global.IsDemoPlay = false;
		global.ChipActiveSelected = GlobalEnum.CHIP.None;
		global.ChipPassiveSelected = GlobalEnum.CHIP.None;
		global.ChipPatternSelected = GlobalEnum.CHIP.None;
		global.g_NowPlayData.Clear();
		return global.g_NowPlayData;
	}

	/// <summary>
	/// A song's play with its counts, as GamePlayManager.PlayEnd leaves them in NowPlayData.
	/// </summary>
	static PlayMusicData Scored(PlayMusicData data, int score, int total, int excellent, int good, int miss)
	{
		ScoreBoard board = new ScoreBoard();
		MemoryDefender.calculator_for_score(ref board, score);
		data.score = score;
		data.total_note = total;
		data.max_combo_count = excellent + good;
		data.excellent_count = excellent;
		data.good_count = good;
		data.miss_count = miss;
		data.is_played = true;
		data.m_nScoreBoard = board;
		return data;
	}

	/// <summary>
	/// The song just played (a catalogue song with the best score the song list gave) with its
	/// counts.
	/// </summary>
	public static PlayMusicData Played(int musicIdx, int bestScore, int score, int total, int excellent, int good, int miss)
	{
		NowPlayData playData = Options();
		playData.SavePlayData(new List<_GetMusicInfobyAlbumIDX> { new _GetMusicInfobyAlbumIDX { music_idx = musicIdx, title = "song", level = 1, ranker_best_score = bestScore } }, 0, 1);
		return Scored(playData.GetCurrentMusicData(), score, total, excellent, good, miss);
	}

	/// <summary>
	/// A play of one of the player's albums: its songs played in order with the scores and counts
	/// given (of 500 notes).
	/// </summary>
	public static List<PlayMusicData> PlayedAlbum(string title, int[] musicIdx, (int score, int excellent, int good, int miss)[] plays)
	{
		NowPlayData playData = Options();
		playData.SavePlayData(new List<_GetMusicInfobyAlbumIDX>(Array.ConvertAll(musicIdx, m => new _GetMusicInfobyMyAlbumIDX { music_idx = m, album_idx = 1, title = "song " + m, level = 1 })), 0, 1);
		playData.is_album_play = true;
		playData.album_title = title;
		for (int i = 0; i < musicIdx.Length; ++i)
		{
			playData.AddPlayMusic(i);
			Scored(playData.GetPlayMusicData()[i], plays[i].score, 500, plays[i].excellent, plays[i].good, plays[i].miss);
		}
		return playData.GetPlayMusicData();
	}

	static readonly string[] Grades = { "S", "A+", "A", "A-", "B+", "B", "B-", "C+", "C", "C-", "D", "E" };

	/// <summary>
	/// The result's prefab: GameResultContents with ResultSingle showing the record and score rows
	/// (their prefabs under NotePrefabs/ResultInfoItem) and ResultAlbum a row a song.
	/// </summary>
	public static void ResultPrefabs()
	{
		var record = Build<RecordResultInfoItem>("Record_ResultInfoItem");
		With<UIListItem>(record);
		Prefab("NotePrefabs/ResultInfoItem/Record_ResultInfoItem", record);

		var score = Build<ScoreResultInfoItem>("Score_ResultInfoItem");
		With<UIListItem>(score);
		With<UIRollingText>(score.m_ScoreValueText);
		With<AnimationHandler>(score.m_GradeText);
		Anims(score.m_GradeText, Grades);
		With<Animation>(score.m_GradeText);
		foreach (Animation stamp in new[] { score.m_PerfectAni, score.m_ClearAni, score.m_FailedAni })
			With<PerfectEventHandle>(stamp);
		Prefab("NotePrefabs/ResultInfoItem/Score_ResultInfoItem", score);

		var result = Build<GameResultContents>("Result");
		With<SimpleSprite>(result.m_navigator);
		result.m_ResultSingle.m_ScrollItemTypes = new[] { GlobalEnum.ResultInfoItem.Record, GlobalEnum.ResultInfoItem.Score };
		result.m_ResultAlbum.m_MusicListPrefabName = "ResultMusic";
		Prefab("NotePrefabs/Result", result);
		var music = Build<ResultMusic>("ResultMusic");
		Anims(music.m_imgGrade, Grades);
		Prefab("NotePrefabs/ResultMusic", music);

		// The popups the result opens: the class-up and add-to-album popups.
		Prefab("NotePrefabs/Popup_Alert_ClassUp", Build<Popup_Alert_ClassUp>("Popup_Alert_ClassUp"));
		Prefab("NotePrefabs/AddAlbum", Build<PopupAddAlbum>("AddAlbum"));
	}

	/// <summary>
	/// Opens the result and runs frames until the server stand-in's packet T has come (and one more
	/// frame for its handlers).
	/// </summary>
	public static T OpenUntil<T>(out GameResultContents result) where T : class
	{
		GameResultContents opened = null;
		T received = Until<T>(() => opened = Open());
		result = opened;
		return received;
	}

	/// <summary>
	/// Starts something and runs frames until the server stand-in's packet T has come (and one
	/// more frame for its handlers).
	/// </summary>
	public static T Until<T>(Action start) where T : class
	{
		T received = null;
		NetworkHandler.delegateOnReceivedPacket<T> onPacket = packet => received = packet;
		NetworkHandler.Instance.Add_G2C_Handler(onPacket);
		try
		{
			start();
			Assert.True(PlayScene.RunUntil(() => received != null), "no " + typeof(T).Name);
			PlayScene.Frame();
		}
		finally
		{
			NetworkHandler.Instance.Remove_G2C_Handler(onPacket);
		}
		return received;
	}

	/// <summary>
	/// Changes what the server stand-in holds for the player logged in.
	/// </summary>
	public static void ServerPlayer(Action<ServerStandIn.Player> change)
	{
		ServerStandIn.StandInServer server = TestServer.Get();
		lock (server)
			change(server.players.Find(p => p.userIndex == NetworkData.Instance.UserIndex));
	}

	/// <summary>
	/// Ends the scene: its objects go, and the play scene's disconnect handler with them.
	/// </summary>
	public static void Close()
	{
		NetworkHandler.Instance.OnServerDisconnectedHandler = null;
		Host.Reset();
	}

	/// <summary>
	/// The reward card game's prefab (three cards, four mission slots) and the reward alert that
	/// GUI_GamePlay opens for it.
	/// </summary>
	public static void RewardPrefabs()
	{
		var reward = Build<MissionReward>("MissionReward", ("m_cardList", MissionData.REWARD_COUNT),
			("m_cardRewardImageLoader", MissionData.REWARD_COUNT), ("m_ItemGetEffect", MissionData.REWARD_COUNT), ("m_flipedCard", 0));
		for (int i = 0; i < reward.m_cardList.Count; ++i)
		{
			RewardCard card = reward.m_cardList[i];
			card.CardIndex = i;
			With<UIButton>(card);
			Anims(card.m_cardFrontSide, "silver", "gold");
			Anims(card.m_cardBackSide, "silver", "gold");
		}
		Anims(reward.m_remainCountIcon, "1", "2", "3");
		Prefab("NotePrefabs/MissionReward", reward);
		Prefab("NotePrefabs/Popup_Alert_Reward", Build<Popup_Alert_Reward>("Popup_Alert_Reward"));
	}

	/// <summary>
	/// Taps a control, as a touch does.
	/// </summary>
	public static void Tap(UIButton button)
	{
		button.OnInput(new POINTER_INFO { evt = POINTER_INFO.INPUT_EVENT.TAP });
	}

	/// <summary>
	/// The play scene at the end of a play (it was left: GUI_GamePlay opens on the result, the way
	/// NowPlayData's is_album_play_stop asks for) and runs frames until the result panel is in.
	/// </summary>
	public static GameResultContents Open()
	{
		Screen.SetResolution(960, 640, true);
		ResultPrefabs();
		var all = new List<GameObject>();

		var camera = new GameObject("Main Camera").AddComponent<Camera>();
		camera.gameObject.tag = "MainCamera";
		camera.orthographic = true;
		all.Add(new GameObject("PB_Audio").AddComponent<PB_Audio>().gameObject);

		// Its GamePlayManager stays asleep: the play is over.
		var gamePlay = Build<GUI_GamePlay>("GUI_GamePlay");
		gamePlay.m_resultPrefab = "Result";
		gamePlay.m_strAddAlbumPrefabName = "AddAlbum";
		all.Add(gamePlay.gameObject);

		GlobalData.Instance.g_NowPlayData.is_album_play_stop = true;
		foreach (GameObject go in all)
			go.active = true;

		// The server stand-in answers only once the result panel is open: a reply within the
		// microseconds between the send and the rows' subscription is a race a remote server
		// never runs.
		GameResultContents result = null;
		lock (TestServer.Get())
			Assert.True(PlayScene.RunUntil(() => (result = UnityEngine.Object.FindObjectOfType<GameResultContents>()) != null
				&& (GlobalData.Instance.g_NowPlayData.is_album_play ? (ContentsPanelBase)result.m_ResultAlbum : result.m_ResultSingle).IsOpen()), "no result");
		return result;
	}
}
