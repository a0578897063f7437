// The engine's part of the start: sets the screen, creates the start scene's objects with their
// inspector values (each object is filled while inactive, then the scene wakes them, as a loaded
// scene does) and runs the frame loop until the app quits or the seconds given on the command line
// (default 5) have passed.
using System;
using System.Globalization;
using UnityEngine;

static class Program
{
	static T Add<T>(string name, Action<T> inspector = null, Transform parent = null) where T : Component
	{
		var go = new GameObject(name);
		go.active = false;
		if (parent != null) go.transform.parent = parent;
		T c = go.AddComponent<T>();
		inspector?.Invoke(c);
		return c;
	}

	static int Main(string[] args)
	{
		float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 5f;
		Screen.SetResolution(960, 640, true);

		var camera = Add<Camera>("Main Camera");
		camera.gameObject.tag = "MainCamera";
		camera.gameObject.AddComponent<EZCamera>();

		var app = Add<PB_Application>("PB_Application", a => { a.MAIN_SCENE_NAME = "GUI"; a.RunningLoop = true; a.UseSplash = true; });
		app.gameObject.AddComponent<PB_Initialize>();
		var splash = Add<PB_Splash>("PB_Splash", s => s.MultipleSplashImages = new[] { new SplashImageSet { SplashImage = new Texture2D(256, 256) } }, app.transform);
		var audio = Add<PB_Audio>("PB_Audio");
		var display = Add<PB_Display2D>("PB_Display2D", d => d.Persistent = true);

		// The screen margin blocks' prefab, as the project's resources held it.
		var margin = new GameObject("ScreenMargin");
		margin.active = false;
		margin.AddComponent<SimpleSprite>();
		UnityEngine.Object.DontDestroyOnLoad(margin);
		Resources.Prefabs["_Prefabs/ScreenMargin"] = margin;

		var game = Add<_O2JamU_Application>("_O2JamU_Application", g =>
		{
			g.identifier = ApplicationIdentifier.Editor;
			g.m_ScreenMarginPrefabName = "ScreenMargin";
			g.m_SceneInfos = new[]
			{
				new SceneInfo { SceneType = GlobalEnum.LoadScene.Empty, SceneName = "Empty" },
				new SceneInfo { SceneType = GlobalEnum.LoadScene.GUI, SceneName = "GUI" },
				new SceneInfo { SceneType = GlobalEnum.LoadScene.Play, SceneName = "Play" },
			};
		});

		// The device answers by a message to the object named by each helper's result key; they sit
		// under the application object, which lives across scenes.
		var receivers = new Component[]
		{
			Add<PBN_System>("PBNSystemResult", null, game.transform),
			Add<PBN_Keyboard>("PBNKeyboardResult", null, game.transform),
			Add<SOLVETRA_IAP>("PBNIAPResult", null, game.transform),
			Add<SOLVETRA_Facebook>("PBNSNS_Facebook_Result", null, game.transform),
			Add<SOLVETRA_Twitter>("PBNSNS_Twitter_Result", null, game.transform),
			Add<SOLVETRA_Weibo>("PBNSNS_Weibo_Result", null, game.transform),
			Add<PBN_AD>("PBNADResult", null, game.transform),
			Add<SOLVETRA_Image>("SOLVETRAImageResult", null, game.transform),
			Add<SOLVETRA_LBS>("PBNLBSResult", null, game.transform),
		};

		foreach (Component c in new Component[] { camera, app, splash, audio, display, game })
			c.gameObject.active = true;
		foreach (Component c in receivers)
			c.gameObject.active = true;

		if (Host.RunUntil(() => Application.loadedLevelName == app.MAIN_SCENE_NAME, seconds))
		{
			Console.WriteLine(string.Format("-- main scene \"{0}\" loaded at {1:0.00} s", Application.loadedLevelName, Time.time));
			Host.Step();
			Console.WriteLine("-- network pump running every frame (login server connected: " + Network.Instance.get_LoginServer.Connected + ")");
		}
		Host.RunUntil(() => false, seconds - Time.time);

		Console.WriteLine(string.Format("-- {0} frames, {1:0.0} s, scene \"{2}\"{3}", Time.frameCount, Time.time,
			Application.loadedLevelName, Host.QuitRequested ? ", quit" : ""));
		return 0;
	}
}
