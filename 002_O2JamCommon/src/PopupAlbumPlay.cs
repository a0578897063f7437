/*
 * Popup asking how to play an album, with a sequential button and a random button. Init fills the
 * title, message and both button labels with localized strings before the base popup setup. Each
 * frame it copies each button's pressed state onto that button's icon sprite.
 */
using UnityEngine;

public class PopupAlbumPlay : PopupBase
{
	public FT_Text m_Text;
	
	public UIButton seqButton;
	
	public PackedSprite seqIcon;
	
	public FT_Text seqText;
	
	public UIButton randomButton;
	
	public PackedSprite randomIcon;
	
	public FT_Text randomText;

	public override void Init(delegateOnClicked handler)
	{
		SetTitle( GlobalData.GetString(StringDataEnum.POPUPTEXT.ALBUMPLAY) );
		m_Text.SetText( GlobalData.GetString(StringDataEnum.POPUPTEXT.ALBUMPLAY_MSG) );
		seqText.SetText( GlobalData.GetString(StringDataEnum.POPUPTEXT.ALBUMPLAY_SEQ_BTN) );
		randomText.SetText( GlobalData.GetString(StringDataEnum.POPUPTEXT.ALBUMPLAY_RANDOM_BTN) );
		base.Init(handler);
	}

	protected void Update()
	{
		try
		{
			if (MonoBehaviourUpdateAllow)
				DoUpdate();
		}
		catch(System.Exception e)
		{
			HandleException(e);
		}
	}

	/// <summary>
	/// Icon state 1 is used while a button is ACTIVE; otherwise the icon gets the integer value of
	/// CONTROL_STATE.NORMAL.
	/// </summary>
	protected override void DoUpdate()
	{
		if( seqButton.controlState == UIButton.CONTROL_STATE.ACTIVE )
		{
			seqIcon.SetState( 1 );
		}else{
			seqIcon.SetState( (int)UIButton.CONTROL_STATE.NORMAL );
		}
		
		if( randomButton.controlState == UIButton.CONTROL_STATE.ACTIVE ){
			randomIcon.SetState( 1 );
		}else{
			randomIcon.SetState( (int)UIButton.CONTROL_STATE.NORMAL );
		}

	}
}
