// Part of the stand-in for the game engine (UnityEngine): the members the FreeType text (FT_Text)
// calls that the rest of the stand-in does not have (Unity 3 names).
namespace UnityEngine
{
	public partial class Mesh
	{
		/// Unity 3: the second UV set under its older name (the same array as uv2).
		public Vector2[] uv1
		{
			get { return uv2; }
			set { uv2 = value; }
		}
	}
}
