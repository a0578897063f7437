/*
 * Lets the player step the stored speed option up or down between 1 and MAX_SPEED, showing the
 * current value as a sprite animation and lighting the arrow that is pressed.
 */
using UnityEngine;

public class PopupSpeedSetting : PopupBase
{
	public PackedSprite		m_SpeedText;

	public PackedSprite		m_UpArrow;
	public PackedSprite		m_DownArrow;
	
	public UIButton			m_btnUp;
	public UIButton			m_btnDown;
	UIButton.CONTROL_STATE	mUpState;
	UIButton.CONTROL_STATE	mDownState;
	
	
	readonly int MAX_SPEED = 8;
	
	public override void Init(PopupBase.delegateOnClicked handler) 
	{
		base.Init(handler);
		
		m_UpArrow.PlayAnim("Normal");
		m_DownArrow.PlayAnim("Normal");
		
		this.m_btnUp.SetValueChangedDelegate(OnClickUP);
		this.m_btnDown.SetValueChangedDelegate(OnClickDown);
		
		mTitle = GlobalData.GetString(StringDataEnum.SubMenus.SpeedSelect);
		
		// Speed values start at 1 and animation indices at 0, so speed 1 shows animation 0 and
		// speed 8 shows animation 7.
		m_SpeedText.PlayAnim(GlobalData.Instance.OptionSpeed - 1);
	}
	
	
	private void OnClickUP(IUIObject _Obj)
	{
		ChangeSpeed(m_UpArrow, 1);
	}
	
	private void OnClickDown(IUIObject _Obj)
	{
		ChangeSpeed(m_DownArrow, -1);
	}
	
	void ChangeSpeed(PackedSprite _imgArrow, int _nAddSpeed)
	{
		Debug.Log ("ChangeSpeed");
		int nSpeed = GlobalData.Instance.OptionSpeed;
		
		_imgArrow.PlayAnim("Active");
		
		nSpeed += _nAddSpeed;
		
		// Clamping keeps the stored option in range: at 8, pressing up computes 9 and stores 8
		// again.
		GlobalData.Instance.OptionSpeed = Mathf.Clamp(nSpeed, 1, MAX_SPEED);
		
		m_SpeedText.PlayAnim(GlobalData.Instance.OptionSpeed - 1);
		
	}
	
	
	protected void Update()
	{
		try
		{
			DoUpdate();
		}
		catch(System.Exception exc)
		{
			UnityBehaviour.HandleException(exc);
		}
	}
	
	
	protected override void DoUpdate()
	{
		
		
		// The last seen button state is cached so the arrow animation restarts only when that
		// state changes, not every frame.
		if( mUpState != m_btnUp.controlState )
		{
			mUpState = m_btnUp.controlState;
			
			if( mUpState == UIButton.CONTROL_STATE.DOWN ) m_UpArrow.PlayAnim("Active");
			else  m_UpArrow.PlayAnim("Normal");

			
		}
		
		if( mDownState != m_btnDown.controlState )
		{
			mDownState = m_btnDown.controlState;
			
			if( mDownState == UIButton.CONTROL_STATE.DOWN )m_DownArrow.PlayAnim("Active");
			else  m_DownArrow.PlayAnim("Normal");
		}

	}
}
