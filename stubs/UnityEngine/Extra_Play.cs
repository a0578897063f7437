// Part of the stand-in for the game engine (UnityEngine): the members the play scene calls that
// the rest of the stand-in does not have. The camera keeps its sort mode; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TransparencySortMode { Default, Orthographic }

	public partial class Camera
	{
		public TransparencySortMode transparencySortMode { get; set; }
	}

	public static partial class Resources
	{
		/// Prefabs are not files here: the host puts an object under the Resources path a scene's
		/// prefab had, and Load gives it back. (The same declaration as in Extra_Start.cs of the
		/// start branch, with the same line in Load: keep one when both are merged.)
		public static readonly Dictionary<string, Object> Prefabs = new Dictionary<string, Object>();
	}
}
