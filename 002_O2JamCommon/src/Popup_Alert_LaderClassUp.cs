/*
 * Ladder class-up popup that shows the class icon and message from the ClassUpInfo passed to
 * UpdateParam, with the title hidden.
 */
using UnityEngine;

public class Popup_Alert_LaderClassUp : PopupBase
{
	public SimpleSprite m_classIcon;
	public FT_Text m_classMsg;

	private ClassUpInfo m_classUpInfo;

	public override void Init(delegateOnClicked handler)
	{
		base.Init(handler);

		mShowTitle = false;
	}

	public override void UpdateParam(params object[] _Params)
	{
		base.UpdateParam( _Params );

		// _Params[0] must be a ClassUpInfo, since there is no length check here, and its message
		// is shown as given.
		m_classUpInfo = (ClassUpInfo)_Params[0];

		SetClass( m_classUpInfo.classType );

		SetMessage( m_classUpInfo.msg );
	}

	private void SetClass( GlobalEnum.CLASS_TYPE _type )
	{
		GUI_Base.LevelLoad( (int)_type , m_classIcon );
	}

	private void SetMessage( string msg )
	{
		m_classMsg.SetText( msg );
	}

}
