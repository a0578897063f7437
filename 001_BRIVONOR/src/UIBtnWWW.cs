/*
 * Opens URL when the button fires. UIButton handles the input first, then the invoke event
 * schedules DoURL after delay seconds, and DoURL opens the link only when some network
 * reachability is reported. Copy carries URL over when settings are copied from another button of
 * this type.
 */
using UnityEngine;

/// <summary>
/// Subclass of UIButton that loads the URL attached to this object.
/// </summary>
[AddComponentMenu("EZ GUI/Controls/Weblink Button")]
public class UIBtnWWW : UIButton {
	/// <summary>
	/// URL to open when the button is clicked.
	/// </summary>
	public string URL;

	public override void OnInput(ref POINTER_INFO ptr) {
		if(deleted)
			return;

		base.OnInput(ref ptr);

		// if we're not active, bail
		if(!m_controlIsEnabled || IsHidden())
			return;

		// Invoke calls the method by name, so DoURL must keep its name.
		if(ptr.evt == whenToInvoke)
			Invoke("DoURL", delay);
	}

	protected void DoURL() {
		if(Application.internetReachability != NetworkReachability.NotReachable)
			Application.OpenURL(URL);
	}

	/// <summary>
	/// Copy the specified other.
	/// </summary>
	/// <param name="s">Other.</param>
	public override void Copy(SpriteRoot s) {
		Copy(s, ControlCopyFlags.All);
	}
	public override void Copy(SpriteRoot s,  ControlCopyFlags flags) {
		base.Copy(s, flags);
		// Other SpriteRoot types get only the base copy.
		if(!(s is UIBtnWWW))
			return;
		UIBtnWWW src = (UIBtnWWW)s;

		if((flags & ControlCopyFlags.Settings) == ControlCopyFlags.Settings) {
			URL = src.URL;
		}
	}

	// public class functions

	/// <summary>
	/// Static function to create an instance of UIBtnWWW.
	/// This is stupid crap that is needed because Unity doesn't
	/// find MonoBehaviours created via AddComponent in game code if not
	/// attached to a gameobject at editor time.
	/// </summary>
	/// <returns>An instance of UIBtnWWW.</returns>
	/// <param name='name'>Name of the instance.</param>
	/// <param name='pos'>World position for the instance.</param>
	public static UIBtnWWW Create(string name, Vector3 pos) { 
		// Builds a new GameObject at pos and attaches the component to it.
		GameObject go = new GameObject(name);
		go.transform.position = pos;
		return (UIBtnWWW)go.AddComponent(typeof(UIBtnWWW));
	}
	public static UIBtnWWW Create(string name, Vector3 pos, Quaternion rotation) { 
		GameObject go = new GameObject(name);
		go.transform.position = pos;
		go.transform.rotation = rotation;
		return (UIBtnWWW)go.AddComponent(typeof(UIBtnWWW));
	}
}
