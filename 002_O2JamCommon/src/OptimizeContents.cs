using UnityEngine;

/// <summary>
/// Optimize page of the Option screen, with one sub page per sub-menu: Preset (high quality,
/// balance, high performance, custom), Play (effect, image, vibration and SFX switches) and UI
/// (OptimizeUI). Every switch is a radio button whose icon follows its state and mirrors a
/// GlobalData flag. A preset rewrites the Play and UI switches; changing one of them by hand
/// makes the preset Custom.
/// </summary>
public class OptimizeContents : ContentsPanelBase
{
	// Preset
	public GameObject	m_objPreset;
	public UIRadioBtn	m_btnHighQuality;
	public UIRadioBtn	m_btnBalance;
	public UIRadioBtn	m_btnHighPerformance;
	public UIRadioBtn	m_btnCustom;
	public PackedSprite m_imgHighQuality;
	public PackedSprite m_imgBalance;
	public PackedSprite m_imgHighPerformance;
	public PackedSprite m_imgCustom;
	public GameObject	m_objOptimize;

	// Play
	public GameObject	m_objPlay;
	public UIRadioBtn	m_btnEffectOn;
	public UIRadioBtn	m_btnEffectOff;
	public PackedSprite m_imgEffectOn;
	public PackedSprite m_imgEffectOff;
	public GameObject	m_objEffect;

	public UIRadioBtn	m_btnImageOn;
	public UIRadioBtn	m_btnImageOff;
	public PackedSprite m_imgImageOn;
	public PackedSprite m_imgImageOff;
	public GameObject	m_objImage;

	public UIRadioBtn	m_btnVibrationOn;
	public UIRadioBtn	m_btnVibrationOff;
	public PackedSprite m_imgVibrationOn;
	public PackedSprite m_imgVibrationOff;
	public GameObject	m_objVibration;

	public UIRadioBtn	m_btnSFXOn;
	public UIRadioBtn	m_btnSFXOff;
	public PackedSprite m_imgSFXOn;
	public PackedSprite m_imgSFXOff;
	public GameObject	m_objSFX;

	// UI
	public OptimizeUI	m_OptimizeUI;

	public PackedSprite[] m_ButtonTitleSprites;

	private GlobalEnum.SubMenus m_eCurrentMenu = GlobalEnum.SubMenus.None;

	/// <summary>
	/// False while the buttons are set from GlobalData, so those writes do not count as clicks.
	/// </summary>
	private bool m_bInit = false;

	public void Init()
	{
		mDefPosition = transform.position;
		m_eCurrentMenu = GlobalEnum.SubMenus.None;

		UpdateData();

		m_btnHighQuality.SetValueChangedDelegate( OnHighQualityClicked );
		m_btnBalance.SetValueChangedDelegate( OnBalanceClicked );
		m_btnHighPerformance.SetValueChangedDelegate( OnHighPerformanceClicked );
		m_btnCustom.SetValueChangedDelegate( OnCustomClicked );

		m_btnEffectOn.SetValueChangedDelegate( OnEffectOnClicked );
		m_btnEffectOff.SetValueChangedDelegate( OnEffectOffClicked );
		m_btnImageOn.SetValueChangedDelegate( OnImageOnClicked );
		m_btnImageOff.SetValueChangedDelegate( OnImageOffClicked );
		m_btnVibrationOn.SetValueChangedDelegate( OnVibrationOnClicked );
		m_btnVibrationOff.SetValueChangedDelegate( OnVibrationOffClicked );
		m_btnSFXOn.SetValueChangedDelegate( OnSFXOnClicked );
		m_btnSFXOff.SetValueChangedDelegate( OnSFXOffClicked );

		m_OptimizeUI.Init();

		// Korean uses title frame 0 and every other language uses frame 1.
		for( int i = 0; i < m_ButtonTitleSprites.Length; ++i )
		{
			if( FT_Manager.Language == BRIVONOR.LocalizeType.Korean )
				m_ButtonTitleSprites[i].PlayAnim(0);
			else
				m_ButtonTitleSprites[i].PlayAnim(1);
		}
	}

