/*
 * Base class for selectable buttons. Select and Unselect flip mSelected, then call the OnSelected
 * and OnPostSelected hooks that subclasses override. When HighlightOnClick is set, Select first
 * disables input and runs the EZButtonEffect highlight. Only when the highlight ends does it
 * re-enable input and call OnPostSelected. BlockButton toggles the collider and can fade the
 * alpha, and SetEnable forwards to mUIObject and unselects on disable.
 */
using UnityEngine;

[RequireComponent(typeof(EZButtonEffect))]
public class ButtonControl : UnityBehaviour
{
	public bool 			ButtonDisabled;
	public bool 			UseBlink;

	/// <summary>
	/// mStart makes Initialize take effect only once, whether it is reached from DoStart or from a
	/// subclass.
	/// </summary>
	protected bool			mSelected   = false;
	protected bool			mEnable	    = false;
	protected bool			mStart	    = false;
	protected IUIObject		mUIObject   = null;
	bool					mIsBlock	= false;

	protected readonly string BTN_STATE_NORMAL = "Normal";
	protected readonly string BTN_STATE_ACTIVE = "Active";
	public bool				HighlightOnClick = true;

	protected override void DoStart()
	{
		if( !mStart )
		{
			Initialize();
		}
	}
	
	public virtual void Clear()
	{
		mSelected	= false;
		mEnable		= false;
		mIsBlock	= false;
	}
	
	public void BlockButton( bool block, bool fade )
	{
        // A repeated call with the same value returns early, so the fade is not replayed.
        if (mIsBlock == block)
        {
            return;
        }

        mIsBlock = block;

        Collider _collider = gameObject.collider;
        if (_collider != null)
            _collider.enabled = !block;

		if( fade )
		{
			// Blocking passes 0.3 as the fade alpha value and unblocking passes 1.0.
			AnimateFadeAlpha.Do( gameObject, EZAnimation.ANIM_MODE.By, 1.0f, block ? 0.3f : 1.0f, false, EZAnimation.GetInterpolator( EZAnimation.EASING_TYPE.None ), 0f, 0f, null, null );
		}
	}
	
	public virtual void EnableInput( bool enable )
	{
		
	}
	
	void OnHighlighted( bool isBeginEnd, object[] param )
	{
		if( !isBeginEnd )
		{
			EnableInput( true );

			// This is the notify flag that BeginHighlight passed to the effect as its parameter.
			bool notify = (bool)param[0];
			OnPostSelected( true, notify );
		}
	}
	
	protected virtual void OnSelected( bool bSelect, bool notify )
	{
		
	}
	
	protected virtual void OnPostSelected( bool bSelect,  bool notify )
	{

	}
	
	public void Select()
	{
		Select( true );
	}
	public void Select( bool notify )
	{
		// A second Select has no effect, so the hooks do not run twice.
		if( mSelected )
		{
			return;
		}

		mSelected = true;
		
		OnSelected( true, notify );
		
		if( HighlightOnClick )
		{
			BeginHighlight( notify );
		}
		else
		{
			OnPostSelected( true, notify );
		}
	}

	public void Unselect()
	{
		Unselect( true );
	}
	public void Unselect( bool notify )
	{
		if( !mSelected )
		{
			return;
		}
		
		mSelected = false;

		OnSelected( false, notify );
		
		OnPostSelected( false,  notify );
	}
	
	void BeginHighlight( bool notify )
	{
		EZButtonEffect effect = gameObject.GetComponent<EZButtonEffect>();
		// RequireComponent normally guarantees the effect. If it is missing, input stays enabled
		// and OnPostSelected is not called for this selection.
		if( effect != null )
		{
			EnableInput( false );
			effect.BeginHighlight( OnHighlighted, notify );
		}
	}
	
	void BeginBlink()
	{
		if( mEnable && ButtonDisabled && UseBlink )
		{

		}
	}
	
	void EndBlink()
	{
		if( !ButtonDisabled || !UseBlink )
		{
			return;
		}
	}
	
	public void SetEnable( bool bEnable )
	{
		// A button with ButtonDisabled set ignores SetEnable entirely, including the unselect.
		if( ButtonDisabled )
		{
			return;
		}

		BeginBlink();

		if( mUIObject != null )
		{
			mUIObject.controlIsEnabled = bEnable;
		}
		
		if( !bEnable )
		{
			// Runs the unselect hooks with notify set to false.
			Unselect( false );

			EndBlink();
		}
		
		mEnable = bEnable;
	}
	
	protected virtual void Initialize()
	{
		if( mStart )
		{
			return;
		}
		
		// mUIObject is null here unless a subclass assigns it before Initialize runs.
		if( ButtonDisabled && mUIObject != null )
		{
			mUIObject.controlIsEnabled = false;
		}
		
		mStart = true;
	}

	public void InitEnable()
	{
		Collider _collider = gameObject.collider;
		if (_collider != null)
			_collider.enabled = true;
	}
}
