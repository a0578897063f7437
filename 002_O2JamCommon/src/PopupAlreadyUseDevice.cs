/*
 * Popup shown when the device cannot log in, either because it is unsupported or because it is
 * already registered. Init runs the base setup, hides the title and blanks all three lines.
 * UpdateParam then picks one of the two messages from the disconnect code and the device's MAC
 * address.
 */
using UnityEngine;

public class PopupAlreadyUseDevice : PopupBase
{
	public FT_Text m_Text1;
	public FT_Text m_Text2;
	public FT_Text m_Text3;
	public override void Init(delegateOnClicked handler)
	{
		base.Init(handler);
		mShowTitle = false;
		Clear();
	}
	public override void UpdateParam(params object[] _Params)
	{
		base.UpdateParam( _Params );
		// _Params[0] must be a boxed int, because the cast to int comes before the enum
		// conversion.
		BRIVONOR.DisconnectErrorCode errorCode = (BRIVONOR.DisconnectErrorCode)((int)_Params[0]);
		// A null or empty MAC address is also treated as an unsupported device.
		if( errorCode == BRIVONOR.DisconnectErrorCode.NotSupportDevice 
		   || PBN_System_Helper.Instance.GetMacAddress() == null 
		   || PBN_System_Helper.Instance.GetMacAddress() == string.Empty )
		{
			//기기 미지원
			m_Text1.SetText( string.Empty );
			m_Text2.SetText( string.Empty );
			m_Text3.SetText( GlobalData.GetString( StringDataEnum.POPUPTEXT.DEVICE_IS_NOT_SUPPORT ) );

		}else
		{
			//기기 중복
			m_Text1.SetText( GlobalData.GetString( StringDataEnum.POPUPTEXT.ALREADY_REGISTERED_0 ) );
			m_Text2.SetText( GlobalData.GetString( StringDataEnum.POPUPTEXT.ALREADY_REGISTERED_1 ) );
			m_Text3.SetText( string.Empty );
		}
	}
	private void Clear()
	{
		m_Text1.SetText( string.Empty );
		m_Text2.SetText( string.Empty );
		m_Text3.SetText( string.Empty );
	}
}
