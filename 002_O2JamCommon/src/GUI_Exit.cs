/*
 * Screen for the AndroidExit GUI type: it rotates its input blocker to the current orientation on
 * activation, quits on OK and deactivates itself on Cancel.
 */
using UnityEngine;

//--------------------------------------------------------------------------------
public class GUI_Exit : GUIBehaviour
{
	public GameObject blockInput;

	public override int GetGUIType()
	{
		return (int)GlobalEnum.GUIType.AndroidExit;
	}

	protected override void DoOnEnable()
	{
	}

	protected override void DoOnDisable()
	{
	}

	protected override void PreActivation()
	{
		Debug.Log("PreActivation()");
		base.PreActivation();

		// The orientation angle is applied as a z rotation on every activation.
		blockInput.transform.localEulerAngles = new Vector3(0, 0, GlobalData.Instance.GetOrientationAngle());
	}

	protected override void PreDeactivation()
	{
		base.PreDeactivation();
	}

	//--------------------------------------------------------------------------------
	private void OnClickedOk()
	{
		Application.Quit();
	}

	private void OnClickedCancel()
	{
		gameObject.SetActiveRecursively(false);
	}
}
