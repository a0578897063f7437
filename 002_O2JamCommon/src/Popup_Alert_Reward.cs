/*
 * Alert popup with two layouts: OK and Cancel when a close callback is given, or a single accept
 * button when it is not. Show fills the texts and stores the callbacks. Each button runs its
 * callback and then destroys the popup. Before it appears, the popup is rotated to the device
 * orientation.
 */
using UnityEngine;

public class Popup_Alert_Reward : GUIBehaviour
{
	public UIButton m_Close;
	public UIButton m_accept;
	public UIButton m_ok;
	public UIButton m_cancel;

	public CloseDelegate m_closeHandle;
	public CloseDelegate m_okHandle;
	public FT_Text m_title;
	public FT_Text m_text1;
	public FT_Text m_text2;
	public FT_Text m_okText;
	public FT_Text m_acceptText;
	public FT_Text m_cancelText;
	public EZAnimate m_popupBG;
	public GameObject m_objPopup;
	public delegate void CloseDelegate();
	
	protected override void DoStart()
	{
		// The close button and the cancel button share OnClose, and accept and OK share OnOK.
		m_Close.SetValueChangedDelegate(this.OnClose);
		m_accept.SetValueChangedDelegate(this.OnOK);
		m_cancel.SetValueChangedDelegate(this.OnClose);
		m_ok.SetValueChangedDelegate(this.OnOK);
	}
	public override int GetGUIType ()
	{
		return (int)PopupControl.Kind.Alert;
	}

	protected override void DoOnEnable()
	{	
		
	}

	protected override void DoOnDisable()
	{
	}

	protected override void PreActivation ()
	{
		Debug.Log("PreActivation()");
		base.PreActivation ();
		this.transform.localEulerAngles = new Vector3(0, 0, GlobalData.Instance.GetOrientationAngle());
	}
	protected override void PreDeactivation ()
	{
		base.PreDeactivation ();
	}

	public void Show(CloseDelegate okDelegate, CloseDelegate closeDelegate, string text1,string text2,string title, string ok, string cancel)
	{
		// An empty label falls back to the localized OK or CANCEL text; ok and cancel must not be
		// null because .Length is read first.
		ok = ok.Length > 0 ? ok : GlobalData.GetString(StringDataEnum.UITEXT.OK);
		cancel = cancel.Length > 0 ? cancel : GlobalData.GetString(StringDataEnum.UITEXT.CANCEL);
		this.m_acceptText.SetText( GlobalData.GetString(StringDataEnum.UITEXT.OK));
		this.m_okText.SetText(ok);
		this.m_cancelText.SetText(cancel);
		this.m_title.SetText (title);
		this.m_text1.SetText (text1);
		this.m_text2.SetText (text2);	
		this.m_closeHandle = closeDelegate;
		// Passing a close callback selects the OK/Cancel layout; null selects the single accept
		// button.
		if (closeDelegate != null)
		{
			this.m_cancel.gameObject.SetActiveRecursively(true);
			this.m_ok.gameObject.SetActiveRecursively(true);
			this.m_accept.gameObject.SetActiveRecursively(false);
			this.m_okHandle = okDelegate;
		}
		else
		{
			// closeDelegate is null on this branch, so accept runs okDelegate.
			this.m_okHandle = okDelegate;
			this.m_cancel.gameObject.SetActiveRecursively(false);
			this.m_ok.gameObject.SetActiveRecursively(false);
			this.m_accept.gameObject.SetActiveRecursively(true);
		}

		this.m_popupBG.PlayAnim(0);
	}
	
	private void OnOK(IUIObject obj)
	{
		if (this.m_okHandle != null)
		{
			this.m_okHandle();
		}
		Destroy(this.gameObject);
	}

	private void OnClose(IUIObject obj)
	{
		if (this.m_closeHandle != null)
		{
			this.m_closeHandle();
		}
		Destroy(this.gameObject);
	}


}