	/// <summary>
	/// The options may have changed elsewhere (the preset popup, a trial), so the buttons are
	/// read again before the page is shown.
	/// </summary>
	public void PreActive()
	{
		UpdateData();
		m_OptimizeUI.UpdateData();
	}

	/// <summary>
	/// Slides the whole page; sliding in shows the sub page chosen last, Preset at first.
	/// </summary>
	public new void ScreenInOut( bool screenIn, bool bLeft, ContentsPanelBase.delegateAnimationEnd animEndHandler )
	{
		base.ScreenInOut( screenIn, bLeft, animEndHandler );

		if ( screenIn )
			ShowSubPage( m_eCurrentMenu == GlobalEnum.SubMenus.None ? GlobalEnum.SubMenus.OPTIMIZE_Preset : m_eCurrentMenu );
	}

	/// <summary>
	/// Shows the sub page of a sub-menu. The page slides in only when it is not on screen yet;
	/// a sub-menu change while it is open only swaps the sub page. The end handler of the last
	/// slide is kept, so the caller is still told when the animation ends.
	/// </summary>
	public void ScreenInOut( bool screenIn, bool bLeft, GlobalEnum.SubMenus _eSubMenu )
	{
		if ( !screenIn )
		{
			base.ScreenInOut( false, bLeft, bo );
			return;
		}

		if ( !IsOpen() )
			base.ScreenInOut( true, bLeft, bo );

		ShowSubPage( _eSubMenu );
	}

	protected override void OnDeactiveAnimEnd( EZAnimation anim )
	{
		base.OnDeactiveAnimEnd( anim );
		m_eCurrentMenu = GlobalEnum.SubMenus.None;
	}

	/// <summary>
	/// Icons hold four animations: 1 on / 0 off for Korean, 3 on / 2 off for other languages.
	/// </summary>
	public static void UpdateButtonState( UIRadioBtn _btnRadio, PackedSprite _imgIcon )
	{
		bool bKorean = ( FT_Manager.Language == BRIVONOR.LocalizeType.Korean );
		int activeColor = ( bKorean ? 1 : 3 );
		int disableColor = ( bKorean ? 0 : 2 );

		_imgIcon.PlayAnim( _btnRadio.Value == true ? activeColor : disableColor );
	}

	private void ShowSubPage( GlobalEnum.SubMenus _eSubMenu )
	{
		m_eCurrentMenu = _eSubMenu;

		m_objPreset.SetActiveRecursively( _eSubMenu == GlobalEnum.SubMenus.OPTIMIZE_Preset );
		m_objPlay.SetActiveRecursively( _eSubMenu == GlobalEnum.SubMenus.OPTIMIZE_Play );
		m_OptimizeUI.gameObject.SetActiveRecursively( _eSubMenu == GlobalEnum.SubMenus.OPTIMIZE_UI );

		// Another sub page may have changed the options the shown one mirrors.
		if ( _eSubMenu == GlobalEnum.SubMenus.OPTIMIZE_UI )
			m_OptimizeUI.UpdateData();
		else
			UpdateData();
	}

