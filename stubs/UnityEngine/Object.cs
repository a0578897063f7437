// Stand-in for the game engine (UnityEngine): Object, GameObject, Component, Behaviour,
// MonoBehaviour. Headless: objects live in memory, messages are found by reflection and the
// frame loop is driven by the host (see Host.cs). Only the members the project calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum HideFlags { None = 0, HideAndDontSave = 13 }
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public partial class Object
	{
		static int s_NextId;
		readonly int m_Id = ++s_NextId;
		internal bool m_Destroyed;
		string m_Name = "";

		public virtual string name { get { return m_Name; } set { m_Name = value ?? ""; } }
		public HideFlags hideFlags { get; set; }
		public int GetInstanceID() { return m_Id; }
		public override int GetHashCode() { return m_Id; }
		public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && m_Destroyed); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		// A copy of a plain asset (material, mesh, texture...): memberwise, arrays copied.
		internal virtual Object CloneAsset()
		{
			var copy = (Object)MemberwiseClone();
			typeof(Object).GetField("m_Id", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(copy, ++s_NextId);
			return copy;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original, null, null); }

		public static void Destroy(Object obj) { Host.Destroy(obj, 0f); }
		public static void DestroyObject(Object obj) { Host.Destroy(obj, 0f); }
		public static void DestroyImmediate(Object obj) { Host.DestroyNow(obj); }
		/// <summary>
		/// The allowDestroyingAssets flag is ignored in this stub, so an asset is destroyed like
		/// any scene object; Unity refuses to destroy an asset unless that flag is true and logs an
		/// error instead.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { Host.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.m_DontDestroy = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (var o in Host.AllObjects(type)) return o;
			return null;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type type) { return new List<Object>(Host.AllObjects(type)).ToArray(); }
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var list = new List<T>();
			foreach (var o in Host.AllObjects(typeof(T))) list.Add((T)o);
			return list.ToArray();
		}
	}

	public sealed partial class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_Active = true;
		internal bool m_DontDestroy;
		Transform m_Transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			m_Transform = new Transform();
			AttachComponent(m_Transform);
			Host.Register(this);
			foreach (var t in components) AddComponent(t);
		}

		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }

		// Unity 3: each object keeps its own flag; children keep theirs.
		public bool active
		{
			get { return m_Active; }
			set
			{
				if (m_Active == value) return;
				m_Active = value;
				if (value) Host.Activated(this); else Host.Deactivated(this);
			}
		}
		public bool activeSelf { get { return m_Active; } }
		public bool activeInHierarchy
		{
			get
			{
				for (var t = transform; t != null; t = t.parent) if (!t.gameObject.m_Active) return false;
				return true;
			}
		}
		public void SetActiveRecursively(bool state)
		{
			active = state;
			foreach (var c in transform.m_Children.ToArray()) c.gameObject.SetActiveRecursively(state);
		}

		internal void AttachComponent(Component c)
		{
			c.m_GameObject = this;
			c.name = name;
			m_Components.Add(c);
		}

		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return transform;
			// Components the type requires come first, as the engine adds them.
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (req.m_Type0 != null && GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			Cloner.InitSerializedFields(c);
			AttachComponent(c);
			Host.ComponentAdded(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (var c in m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() where T : class
		{
			foreach (var c in m_Components) if (!c.m_Destroyed && c is T t) return t;
			return null;
		}
		public Component GetComponent(string type) { var t = Host.FindType(type); return t == null ? null : GetComponent(t); }
		public T[] GetComponents<T>() where T : class { return Cast<T>(Collect(typeof(T), false, true, false)); }
		public Component GetComponentInChildren(Type type)
		{
			var l = Collect(type, true, false, true);
			return l.Count > 0 ? l[0] : null;
		}
		public T GetComponentInChildren<T>() where T : class { return GetComponentInChildren(typeof(T)) as T; }
		public T[] GetComponentsInChildren<T>() where T : class { return Cast<T>(Collect(typeof(T), true, false, false)); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class { return Cast<T>(Collect(typeof(T), true, includeInactive, false)); }

		static T[] Cast<T>(List<Component> l) where T : class
		{
			var a = new T[l.Count];
			for (int i = 0; i < a.Length; i++) a[i] = l[i] as T;
			return a;
		}

		List<Component> Collect(Type type, bool children, bool includeInactive, bool firstOnly)
		{
			var result = new List<Component>();
			CollectInto(result, type, children, includeInactive, firstOnly);
			return result;
		}
		void CollectInto(List<Component> result, Type type, bool children, bool includeInactive, bool firstOnly)
		{
			if (!includeInactive && !m_Active) return;
			foreach (var c in m_Components)
			{
				if (c.m_Destroyed || !type.IsInstanceOfType(c)) continue;
				result.Add(c);
				if (firstOnly) return;
			}
			if (!children) return;
			foreach (var ch in transform.m_Children)
			{
				ch.gameObject.CollectInto(result, type, true, includeInactive, firstOnly);
				if (firstOnly && result.Count > 0) return;
			}
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (var c in m_Components.ToArray())
				if (c is MonoBehaviour mb && !c.m_Destroyed)
					received |= Messages.Send(mb, methodName, value, true);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		// Finds an active object by name, or by a path "a/b/c" from a root.
		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				var parts = name.TrimStart('/').Split('/');
				foreach (var go in Host.AllGameObjects())
				{
					if (go.transform.parent != null || go.name != parts[0]) continue;
					var t = go.transform.Find(string.Join("/", parts, 1, parts.Length - 1));
					if (parts.Length == 1) t = go.transform;
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			foreach (var go in Host.AllGameObjects()) if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var l = new List<GameObject>();
			// A tag that was never defined gives an empty array in this stub, unlike Unity, which
			// throws a UnityException for an undefined tag.
			foreach (var go in Host.AllGameObjects()) if (go.tag == tag && go.m_Active) l.Add(go);
			return l.ToArray();
		}
	}

	public partial class Component : Object
	{
		internal GameObject m_GameObject;
		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject == null ? null : m_GameObject.transform; } }
		public override string name
		{
			get { return m_GameObject != null ? m_GameObject.name : base.name; }
			set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; }
		}
		/// Unity 3: the active flag of the component's GameObject.
		public bool active { get { return gameObject.active; } set { gameObject.active = value; } }

		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : class { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : class { return gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class { return gameObject.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { gameObject.SendMessage(methodName, options); }

		public Renderer renderer { get { return gameObject.renderer; } }
		public AudioSource audio { get { return gameObject.audio; } }
		public Animation animation { get { return gameObject.animation; } }
		public Collider collider { get { return gameObject.collider; } }
	}

	public partial class Behaviour : Component
	{
		internal bool m_Enabled = true;
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				Host.EnabledChanged(this);
			}
		}
	}

	public partial class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Messages.Find(GetType(), methodName, value == null ? 0 : 1) ?? Messages.Find(GetType(), methodName, 0);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var r = m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null) as IEnumerator;
			return r == null ? null : Host.StartCoroutine(this, r, methodName);
		}
		public void StopCoroutine(string methodName) { Host.StopCoroutines(this, c => c.m_MethodName == methodName); }
		public void StopAllCoroutines() { Host.StopCoroutines(this, c => true); }

		public void Invoke(string methodName, float time) { Host.AddInvoke(this, methodName, time, -1f); }
		public void CancelInvoke(string methodName) { Host.CancelInvoke(this, methodName); }
	}

	// Finds and calls message methods (public or not, declared on the type or a base type).
	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo[]> s_Cache = new Dictionary<(Type, string), MethodInfo[]>();
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static MethodInfo[] All(Type type, string name)
		{
			if (s_Cache.TryGetValue((type, name), out var found)) return found;
			var list = new List<MethodInfo>();
			for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var m in t.GetMethods(Flags))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition && !list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition()))
						list.Add(m);
			return s_Cache[(type, name)] = list.ToArray();
		}

		public static MethodInfo Find(Type type, string name, int argCount)
		{
			foreach (var m in All(type, name)) if (m.GetParameters().Length == argCount) return m;
			return null;
		}

		public static bool Has(Type type, string name) { return All(type, name).Length > 0; }

		// Calls the method; exceptions are logged as the engine does and the caller goes on.
		public static bool Send(MonoBehaviour target, string name, object value, bool withArg)
		{
			var ms = All(target.GetType(), name);
			if (ms.Length == 0) return false;
			MethodInfo m = null;
			if (withArg && value != null)
				foreach (var x in ms) if (x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType.IsInstanceOfType(value)) { m = x; break; }
			if (m == null) foreach (var x in ms) if (x.GetParameters().Length == 0) { m = x; break; }
			if (m == null) foreach (var x in ms) if (x.GetParameters().Length == 1 && (value == null || x.GetParameters()[0].ParameterType.IsInstanceOfType(value))) { m = x; break; }
			if (m == null) return false;
			object result;
			try
			{
				var p = m.GetParameters();
				object arg = value;
				if (p.Length == 1 && arg == null && p[0].ParameterType.IsValueType) arg = Activator.CreateInstance(p[0].ParameterType);
				result = m.Invoke(target, p.Length == 1 ? new[] { arg } : null);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return true; }
			if (result is IEnumerator routine) Host.StartCoroutine(target, routine, name);
			return true;
		}
	}
}
