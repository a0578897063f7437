// Part of the stand-in for the game engine (UnityEngine): the members the play scene calls that
// the rest of the stand-in does not have, and the prefabs the host supplies. The camera keeps its
// sort mode; nothing is drawn. Prefabs are not written, so a host (a test) builds one as the
// editor would and puts it under its Resources path; Resources.Load returns it from then on.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TransparencySortMode { Default = 0, Perspective = 1, Orthographic = 2 }

	public partial class Camera
	{
		public TransparencySortMode transparencySortMode { get; set; }
	}

	public static partial class Resources
	{
		static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();

		/// The host puts a prefab under a Resources path (without extension). Build it with every
		/// object inactive so no message reaches it; here it leaves the scene and its objects turn
		/// active without messages, as an asset is: Instantiate gives active copies.
		public static void AddPrefab(string path, GameObject prefab)
		{
			foreach (var go in Tree(prefab))
			{
				Host.Unregister(go);
				go.m_Active = true;
			}
			s_Prefabs[path] = prefab;
		}

		static IEnumerable<GameObject> Tree(GameObject go)
		{
			yield return go;
			foreach (var ch in go.transform.m_Children)
				foreach (var g in Tree(ch.gameObject)) yield return g;
		}
	}

	public static partial class Host
	{
		internal static void Unregister(GameObject go) { s_Objects.Remove(go); }
	}
}
