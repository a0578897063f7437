/*
 * Drives a back/home button. Initialize registers the click handler and four alpha transitions on
 * the EZAnimate component. ActiveButton then positions and rotates the button, labels it Home or
 * Back, stores the click handler and fades it in. DeactiveButton and Close fade it out. On a
 * click, the active sprite animation plays, and then the handler runs either after the highlight
 * effect ends or immediately. Initialize must run before any activation, because the transitions
 * it adds are later played by name.
 */
using UnityEngine;

[RequireComponent(typeof(EZAnimate))]
public class BackButtonControl : UnityBehaviour
{
	public enum eBackBtnState
	{
		STATE_NONE = 0,
		STATE_BACK,
		STATE_HOME
	};


	/// <summary>
	/// These names are shared between Initialize and the PlayAnim calls, so a rename must change
	/// both.
	/// </summary>
	readonly string ACTIVE_ANIM_NAME = "_backbutton_active";
	readonly string DEACTIVE_ANIM_NAME = "_backbutton_deactive";
	readonly string IMMEDIATE_ACTIVE_ANIM_NAME = "_backbutton_immediate_active";
	readonly string IMMEDIATE_DEACTIVE_ANIM_NAME = "_backbutton_immediate_deactive";

	public UIButton			m_BackButton;
	public PackedSprite		m_BackBtnSpriteText;
			
	public delegate void delegateClicked( bool isHome );
	delegateClicked			mOnClicked;

	public bool				HighlightOnClick	= true;
	bool					mIsHome 			= true;
	bool					mEnableClick		= true;

    /// <summary>
    /// A horizontal inset in base units; ActiveButton halves it and scales it by CameraScale.
    /// </summary>
    public static readonly float BACK_BUTTON_MARGIN = 150.0f;
    public void Initialize()
    {
		m_BackButton.SetValueChangedDelegate(OnBackClicked);

		EZAnimate anim = gameObject.GetComponent<EZAnimate>();
		
		// Fade-in: alpha goes from 0 to 1 over 0.3 seconds. The deactive transition below reverses
		// it.
		EZTransition activeTrans = new EZTransition(ACTIVE_ANIM_NAME);
		AnimParams activeParam = activeTrans.AddElement(EZAnimation.ANIM_TYPE.ALPHA);
		activeParam.duration = 0.3f;
		activeParam.easing = EZAnimation.EASING_TYPE.None;
		activeParam.mode = EZAnimation.ANIM_MODE.By;
		activeParam.floatVal = 0f;
		activeParam.floatVal2 = 1f;
		anim.AddTransition(activeTrans);

		EZTransition deactiveTrans = new EZTransition(DEACTIVE_ANIM_NAME);
		AnimParams deactieParam = deactiveTrans.AddElement(EZAnimation.ANIM_TYPE.ALPHA);
		deactieParam.duration = 0.3f;
		deactieParam.easing = EZAnimation.EASING_TYPE.None;
		deactieParam.mode = EZAnimation.ANIM_MODE.By;
		deactieParam.floatVal = 1f;
		deactieParam.floatVal2 = 0f;
		deactiveTrans.AddTransitionEndDelegate(OnDeactiveAnimEnd);
		anim.AddTransition(deactiveTrans);

		// These zero-duration variants are played instead when GlobalData.Instance.OptionAnimation
		// is off.
		EZTransition immediateActiveTrans = new EZTransition(IMMEDIATE_ACTIVE_ANIM_NAME);
		AnimParams immeActiveParam = immediateActiveTrans.AddElement(EZAnimation.ANIM_TYPE.ALPHA);
		immeActiveParam.duration = 0f;
		immeActiveParam.easing = EZAnimation.EASING_TYPE.Ease;
		immeActiveParam.mode = EZAnimation.ANIM_MODE.By;
		immeActiveParam.floatVal = 0f;
		immeActiveParam.floatVal2 = 1f;
		anim.AddTransition(immediateActiveTrans);

		EZTransition immediateDeactiveTrans = new EZTransition(IMMEDIATE_DEACTIVE_ANIM_NAME);
		AnimParams immeDeactieParam = immediateDeactiveTrans.AddElement(EZAnimation.ANIM_TYPE.ALPHA);
		immeDeactieParam.duration = 0f;
		immeDeactieParam.easing = EZAnimation.EASING_TYPE.Ease;
		immeDeactieParam.mode = EZAnimation.ANIM_MODE.By;
		immeDeactieParam.floatVal = 1f;
		immeDeactieParam.floatVal2 = 0f;
		immediateDeactiveTrans.AddTransitionEndDelegate(OnDeactiveAnimEnd);
		anim.AddTransition(immediateDeactiveTrans);
   }

	public void Close()
	{
		EZAnimate anim = gameObject.GetComponent<EZAnimate>();
		anim.PlayAnim(DEACTIVE_ANIM_NAME);
	}

