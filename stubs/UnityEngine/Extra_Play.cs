// Part of the stand-in for the game engine (UnityEngine): the members the play scene calls that
// the rest of the stand-in does not have. The camera keeps its sort mode; nothing is drawn.
namespace UnityEngine
{
	public enum TransparencySortMode { Default = 0, Perspective = 1, Orthographic = 2 }

	public partial class Camera
	{
		public TransparencySortMode transparencySortMode { get; set; }
	}
}
