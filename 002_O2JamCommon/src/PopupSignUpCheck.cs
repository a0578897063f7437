/*
 * Shows the entered ID and e-mail for confirmation, with a checkbox toggle. The toggle starts
 * unchecked with its check image hidden. Each change shows or hides the image and writes the state
 * name into mParams[0], and getParams returns that same array.
 */
using UnityEngine;
using System.Text;

public class PopupSignUpCheck : PopupBase
{
	public FT_Text m_Title;
    public FT_Text m_Text1;
	public FT_Text m_Text2;
	public UIStateToggleBtn m_tglToggle;
	public SimpleSprite m_imgToggle;
	public FT_Text m_txtToggle;

	public override void Init(PopupBase.delegateOnClicked handler)
	{
		base.Init(handler);
		mShowTitle = false;
		
		m_Title.SetText( GlobalData.GetString(StringDataEnum.UITEXT.ALERT) );
        m_Text1.SetText( GlobalData.GetString(StringDataEnum.POPUPTEXT.SIGNUP_CHECK_TEXT) );
		m_Text2.SetText( string.Format( "ID : {0}\nE-MAIL : {1}", GlobalData.Instance.UserName, GlobalData.Instance.Email) );
		m_tglToggle.SetToggleState("Unchecked");
		m_imgToggle.Hide(true);
		m_tglToggle.SetValueChangedDelegate(OnClicked);
		m_txtToggle.SetText( GlobalData.GetString(StringDataEnum.POPUPTEXT.SIGNUP_CHECK_TOGGLE) );
		
		// Set after base.Init, replacing any earlier params, so index 0 tracks this toggle's state
		// name.
		mParams = new object[1];
		mParams[0] = m_tglToggle.StateName;
	}
	
	void OnClicked(IUIObject _Obj)
	{
		if(m_tglToggle.StateName == "Checked")
		{
			m_imgToggle.Hide(false);
		}
		else
		{
			m_imgToggle.Hide(true);
		}
		
		mParams[0] = m_tglToggle.StateName;
	}
	
	public override object[] getParams()
	{
		return mParams;
	}
}
