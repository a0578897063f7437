/*
 * Shows a popup with two choices and a check box; Init must run first to set the texts and wire
 * the buttons and toggle. Either button clears GlobalData.ShowInduceFormal when the box is
 * checked, then destroys the popup. The formal button also selects MyInfo on the home and contents
 * menus and loads the GUI sub-scene. Rotate turns the popup body around the z axis.
 */
using UnityEngine;
using BRIVONOR;

public class GUI_InduceFormalPopup : UnityBehaviour {

	public FT_Text m_Title;
	public FT_Text m_Text1;
	public FT_Text m_Text2;
	public UIStateToggleBtn m_tglToggle;
	public SimpleSprite m_imgToggle;
	public FT_Text m_txtToggle;
	public UIButton m_btnFormal;
	public UIButton m_btnLater;
	public GameObject m_objPopup;

	public void Init()
	{
		m_Title.SetText( GlobalData.GetString( StringDataEnum.UITEXT.ALERT ) );
		m_Text1.SetText( GlobalData.GetString( StringDataEnum.POPUPTEXT.INDUCE_FORMAL_0 ) );
		m_Text2.SetText( GlobalData.GetString( StringDataEnum.POPUPTEXT.INDUCE_FORMAL_1 ) );
		m_tglToggle.SetToggleState( "Unchecked" );
		m_imgToggle.Hide( true );
		m_tglToggle.SetValueChangedDelegate( OnClicked );

		m_txtToggle.SetText( GlobalData.GetString( StringDataEnum.TUTORIALText.CHIP_IMPORMATION ) );

		m_btnFormal.SetValueChangedDelegate( OnClickedFormal );
		m_btnLater.SetValueChangedDelegate( OnClickedLater );
	}

	/// <summary>
	/// The check image is shown only while the toggle state is "Checked".
	/// </summary>
	void OnClicked(IUIObject _Obj)
	{
		if( m_tglToggle.StateName == "Checked" )
		{
			m_imgToggle.Hide( false );
		}
		else
		{
			m_imgToggle.Hide( true );
		}
	}

	public void Rotate(int nAngle)
	{
		m_objPopup.transform.localEulerAngles = new Vector3(0f, 0f, nAngle);
	}

	void OnClickedFormal(IUIObject _Obj)
	{
		if( m_tglToggle.StateName == "Checked" )
		{
			GlobalData.Instance.ShowInduceFormal = false;
		}

		GlobalData.Instance.g_SelectedHome = GlobalEnum.HomeSub.MyInfo;
		GlobalData.Instance.g_ActiveContents = GlobalEnum.ContentsSub.MyInfo;

		O2Singleton<GUI_GamePlay>.Ptr.LoadSubScene(GUI_GamePlay.SubScene.GUI);

		// The object is deactivated before Destroy, which only takes effect at the end of the
		// frame.
		gameObject.SetActiveRecursively( false );
		Destroy( gameObject );
	}

	void OnClickedLater(IUIObject _Obj)
	{
		if( m_tglToggle.StateName == "Checked" )
		{
			GlobalData.Instance.ShowInduceFormal = false;
		}

		gameObject.SetActiveRecursively( false );
		Destroy( gameObject );
	}
}
