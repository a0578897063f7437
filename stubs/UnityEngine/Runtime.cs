// Stand-in for the game engine (UnityEngine): Application, Time, Screen, Input, Debug,
// PlayerPrefs, Resources and the other static services, headless and set by the host.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum iPhoneNetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaWiFiNetwork }
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, Landscape = 3, LandscapeRight = 4, AutoRotation = 5 }
	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
	public enum iPhoneGeneration { Unknown, iPhone, iPhone3G, iPhone3GS, iPodTouch1Gen, iPodTouch2Gen, iPodTouch3Gen, iPad1Gen, iPhone4, iPodTouch4Gen, iPad2Gen, iPhone4S, iPad3Gen, iPhone5, iPodTouch5Gen, iPadMini1Gen, iPad4Gen, iPhoneUnknown, iPadUnknown, iPodTouchUnknown }

	public static partial class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		static string s_LoadedLevelName = "";
		static int s_LoadedLevel;
		internal static LogCallback s_LogCallback;
		internal static bool s_QuitCancelled;
		static string s_PersistentDataPath;

		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string unityVersion { get { return "3.5.7"; } }
		public static string loadedLevelName { get { return s_LoadedLevelName; } }
		public static int loadedLevel { get { return s_LoadedLevel; } }
		/// Scene names by build index, for LoadLevel(int); set by the host.
		public static List<string> LevelNames { get; } = new List<string>();
		/// The last address OpenURL was asked to open (nothing is opened).
		public static string LastOpenedURL { get; private set; }

		public static string dataPath { get { return AppContext.BaseDirectory; } }
		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
		public static string persistentDataPath
		{
			get
			{
				if (s_PersistentDataPath == null)
				{
					s_PersistentDataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? Path.Combine(AppContext.BaseDirectory, "persistent");
					Directory.CreateDirectory(s_PersistentDataPath);
				}
				return s_PersistentDataPath;
			}
			set { s_PersistentDataPath = value; Directory.CreateDirectory(value); PlayerPrefs.Reload(); }
		}
		public static string temporaryCachePath { get { var p = Path.Combine(persistentDataPath, "cache"); Directory.CreateDirectory(p); return p; } }

		internal static void SetLoadedLevel(string name)
		{
			s_LoadedLevelName = name;
			s_LoadedLevel = Math.Max(0, LevelNames.IndexOf(name));
		}
		public static void LoadLevel(string name) { Host.LoadLevel(name); }
		public static void LoadLevel(int index) { Host.LoadLevel(index < LevelNames.Count ? LevelNames[index] : index.ToString()); }
		public static AsyncOperation LoadLevelAsync(string name) { return Host.LoadLevel(name); }
		public static AsyncOperation LoadLevelAsync(int index) { return Host.LoadLevel(index < LevelNames.Count ? LevelNames[index] : index.ToString()); }
		public static void Quit() { Host.Quit(); }
		public static void CancelQuit() { s_QuitCancelled = true; }
		public static void OpenURL(string url) { LastOpenedURL = url; Debug.Log("OpenURL: " + url); }
		public static void RegisterLogCallback(LogCallback handler) { s_LogCallback = handler; }
	}

	public static partial class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float unscaledDeltaTime { get; private set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float timeSinceLevelLoad { get; internal set; }

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
			timeSinceLevelLoad += deltaTime;
			realtimeSinceStartup += dt;
		}
	}

	public static partial class Screen
	{
		static int s_Width = 800, s_Height = 480;
		static ScreenOrientation s_Orientation = ScreenOrientation.LandscapeLeft;

		public static int width { get { return s_Width; } }
		public static int height { get { return s_Height; } }
		public static float dpi { get; set; } = 160f;
		public static int sleepTimeout { get; set; }
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; }
		public static bool autorotateToLandscapeRight { get; set; }
		public static bool fullScreen { get; set; } = true;

		static bool Portrait(ScreenOrientation o) { return o == ScreenOrientation.Portrait || o == ScreenOrientation.PortraitUpsideDown; }

		// Turning between portrait and landscape swaps width and height.
		public static ScreenOrientation orientation
		{
			get { return s_Orientation; }
			set
			{
				if (value != ScreenOrientation.AutoRotation && value != ScreenOrientation.Unknown && Portrait(value) != Portrait(s_Orientation))
				{
					int w = s_Width; s_Width = s_Height; s_Height = w;
				}
				if (value != ScreenOrientation.Unknown) s_Orientation = value;
			}
		}
		public static void SetResolution(int width, int height, bool full) { s_Width = width; s_Height = height; fullScreen = full; }
	}

	public static partial class iPhoneSettings
	{
		public static iPhoneGeneration generation { get; set; } = iPhoneGeneration.Unknown;
		public static ScreenOrientation screenOrientation { get { return Screen.orientation; } set { Screen.orientation = value; } }
		public static iPhoneNetworkReachability internetReachability { get { return (iPhoneNetworkReachability)Application.internetReachability; } }
	}

	public static partial class Handheld
	{
		public static int VibrateCount { get; private set; }
		public static void Vibrate() { VibrateCount++; }
	}

	public static partial class AudioListener
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}

	public static partial class Debug
	{
		static void Write(LogType type, object message, Exception e = null)
		{
			string text = message == null ? "Null" : message.ToString();
			var w = type == LogType.Log ? Console.Out : Console.Error;
			w.WriteLine((type == LogType.Log ? "" : type + ": ") + text);
			// A log made inside the log callback is written but does not call it again.
			if (s_InCallback) return;
			s_InCallback = true;
			try { Application.s_LogCallback?.Invoke(text, e?.StackTrace ?? "", type); }
			finally { s_InCallback = false; }
		}
		[ThreadStatic] static bool s_InCallback;
		public static void Log(object message) { Write(LogType.Log, message); }
		public static void Log(object message, Object context) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message); }
		public static void LogException(Exception e) { Write(LogType.Exception, e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace, e); }
		public static void LogException(Exception e, Object context) { LogException(e); }
		public static void Break() { }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static bool isDebugBuild { get { return true; } }
	}

	// Saved in a plain key/value file under Application.persistentDataPath.
	public static partial class PlayerPrefs
	{
		static Dictionary<string, string> s_Values;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (s_Values != null) return s_Values;
				s_Values = new Dictionary<string, string>();
				if (File.Exists(FilePath))
					foreach (var line in File.ReadAllLines(FilePath, Encoding.UTF8))
					{
						int i = line.IndexOf('=');
						if (i > 0) s_Values[Uri.UnescapeDataString(line.Substring(0, i))] = Uri.UnescapeDataString(line.Substring(i + 1));
					}
				return s_Values;
			}
		}
		internal static void Reload() { s_Values = null; }

		static void Set(string key, string value) { Values[key] = value; Save(); }
		public static void Save()
		{
			var sb = new StringBuilder();
			foreach (var kv in Values) sb.Append(Uri.EscapeDataString(kv.Key)).Append('=').Append(Uri.EscapeDataString(kv.Value)).Append('\n');
			File.WriteAllText(FilePath, sb.ToString(), Encoding.UTF8);
		}
		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			return Values.TryGetValue(key, out var v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out var r) ? r : defaultValue;
		}
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue)
		{
			return Values.TryGetValue(key, out var v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out var r) ? r : defaultValue;
		}
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out var v) ? v : defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public partial struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	// Input state is set by the host; the Down/Up sets last one frame.
	public static partial class Input
	{
		static readonly HashSet<string> s_Held = new HashSet<string>(), s_Down = new HashSet<string>(), s_Up = new HashSet<string>();
		static int s_EdgeFrame = -1;
		public static Touch[] touches { get; set; } = new Touch[0];
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int i) { return touches[i]; }
		public static Vector3 mousePosition { get; set; }
		public static Vector3 acceleration { get; set; }
		public static bool multiTouchEnabled { get; set; } = true;
		public static bool anyKey { get { return s_Held.Count > 0; } }

		static void Edges() { if (s_EdgeFrame != Time.frameCount && s_EdgeFrame >= 0 && Time.frameCount > s_EdgeFrame + 1) { s_Down.Clear(); s_Up.Clear(); } }
		/// The host presses or releases a key/button ("mouse0" for the first mouse button).
		public static void SetKey(string name, bool down)
		{
			Edges();
			s_EdgeFrame = Time.frameCount;
			if (down && s_Held.Add(name)) s_Down.Add(name);
			if (!down && s_Held.Remove(name)) s_Up.Add(name);
		}
		internal static void Reset() { s_Held.Clear(); s_Down.Clear(); s_Up.Clear(); touches = new Touch[0]; }
		static bool Held(string n) { return s_Held.Contains(n); }
		static bool Down(string n) { Edges(); return s_Down.Contains(n); }
		static bool Up(string n) { Edges(); return s_Up.Contains(n); }

		public static bool GetKey(KeyCode k) { return Held(k.ToString()); }
		public static bool GetKeyDown(KeyCode k) { return Down(k.ToString()); }
		public static bool GetKeyUp(KeyCode k) { return Up(k.ToString()); }
		public static bool GetKey(string k) { return Held(k); }
		public static bool GetKeyDown(string k) { return Down(k); }
		public static bool GetKeyUp(string k) { return Up(k); }
		public static bool GetButton(string b) { return Held(b); }
		public static bool GetButtonDown(string b) { return Down(b); }
		public static bool GetButtonUp(string b) { return Up(b); }
		public static bool GetMouseButton(int b) { return Held("mouse" + b); }
		public static bool GetMouseButtonDown(int b) { return Down("mouse" + b); }
		public static bool GetMouseButtonUp(int b) { return Up("mouse" + b); }
		public static float GetAxis(string axis) { return 0f; }
	}

	public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Menu = 319, Mouse0 = 323, Mouse1, Mouse2 }

	public partial struct LayerMask
	{
		public int value { get; set; }
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
	}

	public static partial class SystemInfo
	{
		public static string deviceModel { get { return Environment.MachineName; } }
		public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20); } }
	}
}
