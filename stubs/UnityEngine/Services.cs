// Stand-in for the game engine (UnityEngine): inspector attributes, Resources (files under
// Resources/ next to the program), WWW (file:// and http through .NET), the immediate-mode GUI
// (draws nothing; a press the host queues makes that label's Button return true once), Gizmos.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public Type m_Type0; public RequireComponent(Type t) { m_Type0 = t; } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class PropertyAttribute : Attribute { }

	internal static class Startup
	{
		// The engine's runtime carried the legacy code pages (EUC-KR, 51949).
		[ModuleInitializer]
		internal static void Init() { Encoding.RegisterProvider(CodePagesEncodingProvider.Instance); }
	}

	public static partial class Resources
	{
		/// Folder Resources.Load reads; by default Resources/ next to the program.
		public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");
		/// Prefabs are not files here: the host puts an object under the Resources path a scene's
		/// prefab had, and Load gives it back.
		public static readonly Dictionary<string, Object> Prefabs = new Dictionary<string, Object>();
		static readonly string[] TextExt = { ".txt", ".xml", ".bytes", ".json", ".csv", ".htm", ".html", ".ttf", ".otf", ".fnt" };
		static readonly string[] ImageExt = { ".png", ".jpg", ".jpeg" };
		static readonly string[] AudioExt = { ".wav", ".ogg", ".mp3" };

		static string FindFile(string path, out string ext)
		{
			ext = null;
			string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? ""), name = Path.GetFileName(path);
			if (!Directory.Exists(dir)) return null;
			foreach (var f in Directory.GetFiles(dir))
				if (Path.GetFileNameWithoutExtension(f) == name) { ext = Path.GetExtension(f).ToLowerInvariant(); return f; }
			return null;
		}

		public static Object Load(string path)
		{
			if (Prefabs.TryGetValue(path, out var prefab) && prefab != null) return prefab;
			var file = FindFile(path, out var ext);
			if (file == null) return null;
			string name = Path.GetFileName(path);
			if (Array.IndexOf(ImageExt, ext) >= 0)
			{
				var tex = new Texture2D(2, 2) { name = name };
				tex.LoadImage(File.ReadAllBytes(file));
				return tex;
			}
			if (Array.IndexOf(AudioExt, ext) >= 0) return new AudioClip { name = name, length = WavLength(file) };
			if (Array.IndexOf(TextExt, ext) >= 0) return new TextAsset(File.ReadAllBytes(file)) { name = name };
			return null; // prefabs, scenes and other engine assets are not there
		}

		static float WavLength(string file)
		{
			var d = File.ReadAllBytes(file);
			if (d.Length < 44 || Encoding.ASCII.GetString(d, 0, 4) != "RIFF") return 0f;
			int byteRate = BitConverter.ToInt32(d, 28);
			return byteRate == 0 ? 0f : (float)(d.Length - 44) / byteRate;
		}

		public static Object Load(string path, Type type)
		{
			var o = Load(path);
			return o != null && type.IsInstanceOfType(o) ? o : null;
		}
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { m_Done = true, progress = 1f }; }
	}

	// Downloads on a worker thread; isDone/bytes/error are read on the frame loop.
	public partial class WWW : IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient();
		readonly Task<byte[]> m_Task;
		public string url { get; }

		/// Downloads still running; while there are any, each frame also lets real time pass.
		internal static int s_InFlight;

		public WWW(string url)
		{
			this.url = url;
			System.Threading.Interlocked.Increment(ref s_InFlight);
			m_Task = Task.Run(() => Fetch(url));
			m_Task.ContinueWith(t => System.Threading.Interlocked.Decrement(ref s_InFlight));
		}

		static async Task<byte[]> Fetch(string url)
		{
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				return File.ReadAllBytes(new Uri(url).LocalPath);
			using (var resp = await s_Client.GetAsync(url).ConfigureAwait(false))
			{
				resp.EnsureSuccessStatusCode();
				return await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
			}
		}

		// As in the engine, the state seen on the frame loop changes only between frames: the
		// download's completion is read once a frame.
		int m_SeenFrame = -1;
		bool m_Done;
		public bool isDone
		{
			get
			{
				if (m_SeenFrame != Time.frameCount) { m_SeenFrame = Time.frameCount; m_Done = m_Task.IsCompleted; }
				return m_Done;
			}
		}
		public float progress { get { return isDone ? 1f : 0f; } }
		public string error
		{
			get
			{
				if (!isDone || !m_Task.IsFaulted) return null;
				var e = m_Task.Exception.GetBaseException();
				return e.Message;
			}
		}
		public byte[] bytes { get { return isDone && error == null ? m_Task.Result : new byte[0]; } }
		public void Dispose() { }
	}

	public sealed class GUILayoutOption { internal GUILayoutOption() { } }

	public partial class GUIStyle
	{
		public GUIStyle() { }
	}

	public static partial class GUI
	{
		static readonly List<string> s_Queued = new List<string>();
		/// Labels and button captions drawn in the last frame.
		public static List<string> Drawn { get; } = new List<string>();
		static readonly List<string> s_Drawing = new List<string>();

		/// The host presses the button with this caption; its next Button call returns true.
		public static void Press(string label) { s_Queued.Add(label); }
		internal static void BeginFrame() { s_Drawing.Clear(); }
		internal static void EndFrame() { Drawn.Clear(); Drawn.AddRange(s_Drawing); }
		internal static void Reset() { s_Queued.Clear(); Drawn.Clear(); s_Drawing.Clear(); }
		internal static void Label(string text) { s_Drawing.Add(text); }
		internal static bool Pressed(string label)
		{
			s_Drawing.Add(label);
			return s_Queued.Remove(label);
		}

		public static Color color { get; set; } = Color.white;
		public static bool Button(Rect r, string text) { return Pressed(text); }
		public static void Box(Rect r, string text) { Label(text); }
		public static void DrawTexture(Rect r, Texture t, ScaleMode mode) { }
		public static void DrawTexture(Rect r, Texture t, ScaleMode mode, bool alphaBlend) { }
	}

	public static partial class GUILayout
	{
		public static GUILayoutOption Width(float w) { return new GUILayoutOption(); }
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Pressed(text); }
		public static void Label(string text, params GUILayoutOption[] options) { GUI.Label(text); }
		public static void BeginArea(Rect r) { }
		public static void EndArea() { }
		public static Vector2 BeginScrollView(Vector2 pos, params GUILayoutOption[] options) { return pos; }
		public static void EndScrollView() { }
	}

	public static partial class GUIUtility
	{
		public static void RotateAroundPivot(float angle, Vector2 pivot) { }
	}

	public static partial class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}