	void OnDeactiveAnimEnd( EZTransition trans )
	{
	}

	void BeginHighlight()
	{
		// Further clicks are ignored until OnHighlightEnd receives the end callback.
		mEnableClick = false;

		EZButtonEffect effect = m_BackButton.GetComponent<EZButtonEffect>();
		effect.BeginHighlight(OnHighlightEnd, null);
	}
	
	void OnHighlightEnd( bool isBeginEnd, object[] param )
	{
		// A false flag marks the end of the highlight, so the handler runs only after the effect
		// finishes.
		if( !isBeginEnd )
		{
			mEnableClick = true;
			CallClickedHandler();
		}
	}

	public void ActiveButton( bool bUseBack, delegateClicked handler )
	{
		if( true == bUseBack )
		{
			ActiveButton(eBackBtnState.STATE_BACK, handler);
		}
		else
		{
			ActiveButton(eBackBtnState.STATE_HOME, handler);
		}
	}

	public void ActiveButton( eBackBtnState state, delegateClicked handler )
	{
		// STATE_NONE deactivates the effect object and fades the button out, leaving the stored
		// handler unchanged.
		if(state == eBackBtnState.STATE_NONE)
		{
			EZButtonEffect effect = m_BackButton.GetComponent<EZButtonEffect>();
			effect.gameObject.active = false;
			DeactiveButton();

			Debug.Log("Home Active Button - : STATE_NONE");
		}
		else
		{
			mIsHome = false;

			
			if(state == eBackBtnState.STATE_HOME)
				mIsHome = true;

			Vector3 pos = transform.localPosition;

			
			 // Example: a 1280x720 screen with a base minimum of 640 and CameraScale 1 gives
			 // min=720 and offset=-360. Because 720>640, 40 is added, making -320. Then pos.x =
			 // -320 + 75 = -245, before the perspective scale is applied.
			 float min = Mathf.Min (Screen.height, Screen.width);
			   float baseMin = Mathf.Min (EZCamera.StaticBaseSize.y, EZCamera.StaticBaseSize.x) * EZCamera.CameraScale ;
			   float offset = min * -0.5f;
			   if (min > baseMin)
			   {
				   offset += (min - baseMin) * 0.5f;
			   }
						
            pos.x = offset + BACK_BUTTON_MARGIN * 0.5f * EZCamera.CameraScale;
            pos.x *= EZCamera.GetPerspectiveScale(transform.position.z);
			transform.localPosition = pos;

			Vector3 angle = transform.localEulerAngles;
			angle.z = GlobalData.Instance.GetOrientationAngle();
			transform.localEulerAngles = angle;

			gameObject.SetActiveRecursively(true);

			// The sprite animations are named "Home" and "Back"; clicks play the "_Active"
			// variants.
			m_BackBtnSpriteText.PlayAnim(mIsHome ? "Home" : "Back");

			// The handler is replaced on each activation. Click is re-enabled, so a block left by
			// an interrupted highlight is cleared.
			mOnClicked = handler;
			mEnableClick = true;

			EZAnimate anim = gameObject.GetComponent<EZAnimate>();

			if(GlobalData.Instance.OptionAnimation)
				anim.PlayAnim(ACTIVE_ANIM_NAME);
			else
				anim.PlayAnim(IMMEDIATE_ACTIVE_ANIM_NAME);
		}
    }
    public void DeactiveButton()
    {
		Debug.Log("Deactivve Button!!");
		EZAnimate anim = gameObject.GetComponent<EZAnimate>();
		if( GlobalData.Instance.OptionAnimation )
			anim.PlayAnim(DEACTIVE_ANIM_NAME);
		else
			anim.PlayAnim(IMMEDIATE_DEACTIVE_ANIM_NAME);
    }
		
	void CallClickedHandler()
	{
		if( mOnClicked != null )
		{
			mOnClicked( mIsHome );
		}
	}

	////////////////////////////////////////////////////////////////////////// events
	
	void OnHomeCliced( IUIObject obj )
	{
		m_BackBtnSpriteText.PlayAnim(mIsHome ? "Home_Active" : "Back_Active");
		
		if( HighlightOnClick )
		{
			BeginHighlight();
		}
		else
		{
			CallClickedHandler();
		}

		Debug.Log("홈버튼이 눌러졌음.");
	}

	void OnBackClicked( IUIObject obj )
	{
		// Clicks that arrive while a highlight is running are dropped.
		if( !mEnableClick )
			return;

		m_BackBtnSpriteText.PlayAnim(mIsHome ? "Home_Active" : "Back_Active");
		
		if( HighlightOnClick )
		{
			BeginHighlight();
		}
		else
		{
			CallClickedHandler();
		}
	}

	
}
