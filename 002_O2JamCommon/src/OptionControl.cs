/*
 * Pairs a Portrait and a Landscape toggle button. ActiveControl shows the control, sets the
 * toggles from the current orientation and registers the change handler. Close removes the handler
 * and hides the control again.
 */
using UnityEngine;

public class OptionControl : UnityBehaviour {

	public UIStateToggleBtn m_Portrait;
	public UIStateToggleBtn m_Landscape;

	void OnChangeDisplay( IUIObject obj )
	{
		// Any sender other than m_Portrait is treated as Landscape. The orientation changes only
		// when the pressed toggle has reached the "Active" state.
		UIStateToggleBtn Button = (UIStateToggleBtn)obj;
		if ( Button == m_Portrait )
		{
			Debug.Log("Portrait - " + Button.StateName );
			if ( Button.StateName == "Active" )
				GlobalData.Instance.DisplayChange( ScreenOrientation.Portrait );
		}
		else
		{
			Debug.Log("Landscape - " + Button.StateName );
			if ( Button.StateName == "Active" )
				GlobalData.Instance.DisplayChange( ScreenOrientation.LandscapeLeft );
		}
	}
	
	public void ActiveControl()
	{
		gameObject.SetActiveRecursively( true );
		m_Portrait.SetToggleState( GlobalData.Instance.CurrentDisplay == ScreenOrientation.Portrait ? "Active" : "Normal" );
		// Any orientation other than Portrait marks Landscape as the active toggle.
		m_Landscape.SetToggleState( GlobalData.Instance.CurrentDisplay == ScreenOrientation.Portrait ? "Normal" : "Active" );
		m_Portrait.SetValueChangedDelegate( OnChangeDisplay );
		m_Landscape.SetValueChangedDelegate( OnChangeDisplay );
	}

	public void Close()
	{
		m_Portrait.SetValueChangedDelegate( null );
		m_Landscape.SetValueChangedDelegate( null );
		gameObject.SetActiveRecursively( false );
	}

}
