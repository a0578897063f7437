// Part of the stand-in for the game engine (UnityEngine): a prefab the host puts under a Resources
// path (Resources.Prefabs) is an asset, not a scene object. The result screens' prefabs are active
// as the editor saved them, so their copies wake when Instantiate makes them.
namespace UnityEngine
{
	public static partial class Host
	{
		/// Takes a tree the host built (inactive, so nothing in it woke) out of the scene and makes
		/// its objects active as saved; it never runs, only its copies do.
		public static GameObject MakePrefab(GameObject root)
		{
			s_Objects.Remove(root);
			root.m_Active = true;
			foreach (Transform child in root.transform.m_Children.ToArray())
				MakePrefab(child.gameObject);
			return root;
		}
	}
}
