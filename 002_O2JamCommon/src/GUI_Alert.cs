/*
 * Shows a popup with a title and two text lines in one of two button layouts. When ShowPopup gets
 * an OK callback, it shows OK and Cancel; otherwise it shows a single accept button. Close, accept
 * and cancel all run the close callback and OK runs the OK callback. Either path then destroys the
 * popup object, so each instance serves one message.
 */
using System;
using UnityEngine;
using System.Text;

public class GUI_Alert : UnityBehaviour
{
    #region Delegate

	public delegate void CloseDelegate();

    #endregion

    #region SerializeField

	public UIButton			m_Close;
    public UIButton			m_accept;
	public UIButton			m_ok;
	public UIButton			m_cancel;

    // Handle
    public CloseDelegate    m_closeHandle;
    public CloseDelegate    m_okHandle;

    public FT_Text m_title;
    public FT_Text m_text1;
    public FT_Text m_text2;

    public FT_Text m_okText;
    public FT_Text m_acceptText;
    public FT_Text m_cancelText;

    public EZAnimate m_popupBG;
    public GameObject m_objPopup;

    #endregion

    #region Protected Methods

	protected override void DoStart()
    {
		m_Close.SetValueChangedDelegate(this.OnClose);
		m_accept.SetValueChangedDelegate(this.OnClose);
		m_cancel.SetValueChangedDelegate(this.OnClose);
		m_ok.SetValueChangedDelegate(this.OnOK);
    }

    #endregion

    #region Public Methods

	public void ShowPopup(CloseDelegate closeDelegate, CloseDelegate okDelegate, string text1, string text2, string title)
    {        
        //StringData 세팅.
        m_okText.SetText(GlobalData.GetString(StringDataEnum.UITEXT.OK));
        m_acceptText.SetText(GlobalData.GetString(StringDataEnum.UITEXT.OK));
        m_cancelText.SetText(GlobalData.GetString(StringDataEnum.UITEXT.CANCEL));


        m_title.SetText(title);
        m_text1.SetText(text1);
        m_text2.SetText(text2);

        m_closeHandle = closeDelegate;

        // The OK callback decides the layout: the OK and Cancel pair appears only when it is
        // present, and the close callback stays attached in both layouts.
        if (okDelegate != null)
        {
			m_cancel.gameObject.SetActiveRecursively(true);
			m_ok.gameObject.SetActiveRecursively(true);
			m_accept.gameObject.SetActiveRecursively(false);

            m_okHandle = okDelegate;
        }
        else
        {
            m_okHandle = null;
			m_cancel.gameObject.SetActiveRecursively(false);
			m_ok.gameObject.SetActiveRecursively(false);
			m_accept.gameObject.SetActiveRecursively(true);
        }

        m_popupBG.PlayAnim(0);
    }

    public void Rotate(int nAngle)
    {
        // Sets the popup's rotation about the z axis in degrees, replacing any earlier angle.
        // Example: 90 turns it a quarter turn.
        m_objPopup.transform.localEulerAngles = new Vector3(0f, 0f, nAngle);
    }

    #endregion

    #region Event Handler

	void OnOK(IUIObject obj)
	{
		if (m_okHandle != null)
		{
			m_okHandle();
		}

		// The callback runs before the destroy request, so it can still read the popup's fields.
		Destroy(gameObject);
		
	}

	void OnClose(IUIObject obj)
    {
        if (m_closeHandle != null)
        {
            m_closeHandle();
        }

		Destroy(gameObject);
    }

    #endregion
}
