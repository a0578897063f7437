/*
 * In-game pause popup. DoStart connects five buttons by method name, with both close and resume
 * going to OnClose, and hides both sync panels. Update sets up the speed setting once on the first
 * frame. OnClose, OnExit and OnNext each call their handler, clear it and destroy the popup.
 * OnSync swaps the main panel for the landscape or portrait sync panel, and closing that panel
 * swaps back.
 */
using UnityEngine;

public class GUI_PausePopup : UnityBehaviour
{
	public string TitleString;
	public UIButton CloseBtn;
	public UIButton ResumeBtn;
	public UIButton ExitBtn;
	public UIButton NextBtn;
	public UIButton SyncBtn;
	public GameObject Popup;

	public PopupSpeedSetting	speedSetting;
	public SyncController syncController_L;
	public SyncController syncController_P;

	PopupControl.delegatePopupClose OnCloseHandler;
	PopupControl.delegatePopupClose OnExitHandler;
	PopupControl.delegatePopupClose OnNextHandler;
	public PopupControl.delegatePopupClose CloseHandler { set { OnCloseHandler = value; } }
	public PopupControl.delegatePopupClose ExitHandler { set { OnExitHandler = value; } }
	public PopupControl.delegatePopupClose NextHandler { set { OnNextHandler = value; } }
	/// <summary>
	/// Reset in DoStart so the first Update initializes speedSetting exactly once.
	/// </summary>
	bool m_init;

	protected override void DoStart()
	{
		m_init = false;

		CloseBtn.scriptWithMethodToInvoke = this;
		CloseBtn.methodToInvoke = "OnClose";

		ResumeBtn.scriptWithMethodToInvoke = this;
		ResumeBtn.methodToInvoke = "OnClose";

		ExitBtn.scriptWithMethodToInvoke = this;
		ExitBtn.methodToInvoke = "OnExit";

		NextBtn.scriptWithMethodToInvoke = this;
		NextBtn.methodToInvoke = "OnNext";

		SyncBtn.scriptWithMethodToInvoke = this;
		SyncBtn.methodToInvoke = "OnSync";

		syncController_L.gameObject.SetActiveRecursively(false);
		syncController_P.gameObject.SetActiveRecursively(false);
		syncController_L.CloseHandler = OnSyncPopupClose;
		syncController_P.CloseHandler = OnSyncPopupClose;

	}

	void Update()
	{
		if (!m_init) {
			m_init = true;
			// A null delegate is passed, so the speed setting has no close callback.
			speedSetting.Init ((PopupBase.delegateOnClicked)null);		// popup close not support
		}
	}

	public void SetNextButtonState( bool bEnable )
	{
		NextBtn.controlIsEnabled = bEnable;
		if (bEnable) {
			// The first child of the Next button is shown only while the button is enabled.
			NextBtn.transform.GetChild (0).gameObject.active = true;
			NextBtn.SetControlState (UIButton.CONTROL_STATE.NORMAL);
		} else {
			NextBtn.SetControlState (UIButton.CONTROL_STATE.DISABLED);
			NextBtn.transform.GetChild (0).gameObject.active = false;
		}
	}

	public void Rotate(int nAngle)
	{
		Popup.transform.localEulerAngles = new Vector3(0.0f, 0.0f, nAngle);
	}


	void OnSyncPopupClose()
	{
		syncController_L.gameObject.SetActiveRecursively(false);
		syncController_P.gameObject.SetActiveRecursively(false);
		Popup.gameObject.SetActiveRecursively(true);
	}

	public void OnSync()
	{
		// Both landscape orientations use the _L panel; every other orientation uses the _P panel.
		if (GlobalData.Instance.g_NativeOrientation == ScreenOrientation.LandscapeRight) {
			syncController_L.gameObject.SetActiveRecursively(true);		
			Popup.gameObject.SetActiveRecursively(false);
		} else if ( GlobalData.Instance.g_NativeOrientation == ScreenOrientation.LandscapeLeft) {		
			syncController_L.gameObject.SetActiveRecursively(true);
			Popup.gameObject.SetActiveRecursively(false);
		} else {
			syncController_P.gameObject.SetActiveRecursively(true);
			Popup.gameObject.SetActiveRecursively(false);
		}
	}

	public void OnNext()
	{
		if( OnNextHandler != null )
		{
			OnNextHandler(this.gameObject);
		}
		// Cleared after the call so the handler cannot run a second time before the popup is gone.
		OnNextHandler = null;

		Close();
	}
	
	public void OnExit()
	{
		if( OnExitHandler != null )
		{
			OnExitHandler(this.gameObject);
		}
		OnExitHandler = null;

		Close();
	}

	public void OnClose()
	{
		if( OnCloseHandler != null )
		{
			OnCloseHandler(this.gameObject);
		}
		OnCloseHandler = null;

		Close();
	}

	public void Close()
	{
		// Deactivated first because Destroy only takes effect later in the frame.
		gameObject.SetActiveRecursively(false);
		GameObject.Destroy(gameObject);
	}
}
