// Stand-in for the game engine (UnityEngine): the player loop. The host (example program or
// tests) drives it with Host.Step / RunFrames / RunFor. Per frame: a pending scene load, Start of
// new behaviours, Update, coroutines and invokes, LateUpdate, OnGUI, end-of-frame coroutines, then
// the objects destroyed during the frame. An exception in a message is logged and the loop goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Host
	{
		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		static readonly List<(Object obj, float time)> s_DestroyQueue = new List<(Object, float)>();
		static readonly HashSet<MonoBehaviour> s_Awoken = new HashSet<MonoBehaviour>();
		static readonly HashSet<MonoBehaviour> s_Started = new HashSet<MonoBehaviour>();
		static readonly HashSet<MonoBehaviour> s_Enabled = new HashSet<MonoBehaviour>();
		static string s_PendingLevel;
		static AsyncOperation s_PendingLoad;

		/// Seconds one frame advances the clock by.
		public static float FrameTime = 1f / 60f;
		/// Set by Application.Quit.
		public static bool QuitRequested { get; internal set; }

		class InvokeEntry { public MonoBehaviour target; public string method; public float time; public float repeat; }

		internal static void Register(GameObject go) { s_Objects.Add(go); }
		internal static IEnumerable<GameObject> AllGameObjects() { return s_Objects.Where(g => !g.m_Destroyed).ToArray(); }
		internal static IEnumerable<Object> AllObjects(Type type)
		{
			foreach (var go in AllGameObjects())
			{
				if (type.IsInstanceOfType(go) && go.m_Active) yield return go;
				if (!go.m_Active) continue;
				foreach (var c in go.m_Components.ToArray())
					if (!c.m_Destroyed && type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.m_Enabled)) yield return c;
			}
		}

		internal static Type FindType(string name)
		{
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				var t = asm.GetType(name, false);
				if (t != null) return t;
			}
			return null;
		}

		static bool Live(MonoBehaviour mb) { return !mb.m_Destroyed && mb.gameObject != null && !mb.gameObject.m_Destroyed; }

		// --- lifecycle ---
		internal static void ComponentAdded(Component c)
		{
			if (c is MonoBehaviour mb && c.gameObject.m_Active) { Awake(mb); EnableIfNeeded(mb); }
		}

		static void Awake(MonoBehaviour mb)
		{
			if (!s_Awoken.Add(mb)) return;
			Call(mb, "Awake");
		}

		static void EnableIfNeeded(MonoBehaviour mb)
		{
			if (!Live(mb)) return;
			bool on = mb.m_Enabled && mb.gameObject.m_Active;
			if (on && s_Awoken.Contains(mb) && s_Enabled.Add(mb)) Call(mb, "OnEnable");
			else if (!on && s_Enabled.Remove(mb)) Call(mb, "OnDisable");
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b is MonoBehaviour mb) EnableIfNeeded(mb);
			if (b is AudioSource a && !a.enabled) a.Stop();
		}

		internal static void Activated(GameObject go)
		{
			foreach (var c in go.m_Components.ToArray())
				if (c is MonoBehaviour mb && Live(mb) && go.m_Active) { Awake(mb); EnableIfNeeded(mb); }
		}

		internal static void Deactivated(GameObject go)
		{
			foreach (var c in go.m_Components.ToArray())
				if (c is MonoBehaviour mb) { EnableIfNeeded(mb); StopCoroutines(mb, r => true); }
				else if (c is AudioSource a) a.Stop();
		}

		static void Call(MonoBehaviour mb, string message)
		{
			Messages.Send(mb, message, null, false);
		}

		// --- destroy ---
		internal static void Destroy(Object obj, float delay)
		{
			if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
			s_DestroyQueue.Add((obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
			if (obj is GameObject go)
			{
				foreach (var ch in go.transform.m_Children.ToArray()) DestroyNow(ch.gameObject);
				foreach (var c in go.m_Components.ToArray()) if (!(c is Transform)) DestroyNow(c);
				go.m_Destroyed = true;
				go.transform.m_Destroyed = true;
				if (go.transform.parent != null) go.transform.parent.m_Children.Remove(go.transform);
				s_Objects.Remove(go);
			}
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb)
				{
					if (s_Enabled.Remove(mb)) Call(mb, "OnDisable");
					if (s_Awoken.Contains(mb)) Call(mb, "OnDestroy");
					StopCoroutines(mb, r => true);
					CancelInvoke(mb, null);
					s_Awoken.Remove(mb); s_Started.Remove(mb);
				}
				c.m_Destroyed = true;
				c.gameObject?.m_Components.Remove(c);
			}
			else obj.m_Destroyed = true;
		}

		// --- coroutines ---
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			var co = new Coroutine { m_Owner = owner, m_Routine = routine, m_MethodName = methodName };
			s_Coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (var co in s_Coroutines.ToArray())
				if (co.m_Owner == (object)owner && which(co)) Finish(co);
		}

		static void Finish(Coroutine co)
		{
			co.m_Done = true;
			s_Coroutines.Remove(co);
		}

		// Runs the coroutine up to its next yield and records what it waits for.
		static void Advance(Coroutine co)
		{
			if (co.m_Done) return;
			if (!Live(co.m_Owner)) { Finish(co); return; }
			bool more;
			try { more = co.Current.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); co.m_Stack.Clear(); Finish(co); return; }
			if (!more)
			{
				if (co.m_Stack.Count > 0) { co.m_Stack.Pop(); Advance(co); }
				else Finish(co);
				return;
			}
			object y = co.Current.Current;
			co.m_Wait = y;
			if (y is WaitForSeconds w) co.m_WakeTime = Time.time + w.m_Seconds;
			else if (y is IEnumerator inner) { co.m_Stack.Push(inner); co.m_Wait = null; Advance(co); }
		}

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			object y = co.m_Wait;
			if (y is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (y == null) return true;
			if (y is WaitForSeconds) return Time.time >= co.m_WakeTime - 1e-5f;
			if (y is Coroutine other) return other.m_Done;
			if (y is AsyncOperation op) return op.isDone;
			if (y is WWW www) return www.isDone;
			return true;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (var co in s_Coroutines.ToArray())
			{
				if (co.m_Done || co.m_StartFrame == Time.frameCount && !endOfFrame && co.m_Wait == null) continue;
				if (Ready(co, endOfFrame)) Advance(co);
			}
		}

		// --- invoke ---
		internal static void AddInvoke(MonoBehaviour mb, string method, float delay, float repeat)
		{
			s_Invokes.Add(new InvokeEntry { target = mb, method = method, time = Time.time + delay, repeat = repeat });
		}
		internal static void CancelInvoke(MonoBehaviour mb, string method)
		{
			s_Invokes.RemoveAll(e => e.target == (object)mb && (method == null || e.method == method));
		}
		static void RunInvokes()
		{
			foreach (var e in s_Invokes.ToArray())
			{
				if (!s_Invokes.Contains(e) || Time.time < e.time - 1e-5f) continue;
				if (!Live(e.target)) { s_Invokes.Remove(e); continue; }
				if (e.repeat > 0f) e.time += e.repeat; else s_Invokes.Remove(e);
				Messages.Send(e.target, e.method, null, false);
			}
		}

		// --- scenes ---
		internal static AsyncOperation LoadLevel(string name)
		{
			s_PendingLevel = name;
			s_PendingLoad = new AsyncOperation();
			return s_PendingLoad;
		}

		static void LoadPendingLevel()
		{
			if (s_PendingLevel == null) return;
			string level = s_PendingLevel; var op = s_PendingLoad;
			s_PendingLevel = null; s_PendingLoad = null;
			foreach (var go in AllGameObjects().ToArray())
				if (go.transform.parent == null && !go.m_DontDestroy) DestroyNow(go);
			Application.SetLoadedLevel(level);
			Time.timeSinceLevelLoad = 0f;
			foreach (var go in AllGameObjects().ToArray())
				foreach (var c in go.m_Components.ToArray())
					if (c is MonoBehaviour mb && s_Awoken.Contains(mb)) Messages.Send(mb, "OnLevelWasLoaded", Application.loadedLevel, true);
			op.m_Done = true; op.progress = 1f;
		}

		// --- the frame ---
		static IEnumerable<MonoBehaviour> Running()
		{
			foreach (var go in AllGameObjects())
			{
				if (!go.m_Active) continue;
				foreach (var c in go.m_Components.ToArray())
					if (c is MonoBehaviour mb && mb.m_Enabled && Live(mb) && go.m_Active) yield return mb;
			}
		}

		/// Runs one frame.
		public static void Step()
		{
			if (WWW.s_InFlight > 0) System.Threading.Thread.Sleep(1);
			// The clock moves by the fixed FrameTime each frame, however much real time has
			// passed. In Unity, a frame's time is measured.
			Time.Advance(FrameTime);
			LoadPendingLevel();
			foreach (var mb in Running().ToArray())
			{
				if (!mb.m_Enabled || !Live(mb) || !mb.gameObject.m_Active) continue;
				if (s_Awoken.Contains(mb) && s_Started.Add(mb)) Call(mb, "Start");
			}
			// Step sends no FixedUpdate message of its own, unlike Unity, which calls FixedUpdate
			// on a fixed time step before Update.
			foreach (var mb in Running().ToArray())
				if (s_Started.Contains(mb) && mb.m_Enabled && Live(mb) && mb.gameObject.m_Active) Call(mb, "Update");
			RunCoroutines(false);
			RunInvokes();
			foreach (var mb in Running().ToArray())
				if (s_Started.Contains(mb) && mb.m_Enabled && Live(mb) && mb.gameObject.m_Active) Call(mb, "LateUpdate");
			GUI.BeginFrame();
			foreach (var mb in Running().ToArray())
				if (mb.m_Enabled && Live(mb) && Messages.Has(mb.GetType(), "OnGUI")) Call(mb, "OnGUI");
			GUI.EndFrame();
			RunCoroutines(true);
			foreach (var d in s_DestroyQueue.ToArray())
				if (Time.time >= d.time - 1e-5f) { s_DestroyQueue.Remove(d); DestroyNow(d.obj); }
		}

		public static void RunFrames(int n) { for (int i = 0; i < n && !QuitRequested; i++) Step(); }
		public static void RunFor(float seconds)
		{
			float end = Time.time + seconds;
			while (Time.time < end - 1e-5f && !QuitRequested) Step();
		}
		/// Runs frames until the condition holds or maxSeconds of game time pass; true if it held.
		public static bool RunUntil(Func<bool> condition, float maxSeconds = 10f)
		{
			float end = Time.time + maxSeconds;
			while (!condition())
			{
				if (Time.time >= end || QuitRequested) return false;
				Step();
			}
			return true;
		}

		/// A prefab the host puts under a Resources path (Resources.Prefabs) is an asset, not a scene
		/// object: this takes a tree the host built inactive out of the scene and makes its objects
		/// active as saved; it never runs, only its copies do.
		public static GameObject MakePrefab(GameObject root)
		{
			s_Objects.Remove(root);
			root.m_Active = true;
			foreach (Transform child in root.transform.m_Children.ToArray())
				MakePrefab(child.gameObject);
			return root;
		}

		/// Destroys every object and clears the loop's state (between tests).
		public static void Reset()
		{
			foreach (var go in s_Objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
			s_Objects.Clear(); s_Coroutines.Clear(); s_Invokes.Clear(); s_DestroyQueue.Clear();
			s_Awoken.Clear(); s_Started.Clear(); s_Enabled.Clear();
			s_PendingLevel = null; s_PendingLoad = null; QuitRequested = false;
			Application.SetLoadedLevel("");	// no scene loaded, as at the start
			Input.Reset();
			GUI.Reset();
		}

		internal static void Quit()
		{
			foreach (var mb in Running().ToArray()) Messages.Send(mb, "OnApplicationQuit", null, false);
			if (!Application.s_QuitCancelled) QuitRequested = true;
			Application.s_QuitCancelled = false;
		}
	}

	public class YieldInstruction { }

	public sealed partial class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal string m_MethodName;
		internal object m_Wait;
		internal float m_WakeTime;
		internal bool m_Done;
		internal int m_StartFrame = Time.frameCount;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal IEnumerator Current { get { return m_Stack.Count > 0 ? m_Stack.Peek() : m_Routine; } }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public partial class AsyncOperation : YieldInstruction
	{
		internal bool m_Done;
		public bool isDone { get { return m_Done; } }
		public float progress { get; internal set; }
	}
}
