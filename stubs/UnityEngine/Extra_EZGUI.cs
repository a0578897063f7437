// Part of the stand-in for the game engine (UnityEngine): the members the UI library stand-in
// and the project's UI helpers call that the rest of the stand-in does not have (Unity 3 names).
namespace UnityEngine
{
	public partial class Component
	{
		/// Unity 3: the active flag of the component's GameObject.
		public bool active
		{
			get { return gameObject.active; }
			set { gameObject.active = value; }
		}
	}
}
