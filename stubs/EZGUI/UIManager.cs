// Stands in for the UI sprite library (EZ GUI): UIManager, the one object that holds the UI
// cameras and the input settings. Headless: no rays are cast (controls get their input through
// OnInput), so it only keeps the settings the controls read.
using UnityEngine;

public class UIManager : MonoBehaviour
{
	public enum RAY_ACTIVE_STATE
	{
		Inactive,
		Momentary,
		AlwaysActive,
	}

	static UIManager s_instance;

	/// Pointer travel in pixels before a press counts as a drag.
	public float dragThreshold = 8f;
	public EZCameraSettings[] uiCameras = { new EZCameraSettings() };
	public RAY_ACTIVE_STATE rayActive = RAY_ACTIVE_STATE.Inactive;

	public RAY_ACTIVE_STATE RayActive
	{
		get { return rayActive; }
		set { rayActive = value; }
	}

	public static bool Exists() { return s_instance != null || FindObjectOfType<UIManager>() != null; }

	/// The scene's UIManager; one is made when the scene has none.
	public static UIManager instance
	{
		get
		{
			if (s_instance == null) s_instance = FindObjectOfType<UIManager>();
			if (s_instance == null) s_instance = new GameObject("UIManager").AddComponent<UIManager>();
			return s_instance;
		}
	}

	void Awake()
	{
		if (s_instance == null) s_instance = this;
	}
}
