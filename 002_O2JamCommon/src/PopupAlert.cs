/*
 * Alert popup that builds its layout from an AlertData set beforehand by SetAlert. Init hides the
 * optional parts, lets UpdateAlertInfo show the second line, text field and second button as the
 * data requires, then fills the title, first line and first button. When parts are missing,
 * elements are moved into the freed space.
 */
using UnityEngine;

public class PopupAlert : PopupBase
{
	public FT_Text m_Text1;
	public FT_Text m_Text2;

	public TextFieldControl m_TextField;
	
	public GameObject m_Button1; 
	public FT_Text m_ButtonText1;
	
	public GameObject m_Button2;
	public FT_Text m_ButtonText2;

	private AlertData mAlertData = null;

	/// <summary>
	/// SetAlert must run first, since the title and text are read from mAlertData without a null
	/// check.
	/// </summary>
	public override void Init(delegateOnClicked handler)
	{
		m_Text2.gameObject.SetActiveRecursively(false);
		m_TextField.gameObject.SetActiveRecursively(false);

		m_Button1.SetActiveRecursively( false );
		m_Button2.SetActiveRecursively( false );

		UpdateAlertInfo();

		SetTitle( mAlertData.Title );
		m_Text1.SetText( mAlertData.Text1 );

		m_Button1.SetActiveRecursively( true );
		m_ButtonText1.SetText( mAlertData.ButtonText1 );

		base.Init(handler);
	}

	public void UpdateAlertInfo()
	{
		if ( mAlertData == null ) return;

		bool shouldTextMove = false;

		// When Text2 is missing its line stays hidden, and the text field or the first line moves
		// into its place.
		if ( !string.IsNullOrEmpty( mAlertData.Text2 ) )
		{
			m_Text2.SetText( mAlertData.Text2 );
			m_Text2.gameObject.SetActiveRecursively(true);

		}else
		{
			shouldTextMove = true;
		}
		
		if ( mAlertData.UseTextField )
		{
			if ( shouldTextMove )
			{
				Vector3 tmpPos = m_TextField.transform.localPosition;
				tmpPos.y = m_Text2.transform.localPosition.y;
				m_TextField.transform.localPosition = tmpPos; 
			}
			
			m_TextField.Init(0.0f,mAlertData.TextFieldShowHandler , mAlertData.TextFieldInputHandler);
			m_TextField.gameObject.SetActiveRecursively(true);

			// Values -1 to -4 preload the matching default album name; any other value leaves the
			// field as Init set it.
			switch ( GlobalData.Instance.tryCreateAlbum )
			{
			case -1:
				m_TextField.SetText( GlobalData.Instance.DEFAULT_ALBUM_NAME1 );
				break;
			case -2:
				m_TextField.SetText( GlobalData.Instance.DEFAULT_ALBUM_NAME2 );
				break;
			case -3:
				m_TextField.SetText( GlobalData.Instance.DEFAULT_ALBUM_NAME3 );
				break;
			case -4:
				m_TextField.SetText( GlobalData.Instance.DEFAULT_ALBUM_NAME4 );
				break;
			default:
				break;
			};
			
		}else if ( shouldTextMove )
		{
			Vector3 tmpPos = m_Text1.transform.localPosition;
			tmpPos.y = 0.0f;
			m_Text1.transform.localPosition = tmpPos;
		}
		
		// With one button, button 1 is moved to x = 0; otherwise button 2 is shown with its label.
		if ( string.IsNullOrEmpty( mAlertData.ButtonText2 ) )
		{
			Vector3 tmpPos = m_Button1.transform.localPosition;
			tmpPos.x = 0.0f;
			m_Button1.transform.localPosition = tmpPos;
			
		}else
		{
			m_Button2.SetActiveRecursively( true );
			m_ButtonText2.SetText( mAlertData.ButtonText2 );
		}
	}
	
	/// <summary>
	/// Only stores the data for the next Init; the returned height is always 0.
	/// </summary>
	public float SetAlert( AlertData data )
	{
		this.mAlertData = data;

		float height = 0.0f;

		return height;
	}

}
