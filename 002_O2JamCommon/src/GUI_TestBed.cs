/*
 * Draws debug buttons only when testType is GooglePlayExitTest: one places a single exit popup
 * prefab under this object, the other quits the application.
 */
using System;
using UnityEngine;

public class GUI_TestBed : GUIBehaviour
{
	public enum TestType
	{
		None,
		GooglePlayExitTest
	}
	
	public GUI_TestBed.TestType testType = GUI_TestBed.TestType.None;
	private GameObject obj;
	
	protected void OnGUI()
	{
		if (this.testType == TestType.GooglePlayExitTest)
		{
			this.onGooglePlayExitTestGUI();
		}
	}
	
	private void onGooglePlayExitTestGUI()
	{
		if (GUI.Button(new Rect(10f, 10f, 300f, 100f), "Pop Exit Dialog!"))
		{
			// A press does nothing while the popup made by an earlier press still exists, so only
			// one instance is kept.
			if (this.obj != null)
			{
				return;
			}
			GameObject gameObject = LocalizeManager.PrefabLoad("_Android/AndroidExitPopup");
			this.obj = (GameObject)UnityEngine.Object.Instantiate(gameObject);
			this.obj.transform.parent = base.gameObject.transform;
			// Zeroing the local position places the popup on this object.
			this.obj.transform.localPosition = Vector3.zero;
			EZCamera.Rescale(this.obj);
			EZCamera.Sort();
		}
		if (GUI.Button(new Rect(10f, 120f, 300f, 100f), "Application Exit!"))
		{
			Application.Quit();
		}
	}
}
