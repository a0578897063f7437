/*
 * Drives the radio buttons for two on/off options, animation and music list style, and writes the
 * chosen value back to GlobalData. Init sets the buttons from GlobalData, registers the click
 * handlers, picks each title sprite's frame by language, and only then sets m_bInit. While m_bInit
 * is false every handler returns at once, so when code sets Value itself (in Init or UpdateData)
 * nothing is written back and no tip is shown. UpdateData copies GlobalData into the buttons again
 * and redraws their sprites through PreActive.
 */
using UnityEngine;
using BRIVONOR;

public class OptimizeUI : ContentsPanelBase {
	public UIRadioBtn	m_btnAnimationOn;
	public UIRadioBtn	m_btnAnimationOff;
	public PackedSprite m_imgAnimationOn;
	public PackedSprite m_imgAnimationOff;
	public GameObject m_objAnimation;

	public UIRadioBtn	m_btnMusiclistTile;
	public UIRadioBtn	m_btnMusiclistBar;
	public PackedSprite m_imgMusiclistTile;
	public PackedSprite m_imgMusiclistBar;
	public GameObject m_objMusiclist;

	/// <summary>
	/// Gate for the value-changed handlers: false while buttons are being set from code, true once
	/// the panel reflects GlobalData.
	/// </summary>
	private bool m_bInit = false;
	public PackedSprite[] m_ButtonTitleSprites;

    // Constructor
    public OptimizeUI(){}

	public void Init()
	{
		mDefPosition = transform.position;

		// Only the matching button is set here. m_bInit is still false, so any handler this fires
		// returns early.
		if ( GlobalData.Instance.OptionAnimation == true )
			m_btnAnimationOn.Value = true;
		else
			m_btnAnimationOff.Value = true;
		m_btnAnimationOn.SetValueChangedDelegate( OnAnimationOnClicked );
		m_btnAnimationOff.SetValueChangedDelegate( OnAnimationOffClicked );

		if ( GlobalData.Instance.OptionMusicList == true )
			m_btnMusiclistTile.Value = true;
		else
			m_btnMusiclistBar.Value = true;
		m_btnMusiclistTile.SetValueChangedDelegate( OnMusiclistTileClicked );
		m_btnMusiclistBar.SetValueChangedDelegate( OnMusiclistBarClicked );

		// Korean uses animation frame 0 for every title sprite and all other languages use frame
		// 1.
		for( int i = 0; i < m_ButtonTitleSprites.Length; ++i )
		{
			if( FT_Manager.Language == LocalizeType.Korean )
				m_ButtonTitleSprites[i].PlayAnim(0);
			else
				m_ButtonTitleSprites[i].PlayAnim(1);
		}

		m_bInit = true;
	}

	public void PreActive()
	{
		OptimizeContents.UpdateButtonState( m_btnAnimationOn, m_imgAnimationOn );
		OptimizeContents.UpdateButtonState( m_btnAnimationOff, m_imgAnimationOff );
		OptimizeContents.UpdateButtonState( m_btnMusiclistTile, m_imgMusiclistTile );
		OptimizeContents.UpdateButtonState( m_btnMusiclistBar, m_imgMusiclistBar );
	}

	public void UpdateData()
	{
		// Lowered around the four assignments so handlers fired by them do not write GlobalData,
		// show a tip or touch particles.
		m_bInit = false;

		m_btnAnimationOn.Value = GlobalData.Instance.OptionAnimation;
		m_btnMusiclistTile.Value = GlobalData.Instance.OptionMusicList;
		m_btnAnimationOff.Value = !GlobalData.Instance.OptionAnimation;
		m_btnMusiclistBar.Value = !GlobalData.Instance.OptionMusicList;

		PreActive();
		m_bInit = true;
	}

	protected override void OnActiveAnimEnd(EZAnimation anim)
	{
		base.OnActiveAnimEnd (anim);		
	}

	private void OnAnimationOnClicked(IUIObject _Obj)
	{
		if(!m_bInit)
			return;

		OptimizeContents.UpdateButtonState( m_btnAnimationOn, m_imgAnimationOn );
		// The button that was turned off also gets this callback, but it only redraws its sprite.
		// The option is written by the button whose Value became true.
		if ( m_btnAnimationOn.Value == true && m_bInit == true )
		{
			GlobalData.Instance.OptionAnimation = true;
			TouchTip.Instance.Show( m_objAnimation, GlobalData.GetString( StringDataEnum.OPTIMIZETip.ANIMATION ) );
			GUI_Main.Instance.PlayParticle();
		}
	}
	private void OnAnimationOffClicked(IUIObject _Obj)
	{
		if(!m_bInit)
			return;

		OptimizeContents.UpdateButtonState( m_btnAnimationOff, m_imgAnimationOff );
		if ( m_btnAnimationOff.Value == true && m_bInit == true )
		{
			GlobalData.Instance.OptionAnimation = false;
			TouchTip.Instance.Show( m_objAnimation, GlobalData.GetString( StringDataEnum.OPTIMIZETip.ANIMATION ) );
			// Turning animation off also stops the main screen particle, matching PlayParticle in
			// the On handler.
			GUI_Main.Instance.StopParticle();
		}
	}

	private void OnMusiclistTileClicked(IUIObject _Obj)
	{
		if(!m_bInit)
			return;

		OptimizeContents.UpdateButtonState( m_btnMusiclistTile, m_imgMusiclistTile );
		if ( m_btnMusiclistTile.Value == true && m_bInit == true )
		{
			GlobalData.Instance.OptionMusicList = true;
			// Both music list buttons show the same tip, anchored on m_objMusiclist.
			TouchTip.Instance.Show( m_objMusiclist, GlobalData.GetString( StringDataEnum.OPTIMIZETip.MUSIC_LIST ) );
		}

	}
	private void OnMusiclistBarClicked(IUIObject _Obj)
	{
		if(!m_bInit)
			return;

		OptimizeContents.UpdateButtonState( m_btnMusiclistBar, m_imgMusiclistBar );
		if ( m_btnMusiclistBar.Value == true && m_bInit == true )
		{
			GlobalData.Instance.OptionMusicList = false;
			TouchTip.Instance.Show( m_objMusiclist, GlobalData.GetString( StringDataEnum.OPTIMIZETip.MUSIC_LIST ) );
		}
	}
}
