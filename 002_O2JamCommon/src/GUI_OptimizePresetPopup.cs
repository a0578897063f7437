/*
 * Popup for choosing one of four optimization presets. Init checks the radio button for the
 * current setting and colours each icon. It attaches the click handlers and sets m_bInit last, so
 * changes made during setup neither save nor close. Picking a preset stores it in GlobalData,
 * closes the banner ad and closes the popup through a transition animation. The custom preset
 * instead opens the option screen and destroys the popup at once. On close, the checkbox decides
 * whether the popup should be shown again.
 */
using UnityEngine;

public class GUI_OptimizePresetPopup : UnityBehaviour 
{
	public UIButton m_btnClose;
	public FT_Text m_Text;

	public UIRadioBtn	m_btnHighQuality;
	public UIRadioBtn	m_btnBalance;
	public UIRadioBtn	m_btnHighPerformance;
	public UIRadioBtn	m_btnCustom;

	public PackedSprite m_imgHighQuality;
	public PackedSprite m_imgBalance;
	public PackedSprite m_imgHighPerformance;
	public PackedSprite m_imgCustom;

	public GameObject	m_objPopup;

	private EZValueChangedDelegate mOnClickCloseHandler;

	/// <summary>
	/// False until Init finishes. The click handlers ignore value changes made before then.
	/// </summary>
	private bool		m_bInit = false;

	public GameObject        m_checkImg;
	public UIStateToggleBtn  m_check;

	public void Init(EZValueChangedDelegate _OnClickCloseeHandler)
	{
		mOnClickCloseHandler = _OnClickCloseeHandler;

		m_btnClose.SetValueChangedDelegate(OnCloseClicked);

		m_Text.SetText(GlobalData.GetString( StringDataEnum.AlertMsg.SELECT_OPTIMIZE_OPTION ));

		if(GlobalData.Instance.IsOptionCustom == true)	//트라이얼 중 바꿨을 수 있기 때문에 체크 
		{
			// IsOptionCustom overrides the stored preset, so the custom button is the one shown
			// checked.
			GlobalData.Instance.OptionOptimize = GlobalEnum.OPTIMIZE.CUSTOM;
		}

		switch(GlobalData.Instance.OptionOptimize)
		{
			case GlobalEnum.OPTIMIZE.HIGH_QUALITY:		m_btnHighQuality.Value = true;		break;
			case GlobalEnum.OPTIMIZE.BALANCE:			m_btnBalance.Value = true;			break;
			case GlobalEnum.OPTIMIZE.HIGH_PERFORMANCE:	m_btnHighPerformance.Value = true;	break;
			case GlobalEnum.OPTIMIZE.CUSTOM:			m_btnCustom.Value = true;			break;
		}

		UpdateButtonState(m_btnHighQuality, m_imgHighQuality);
		UpdateButtonState(m_btnBalance, m_imgBalance);
		UpdateButtonState(m_btnHighPerformance, m_imgHighPerformance);
		UpdateButtonState(m_btnCustom, m_imgCustom);

		m_btnHighQuality.SetValueChangedDelegate(OnHighQualityClicked);
		m_btnBalance.SetValueChangedDelegate(OnBalanceClicked);
		m_btnHighPerformance.SetValueChangedDelegate(OnHighPerformanceClicked);
		m_btnCustom.SetValueChangedDelegate(OnCustomClicked);

		m_check.SetValueChangedDelegate(CheckToggleDown);
        
		// The checkbox starts unchecked with its image hidden. ShowOptimizePreset therefore stays
		// true unless the user checks the box.
		m_check.SetToggleState("Unchecked");

		m_checkImg.active = false;

		m_bInit = true;
	}

	void OnHighQualityClicked(IUIObject _Obj)
	{
		UpdateButtonState(m_btnHighQuality, m_imgHighQuality);

		// Only a change to true made after Init saves and closes; a change to false just recolours
		// the icon.
		if( m_btnHighQuality.Value == true && m_bInit == true )
		{
			GlobalData.Instance.OptionOptimize = GlobalEnum.OPTIMIZE.HIGH_QUALITY;
			PBN_AD_Helper.Instance.CloseAD(PBN_AD_Helper.eType.BANNER);
			OnCloseClicked(null);
		}

	}

