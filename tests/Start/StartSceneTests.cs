/*
 * Builds the start scene's objects inactive, activates them together and steps the engine host to
 * check that the saved orientation is applied, the splash plays before the GUI scene loads, and
 * OnRun fires once per frame after the load.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartSceneTests : EngineTest
{
	static T Add<T>(string name, System.Action<T> inspector = null, Transform parent = null) where T : Component
	{
		var go = new GameObject(name);
		// The object stays inactive while the callback sets its fields, so Awake runs only on
		// activation, with those fields already set.
		go.active = false;
		if (parent != null) go.transform.parent = parent;
		T c = go.AddComponent<T>();
		inspector?.Invoke(c);
		return c;
	}

	[Fact]
	public void StartSceneSetsTheSavedDisplayLoadsTheMainSceneAndRunsTheCallbackEveryFrame()
	{
		string saved = Application.persistentDataPath;
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "start-" + Path.GetRandomFileName());
		// Portrait is saved while the screen is 960x640; after start the width reads 640, showing
		// the dimensions swapped for portrait.
		PlayerPrefs.SetInt("CurrentDisplay", (int)ScreenOrientation.Portrait);
		Screen.SetResolution(960, 640, true);
		try
		{
			var camera = Add<Camera>("Main Camera");
			camera.gameObject.tag = "MainCamera";
			camera.gameObject.AddComponent<EZCamera>();
			var app = Add<PB_Application>("Application", a => { a.MAIN_SCENE_NAME = "GUI"; a.RunningLoop = true; a.UseSplash = true; });
			app.gameObject.AddComponent<PB_Initialize>();
			var splash = Add<PB_Splash>("Splash", s => s.MultipleSplashImages = new[] { new SplashImageSet { SplashImage = new Texture2D(64, 64), FadeInTime = 0.2f, IdleTime = 0f, FadeOutTime = 0.2f } }, app.transform);
			var audio = Add<PB_Audio>("Audio");
			var display = Add<PB_Display2D>("Display2D", d => d.Persistent = true);
			int runs = 0;
			PB_Application.OnRun = () => runs++;
			foreach (Component c in new Component[] { camera, app, splash, audio, display })
				c.gameObject.active = true;

			Host.RunFor(0.6f);
			Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
			Assert.Equal(640, PB_Display2D.ScreenWidth);
			// No OnRun calls occur while the splash is still showing.
			Assert.Equal(0, runs);

			Assert.True(Host.RunUntil(() => Application.loadedLevelName == "GUI", 0.5f));
			int atLoad = runs;
			Host.RunFrames(30);
			// Thirty frames after the load give exactly thirty more calls.
			Assert.Equal(atLoad + 30, runs);
			// The splash's idle time is measured on a real-time stopwatch: frames here let time pass.
			Assert.True(Host.RunUntil(() => { System.Threading.Thread.Sleep(1); return PB_Application._SplashFinished; }, 2f));
		}
		finally
		{
			// The finally block resets the callback, orientation and data path that this test
			// changed.
			PB_Application.OnRun = null;
			Screen.orientation = ScreenOrientation.LandscapeLeft;
			Application.persistentDataPath = saved;
		}
	}
}
