// Part of the stand-in for the game engine (UnityEngine): the members the start (PB_Application,
// GlobalData, _O2JamU_Application) and its host need that the rest of the stand-in does not have.
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Camera
	{
		/// The projection is always worked out from the camera's settings here, so there is no
		/// custom matrix to drop.
		public void ResetProjectionMatrix() { }
	}

	public static partial class Resources
	{
		/// Prefabs are not files here: the host puts an object under the Resources path a scene's
		/// prefab had, and Load gives it back.
		public static readonly Dictionary<string, Object> Prefabs = new Dictionary<string, Object>();
	}
}