	/// <summary>
	/// Sets the Preset and Play buttons from GlobalData. Options that no longer match the stored
	/// preset make it Custom, as GUI_OptimizePresetPopup does.
	/// </summary>
	private void UpdateData()
	{
		m_bInit = false;

		if ( GlobalData.Instance.IsOptionCustom == true )
			GlobalData.Instance.OptionOptimize = GlobalEnum.OPTIMIZE.CUSTOM;

		switch ( GlobalData.Instance.OptionOptimize )
		{
			case GlobalEnum.OPTIMIZE.HIGH_QUALITY:		m_btnHighQuality.Value = true;		break;
			case GlobalEnum.OPTIMIZE.BALANCE:			m_btnBalance.Value = true;			break;
			case GlobalEnum.OPTIMIZE.HIGH_PERFORMANCE:	m_btnHighPerformance.Value = true;	break;
			case GlobalEnum.OPTIMIZE.CUSTOM:			m_btnCustom.Value = true;			break;
		}

		m_btnEffectOn.Value = GlobalData.Instance.OptionEffect;
		m_btnEffectOff.Value = !GlobalData.Instance.OptionEffect;
		m_btnImageOn.Value = GlobalData.Instance.OptionImage;
		m_btnImageOff.Value = !GlobalData.Instance.OptionImage;
		m_btnVibrationOn.Value = GlobalData.Instance.OptionVibration;
		m_btnVibrationOff.Value = !GlobalData.Instance.OptionVibration;
		m_btnSFXOn.Value = GlobalData.Instance.OptionSFX;
		m_btnSFXOff.Value = !GlobalData.Instance.OptionSFX;

		UpdateButtonState( m_btnHighQuality, m_imgHighQuality );
		UpdateButtonState( m_btnBalance, m_imgBalance );
		UpdateButtonState( m_btnHighPerformance, m_imgHighPerformance );
		UpdateButtonState( m_btnCustom, m_imgCustom );
		UpdateButtonState( m_btnEffectOn, m_imgEffectOn );
		UpdateButtonState( m_btnEffectOff, m_imgEffectOff );
		UpdateButtonState( m_btnImageOn, m_imgImageOn );
		UpdateButtonState( m_btnImageOff, m_imgImageOff );
		UpdateButtonState( m_btnVibrationOn, m_imgVibrationOn );
		UpdateButtonState( m_btnVibrationOff, m_imgVibrationOff );
		UpdateButtonState( m_btnSFXOn, m_imgSFXOn );
		UpdateButtonState( m_btnSFXOff, m_imgSFXOff );

		m_bInit = true;
	}

	#region Preset

	/// <summary>
	/// Radio groups also fire for the button being turned off, so only the newly selected button
	/// applies its preset.
	/// </summary>
	private void OnHighQualityClicked( IUIObject _Obj )
	{
		UpdateButtonState( m_btnHighQuality, m_imgHighQuality );
		if ( m_btnHighQuality.Value == true && m_bInit == true )
			SelectPreset( GlobalEnum.OPTIMIZE.HIGH_QUALITY, StringDataEnum.OPTIMIZETip.HIGH_QUALITY );
	}

	private void OnBalanceClicked( IUIObject _Obj )
	{
		UpdateButtonState( m_btnBalance, m_imgBalance );
		if ( m_btnBalance.Value == true && m_bInit == true )
			SelectPreset( GlobalEnum.OPTIMIZE.BALANCE, StringDataEnum.OPTIMIZETip.BALANCE );
	}

	private void OnHighPerformanceClicked( IUIObject _Obj )
	{
		UpdateButtonState( m_btnHighPerformance, m_imgHighPerformance );
		if ( m_btnHighPerformance.Value == true && m_bInit == true )
			SelectPreset( GlobalEnum.OPTIMIZE.HIGH_PERFORMANCE, StringDataEnum.OPTIMIZETip.HIGH_PERFORMANCE );
	}

	/// <summary>
	/// Custom keeps the current switches.
	/// </summary>
	private void OnCustomClicked( IUIObject _Obj )
	{
		UpdateButtonState( m_btnCustom, m_imgCustom );
		if ( m_btnCustom.Value == true && m_bInit == true )
			SelectPreset( GlobalEnum.OPTIMIZE.CUSTOM, StringDataEnum.OPTIMIZETip.CUSTOM );
	}

	/// <summary>
	/// GlobalData rewrites every switch of the preset; the buttons are read back, and the menu
	/// particles follow the animation switch as OptimizeUI does.
	/// </summary>
	private void SelectPreset( GlobalEnum.OPTIMIZE _eOptimize, StringDataEnum.OPTIMIZETip _eTip )
	{
		GlobalData.Instance.OptionOptimize = _eOptimize;
		UpdateData();

		if ( GlobalData.Instance.OptionAnimation )
			GUI_Main.Instance.PlayParticle();
		else
			GUI_Main.Instance.StopParticle();

		TouchTip.Instance.Show( m_objOptimize, GlobalData.GetString( _eTip ), false, null, true );
	}

