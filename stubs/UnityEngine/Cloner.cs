// Stand-in for the game engine (UnityEngine): Instantiate. Clones a GameObject tree with its
// components' serialized fields (public, or marked SerializeField); references to objects inside
// the tree point at their copies, other references stay.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (ReferenceEquals(original, null)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null) return original.CloneAsset();

			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var copy = CloneTree(srcGo, map, null);
			copy.name = srcGo.name + "(Clone)";
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			foreach (var pair in map)
				if (pair.Key is Component src && !(src is Transform)) CopyFields(src, pair.Value, map);
			Wake(copy);
			return original is GameObject ? copy : (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map, Transform parent)
		{
			var go = new GameObject(src.name);
			go.m_Active = false; // woken after the fields are copied
			go.tag = src.tag; go.layer = src.layer;
			map[src] = go; map[src.transform] = go.transform;
			if (parent != null) go.transform.SetParent(parent, false);
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (var c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				var nc = (Component)RuntimeHelpers.GetUninitializedObject(c.GetType());
				var ctor = c.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				ctor?.Invoke(nc, null);
				if (nc is Behaviour b) b.m_Enabled = ((Behaviour)c).m_Enabled;
				go.AttachComponent(nc);
				map[c] = nc;
			}
			foreach (var ch in src.transform.m_Children) CloneTree(ch.gameObject, map, go.transform);
			go.m_Active = src.m_Active;
			go.m_PendingWake = true;
			return go;
		}

		static void Wake(GameObject go)
		{
			go.m_PendingWake = false;
			if (go.m_Active) Host.Activated(go);
			foreach (var ch in go.transform.m_Children.ToArray()) Wake(ch.gameObject);
		}

		// The engine's serializer gives a new component's null serialized fields a value: "" for a
		// string, an empty array or list, a new object of a [Serializable] class.
		public static void InitSerializedFields(object o)
		{
			for (var t = o.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
			{
				if (t.Namespace == "UnityEngine") break;
				foreach (var f in t.GetFields(Fields))
				{
					if (!Serialized(f) || f.GetValue(o) != null) continue;
					var ft = f.FieldType;
					if (ft == typeof(string)) f.SetValue(o, "");
					else if (ft.IsArray && ft.GetArrayRank() == 1) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(ft));
					else if (ft.IsClass && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft) && ft.IsDefined(typeof(SerializableAttribute), false)
						&& !ft.IsAbstract && ft.GetConstructor(Type.EmptyTypes) != null && f.FieldType != t)
						f.SetValue(o, Activator.CreateInstance(ft));
				}
			}
		}

		static bool Serialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized || f.IsDefined(typeof(CompilerGeneratedAttribute))) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			for (var t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
				foreach (var f in t.GetFields(Fields))
					if (Serialized(f) || (t.Namespace == "UnityEngine" && !f.IsStatic && !f.Name.StartsWith("m_GameObject")))
						f.SetValue(dst, CloneValue(f.GetValue(src), map));
		}

		static object CloneValue(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			if (v is Delegate) return v;
			if (v is Array a)
			{
				var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(CloneValue(a.GetValue(i), map), i);
				return na;
			}
			var type = v.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(type);
				foreach (var x in (IList)v) nl.Add(CloneValue(x, map));
				return nl;
			}
			if (type.IsValueType || type.IsDefined(typeof(SerializableAttribute), false))
			{
				var copy = RuntimeHelpers.GetUninitializedObject(type);
				for (var t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach (var f in t.GetFields(Fields))
						if (!f.IsStatic) f.SetValue(copy, type.IsValueType || Serialized(f) ? CloneValue(f.GetValue(v), map) : f.GetValue(v));
				return copy;
			}
			// A value of any other type in a serialized field is shared by reference with the
			// original, as a delegate is above. An example is a Dictionary in a public field.
			// Unity does not serialize such fields, so its copy never gets the original's object.
			return v;
		}
	}

	public sealed partial class GameObject
	{
		internal bool m_PendingWake;
	}
}
