// Stand-in for the game engine (UnityEngine): Application, Time, Screen, Input, Debug,
// PlayerPrefs, Resources and the other static services, headless and set by the host.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum iPhoneNetworkReachability { NotReachable, ReachableViaCarrierDataNetwork }
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, Landscape = 3, LandscapeRight = 4, AutoRotation = 5 }
	public enum iPhoneGeneration { Unknown, iPhone, iPhone3G, iPhone3GS, iPodTouch1Gen, iPodTouch2Gen, iPodTouch3Gen, iPad1Gen, iPhone4, iPodTouch4Gen, iPad2Gen, iPhone4S, iPad3Gen }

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
		public static int targetFrameRate { get; set; } = -1;
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string loadedLevelName { get { return s_LoadedLevelName; } }
		public static int loadedLevel { get { return s_LoadedLevel; } }
		/// Scene names by build index, for loadedLevel; set by the host.
		public static List<string> LevelNames { get; } = new List<string>();
		/// The last address OpenURL was asked to open (nothing is opened).
		public static string LastOpenedURL { get; private set; }

		/// <summary>
		/// In this stub this is the program's own folder, while Unity gives the player's data
		/// folder, which on Windows is the folder named after the executable with _Data appended.
		/// </summary>
		public static string dataPath { get { return AppContext.BaseDirectory; } }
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
			// Unity's persistentDataPath is read-only and chosen by the platform; this stub also
			// allows setting it, creates the folder and makes PlayerPrefs reread from the new
			// place.
			set { s_PersistentDataPath = value; Directory.CreateDirectory(value); PlayerPrefs.Reload(); }
		}

		internal static void SetLoadedLevel(string name)
		{
			s_LoadedLevelName = name;
			s_LoadedLevel = Math.Max(0, LevelNames.IndexOf(name));
		}
		public static void LoadLevel(string name) { Host.LoadLevel(name); }
		public static AsyncOperation LoadLevelAsync(string name) { return Host.LoadLevel(name); }
		public static void Quit() { Host.Quit(); }
		public static void CancelQuit() { s_QuitCancelled = true; }
		/// <summary>
		/// Nothing is opened in this stub, unlike Unity, which hands the address to the system to
		/// open.
		/// </summary>
		public static void OpenURL(string url) { LastOpenedURL = url; Debug.Log("OpenURL: " + url); }
		public static void RegisterLogCallback(LogCallback handler) { s_LogCallback = handler; }
	}

	public static partial class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		/// <summary>
		/// This stub does no smoothing and returns the last deltaTime, while Unity averages recent
		/// frame times.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float unscaledDeltaTime { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }
		/// <summary>
		/// Here this moves only by the step given to Advance, not by the wall clock as in Unity, so
		/// it stays still between steps however long they take.
		/// </summary>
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
		/// <summary>
		/// This stub only counts calls, while Unity makes the handheld device vibrate.
		/// </summary>
		public static void Vibrate() { VibrateCount++; }
	}

	public static partial class AudioListener
	{
		public static float volume { get; set; } = 1f;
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
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogException(Exception e) { Write(LogType.Exception, e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace, e); }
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

		/// <summary>
		/// Each set rewrites the whole file at once in this stub, while Unity keeps changes in
		/// memory until Save is called or the application quits.
		/// </summary>
		static void Set(string key, string value) { Values[key] = value; Save(); }
		public static void Save()
		{
			var sb = new StringBuilder();
			foreach (var kv in Values) sb.Append(Uri.EscapeDataString(kv.Key)).Append('=').Append(Uri.EscapeDataString(kv.Value)).Append('\n');
			File.WriteAllText(FilePath, sb.ToString(), Encoding.UTF8);
		}
		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static int GetInt(string key, int defaultValue)
		{
			return Values.TryGetValue(key, out var v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out var r) ? r : defaultValue;
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public partial struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	// Input state is set by the host; the Down/Up sets last one frame.
	public static partial class Input
	{
		static readonly HashSet<string> s_Held = new HashSet<string>(), s_Down = new HashSet<string>(), s_Up = new HashSet<string>();
		static int s_EdgeFrame = -1;
		public static Touch[] touches { get; set; } = new Touch[0];
		public static Vector3 acceleration { get; set; }

		static void Edges() { if (s_EdgeFrame != Time.frameCount && s_EdgeFrame >= 0 && Time.frameCount > s_EdgeFrame + 1) { s_Down.Clear(); s_Up.Clear(); } }
		internal static void Reset() { s_Held.Clear(); s_Down.Clear(); s_Up.Clear(); touches = new Touch[0]; }
		static bool Held(string n) { return s_Held.Contains(n); }
		static bool Down(string n) { Edges(); return s_Down.Contains(n); }
		static bool Up(string n) { Edges(); return s_Up.Contains(n); }

		public static bool GetButton(string b) { return Held(b); }
		public static bool GetButtonUp(string b) { return Up(b); }
		public static bool GetMouseButtonDown(int b) { return Down("mouse" + b); }
	}

	public partial struct LayerMask
	{
		public int value { get; set; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
	}
}