	void OnBalanceClicked(IUIObject _Obj)
	{
		UpdateButtonState(m_btnBalance, m_imgBalance);

		if( m_btnBalance.Value == true && m_bInit == true )
		{
			GlobalData.Instance.OptionOptimize = GlobalEnum.OPTIMIZE.BALANCE;
			PBN_AD_Helper.Instance.CloseAD(PBN_AD_Helper.eType.BANNER);
			OnCloseClicked(null);
		}
	}

	void OnHighPerformanceClicked(IUIObject _Obj)
	{
		UpdateButtonState(m_btnHighPerformance, m_imgHighPerformance);

		if( m_btnHighPerformance.Value == true && m_bInit == true )
		{
			GlobalData.Instance.OptionOptimize = GlobalEnum.OPTIMIZE.HIGH_PERFORMANCE;
			PBN_AD_Helper.Instance.CloseAD(PBN_AD_Helper.eType.BANNER);
			OnCloseClicked(null);
		}
	}

	void OnCustomClicked(IUIObject _Obj)
	{
		UpdateButtonState(m_btnCustom, m_imgCustom);
		
		if( m_btnCustom.Value == true && m_bInit == true )
		{
			GlobalData.Instance.OptionOptimize = GlobalEnum.OPTIMIZE.CUSTOM;
			// 커스텀의 경우 무조건 광고를 숨긴다
			PBN_AD_Helper.Instance.CloseAD(PBN_AD_Helper.eType.BANNER);

			GlobalData.Instance.g_SelectedHome = GlobalEnum.HomeSub.Option;
			GlobalData.Instance.g_ActiveContents = GlobalEnum.ContentsSub.Option;

			O2Singleton<GUI_GamePlay>.Ptr.LoadSubScene(GUI_GamePlay.SubScene.GUI);
            
            
            // This path skips OnCloseClicked, so neither the close handler nor ShowOptimizePreset
            // is touched here.
            Destroy (gameObject);
            
		}
	}

	void OnCloseClicked(IUIObject _Obj)
	{
		//팝업 종료시 체크 상태 확인
		
		if( m_check.StateName == "Checked" ) {
			GlobalData.Instance.ShowOptimizePreset = false;
		} else {
			GlobalData.Instance.ShowOptimizePreset = true;
		}		

		if(mOnClickCloseHandler != null)
		{
			mOnClickCloseHandler(null);
		}

		// Destruction waits until transition 0 ends, when Close runs.
		EZAnimate anim = m_objPopup.GetComponent<EZAnimate>();
		EZTransition trans = anim.GetTransition(0);
		trans.AddTransitionEndDelegate(Close);
		anim.ForceStart();
		anim.PlayAnim(0);
	}

	void UpdateButtonState( UIRadioBtn _btnRadio, PackedSprite _imgIcon )
	{
		
		bool	bCheck = _btnRadio.Value;

		// Picks the icon animation index: Korean uses 1 when checked and 0 when not, and other
		// languages use 3 and 2. For example, a checked English icon plays animation 3.
		int	activeColor = (FT_Manager.Language == BRIVONOR.LocalizeType.Korean ? 1 : 3);
		int	disableColor = (FT_Manager.Language == BRIVONOR.LocalizeType.Korean ? 0 : 2);
		
		int	colorAnim = (bCheck == true ? activeColor : disableColor);

		_imgIcon.PlayAnim(colorAnim);
	}

	public void Rotate(int nAngle)
	{
		m_objPopup.transform.localEulerAngles = new Vector3(0.0f, 0.0f, nAngle);
	}

	void Close( EZTransition trans )
	{
		GameObject.Destroy(gameObject);
	}	
    
    
    void CheckToggleDown(IUIObject obj) {
        // Shows the check image only while the toggle is in its "Checked" state.
        if( m_check.StateName == "Checked" ) {
            m_checkImg.active = true;
        } else {
            m_checkImg.active = false;
        }
    }

}
