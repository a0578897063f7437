/*
 * Extends the standard button so that, with repeat on, UIManager keeps its ray always active for
 * as long as the control is ACTIVE, which lets the button keep receiving input while held; without
 * repeat, the invoke event requests one momentary ray. Disabled or hidden buttons skip this and go
 * straight to UIButton's handling, and deleted ones ignore input.
 */
using UnityEngine;

/// <summary>
/// Version of UIButton that enables repeating actions.
/// </summary>
[AddComponentMenu("EZ GUI/Controls/Action Button")]
public class UIActionBtn : UIButton {
	/// <summary>
	/// Handles the input for the control.
	/// </summary>
	/// <param name="ptr">Pointer information.</param>
	public override void OnInput(ref POINTER_INFO ptr) {
		if(deleted)
			return;

		// if we're not active, bail
		if(!m_controlIsEnabled || IsHidden()) {
			base.OnInput(ref ptr);
			return;
		}

		// update our rayactive for enabling verticle click repeating
		if(repeat) {
			// Goes back to Inactive as soon as the control leaves ACTIVE, for example on release.
			UIManager.instance.RayActive = (controlState == CONTROL_STATE.ACTIVE) ?
				UIManager.RAY_ACTIVE_STATE.AlwaysActive : UIManager.RAY_ACTIVE_STATE.Inactive;
		}
		else if(ptr.evt == whenToInvoke) {
			UIManager.instance.RayActive = UIManager.RAY_ACTIVE_STATE.Momentary;
		}

		// pass to base UIButton control
		base.OnInput(ref ptr);
	}

	// public class functions

	/// <summary>
	/// Static function to create an instance of UIActionBtn.
	/// This is stupid crap that is needed because Unity doesn't
	/// find MonoBehaviours created via AddComponent in game code if not
	/// attached to a gameobject at editor time.
	/// </summary>
	/// <returns>An instance of UIActionBtn.</returns>
	/// <param name='name'>Name of the instance.</param>
	/// <param name='pos'>World position for the instance.</param>
	public static UIActionBtn Create(string name, Vector3 pos) { 
		// Builds a new GameObject at pos and attaches the component to it.
		GameObject go = new GameObject(name);
		go.transform.position = pos;
		return (UIActionBtn)go.AddComponent(typeof(UIActionBtn));
	}
	public static UIActionBtn Create(string name, Vector3 pos, Quaternion rotation) { 
		GameObject go = new GameObject(name);
		go.transform.position = pos;
		go.transform.rotation = rotation;
		return (UIActionBtn)go.AddComponent(typeof(UIActionBtn));
	}
}
