/*
 * Shows Unity log messages on screen. Start registers a callback that prefixes each message with
 * its log type and appends it to one shared text, and OnGUI draws that text in a scroll area only
 * while visible. A 100x50 "Log" button placed at the chosen screen corner toggles visibility, and
 * OnDestroy unregisters the callback.
 */
using UnityEngine;

public class PB_DebugLogGUI : MonoBehaviour
{
	public enum EToggleLocation
	{
		TopLeft,
		TopRight,
		BottomLeft,
		BottomRight,
	}

	public Rect ScrollAreaRect;
	public EToggleLocation ToggleLocation;
	public bool ToggleViewButton = true;
	
	public bool TestText;

	/// <summary>
	/// Static, so every instance appends to and shows the same text, which is never trimmed.
	/// </summary>
	static string mLogText = string.Empty;

	Rect mBtnRect;
	Vector2 mScrollVector = Vector2.zero;
	bool mIsVisible;

	void Awake()
	{
		var btnRect = new Rect(0, 0, 100, 50);
		switch (ToggleLocation)
		{
			case EToggleLocation.TopRight: btnRect.x = Screen.width - 100; break;
			case EToggleLocation.BottomLeft: btnRect.y = Screen.height - 50; break;
			case EToggleLocation.BottomRight:
				btnRect.x = Screen.width - 100;
				btnRect.y = Screen.height - 50;
				break;
		}
		mBtnRect = btnRect;

		if (ScrollAreaRect.width == 0)
		{
			// A zero size stretches the area to the screen edge, e.g. x = 20 on an 800-wide screen
			// gives width 780.
			ScrollAreaRect.width = Screen.width - ScrollAreaRect.x;
		}
		if (ScrollAreaRect.height == 0)
		{
			ScrollAreaRect.height = Screen.height - ScrollAreaRect.y;
		}
	}

	void Start()
	{
		Application.RegisterLogCallback(SystemLogCallback);
		if (TestText)
		{
			for (int i =0 ; i < 20 ; ++i ) OnLogCallback("Test Test Test Test Test Test Test Test ");
		}
	}

	void OnDestroy()
	{
		Application.RegisterLogCallback(null);
	}

	void OnGUI()
	{
		if (mIsVisible)
		{
			GUILayout.BeginArea(ScrollAreaRect);
			GUI.Box(new Rect(0, 0, ScrollAreaRect.width - 20, ScrollAreaRect.height), string.Empty);
			mScrollVector = GUILayout.BeginScrollView(mScrollVector, GUILayout.Width(ScrollAreaRect.width));
			GUILayout.Label(mLogText);
			GUILayout.EndScrollView();
			GUILayout.EndArea();
		}

		if (ToggleViewButton && GUI.Button(mBtnRect, "Log")) OnDebugLogToggle();
	}

	void OnLogCallback(string logText)
	{
		mLogText = mLogText + logText + "\r\n";
		// An infinite y scrolls the view to the bottom, so the newest line shows on the next draw.
		mScrollVector = new Vector2(mScrollVector.x, float.PositiveInfinity);
	}

	void SystemLogCallback(string log, string stackTrace, LogType type)
	{
		var logText = "[" + type.ToString() + "] " + log;

		OnLogCallback(logText);
	}

	void OnDebugLogToggle()
	{
		mIsVisible = !mIsVisible;
	}
}
