/*
 * Toggle button for a home menu entry. It keeps its text and icon sprites in step with the toggle
 * state, switching between the Normal and Active animations. When selected, it reports m_Menu
 * through the OnHomeSelect callback. Clicks are mapped to Select or Unselect. The OnSelected and
 * OnPostSelected overrides sync the sprites and force the toggle state to match the selection.
 * With useToggle off, the toggle returns to Normal after reporting.
 */
using UnityEngine;


[RequireComponent(typeof(UIStateToggleBtn))]
public class HomeButton : ButtonControl {
	
	public delegate void delegateHomeSelect(GlobalEnum.HomeSub menu);
	
	HomeButton.delegateHomeSelect onHomeSelect = null;
	
	public HomeButton.delegateHomeSelect OnHomeSelect { set { onHomeSelect = value; } }
	
	public GlobalEnum.HomeSub m_Menu = GlobalEnum.HomeSub.None;
	
	public PackedSprite m_TextSprite = null;
	public PackedSprite m_IconSprite = null;
	
	public bool useToggle = true;
	
	protected override void DoOnEnable()
	{
		if( m_TextSprite != null ) m_TextSprite.PlayAnim("Normal");
		if( m_IconSprite != null ) m_IconSprite.PlayAnim("Normal");
	}
	
	// Use this for initialization
	protected override void Initialize ()
	{
		UIStateToggleBtn btn = base.gameObject.GetComponent<UIStateToggleBtn>();
		mUIObject = btn;
		
		// A button that is disabled at initialization gets no click handler at all.
		if( !ButtonDisabled )
			btn.SetValueChangedDelegate(OnClicked);
		if( m_TextSprite != null ) m_TextSprite.PlayAnim("Normal");
		if( m_IconSprite != null ) m_IconSprite.PlayAnim("Normal");
		base.Initialize();
	}
	
	void OnClicked(IUIObject obj)
	{
		UIStateToggleBtn btn = (UIStateToggleBtn)obj;
		
		// Clicks are ignored while mEnable is false. The toggle state after the click decides the
		// outcome: Active selects and Normal unselects.
		if(mEnable)
		{
			Debug.Log("OnClicked");
			if(btn.StateName == BTN_STATE_ACTIVE)
			{
				if( m_TextSprite != null ) m_TextSprite.PlayAnim("Active");
				if( m_IconSprite != null ) m_IconSprite.PlayAnim("Active");
				Debug.Log("Select");
				Select();
			}
			else if (btn.StateName == BTN_STATE_NORMAL)
			{
				if( m_TextSprite != null ) m_TextSprite.PlayAnim("Normal");
				if( m_IconSprite != null ) m_IconSprite.PlayAnim("Normal");		
				
				Unselect();
				Debug.Log("Unselect");
			}
		}	
	}
	
	protected override void OnSelected(bool bSelect, bool notify)
	{
		base.OnSelected (bSelect, notify);
		
		if( m_TextSprite != null ) m_TextSprite.PlayAnim( bSelect ? "Active" : "Normal" );
		if( m_IconSprite != null ) m_IconSprite.PlayAnim( bSelect ? "Active" : "Normal" );		
	}
	
	protected override void OnPostSelected(bool bSelect, bool notify)
	{
		
		// A button with no menu skips toggle syncing and notification.
		if( m_Menu == GlobalEnum.HomeSub.None) return;
		
		
		UIStateToggleBtn btn = base.gameObject.GetComponent<UIStateToggleBtn>();

		// The toggle state is only changed when it disagrees with the selection.
		if(bSelect && btn.StateName == BTN_STATE_NORMAL)
		{
			btn.SetToggleState(BTN_STATE_ACTIVE);
		}
		else if (!bSelect && btn.StateName == BTN_STATE_ACTIVE)
		{
			btn.SetToggleState(BTN_STATE_NORMAL);
		}
		
		if( !bSelect ) return;
		
		if(onHomeSelect != null)
		{
			onHomeSelect(m_Menu);
		}

		// With useToggle off, the toggle goes back to Normal after the callback, so every press
		// reports the menu again.
		if( !useToggle )
		{
			btn.SetToggleState("Normal");
		}
	}
}