	#endregion

	#region Play

	private void OnEffectOnClicked( IUIObject _Obj )
	{
		UpdateButtonState( m_btnEffectOn, m_imgEffectOn );
		if ( m_btnEffectOn.Value == true && m_bInit == true )
		{
			GlobalData.Instance.OptionEffect = true;
			TouchTip.Instance.Show( m_objEffect, GlobalData.GetString( StringDataEnum.OPTIMIZETip.EFFECT ), false, null, true );
		}
	}
	private void OnEffectOffClicked( IUIObject _Obj )
	{
		UpdateButtonState( m_btnEffectOff, m_imgEffectOff );
		if ( m_btnEffectOff.Value == true && m_bInit == true )
		{
			GlobalData.Instance.OptionEffect = false;
			TouchTip.Instance.Show( m_objEffect, GlobalData.GetString( StringDataEnum.OPTIMIZETip.EFFECT ), false, null, true );
		}
	}

	private void OnImageOnClicked( IUIObject _Obj )
	{
		UpdateButtonState( m_btnImageOn, m_imgImageOn );
		if ( m_btnImageOn.Value == true && m_bInit == true )
		{
			GlobalData.Instance.OptionImage = true;
			TouchTip.Instance.Show( m_objImage, GlobalData.GetString( StringDataEnum.OPTIMIZETip.IMAGE ), false, null, true );
		}
	}
	private void OnImageOffClicked( IUIObject _Obj )
	{
		UpdateButtonState( m_btnImageOff, m_imgImageOff );
		if ( m_btnImageOff.Value == true && m_bInit == true )
		{
			GlobalData.Instance.OptionImage = false;
			TouchTip.Instance.Show( m_objImage, GlobalData.GetString( StringDataEnum.OPTIMIZETip.IMAGE ), false, null, true );
		}
	}

	private void OnVibrationOnClicked( IUIObject _Obj )
	{
		UpdateButtonState( m_btnVibrationOn, m_imgVibrationOn );
		if ( m_btnVibrationOn.Value == true && m_bInit == true )
		{
			GlobalData.Instance.OptionVibration = true;
			TouchTip.Instance.Show( m_objVibration, GlobalData.GetString( StringDataEnum.OPTIMIZETip.VIBRATION ), false, null, true );
		}
	}
	private void OnVibrationOffClicked( IUIObject _Obj )
	{
		UpdateButtonState( m_btnVibrationOff, m_imgVibrationOff );
		if ( m_btnVibrationOff.Value == true && m_bInit == true )
		{
			GlobalData.Instance.OptionVibration = false;
			TouchTip.Instance.Show( m_objVibration, GlobalData.GetString( StringDataEnum.OPTIMIZETip.VIBRATION ), false, null, true );
		}
	}

	private void OnSFXOnClicked( IUIObject _Obj )
	{
		UpdateButtonState( m_btnSFXOn, m_imgSFXOn );
		if ( m_btnSFXOn.Value == true && m_bInit == true )
		{
			GlobalData.Instance.OptionSFX = true;
			TouchTip.Instance.Show( m_objSFX, GlobalData.GetString( StringDataEnum.OPTIMIZETip.SFX ), false, null, true );
		}
	}
	private void OnSFXOffClicked( IUIObject _Obj )
	{
		UpdateButtonState( m_btnSFXOff, m_imgSFXOff );
		if ( m_btnSFXOff.Value == true && m_bInit == true )
		{
			GlobalData.Instance.OptionSFX = false;
			TouchTip.Instance.Show( m_objSFX, GlobalData.GetString( StringDataEnum.OPTIMIZETip.SFX ), false, null, true );
		}
	}

	#endregion
}
