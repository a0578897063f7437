/*
 * Builds two named transitions on the sibling EZAnimate at wake-up and chains them. BeginHighlight
 * stores a callback and its arguments, then plays the begin transition: a 0.1 s white flash plus a
 * scale from 1 to 1.05. When that ends, the callback gets true and the end transition scales back
 * to 1 over 0.1 s. When that ends, the callback gets false and both stored values are cleared. A
 * second BeginHighlight before then replaces the stored callback, so only the latest caller is
 * notified.
 */
using UnityEngine;
using Atlas;

[RequireComponent(typeof(EZAnimate))]
[AddComponentMenu("EZ GUI/Addon/EZButtonEffect")]
public class EZButtonEffect : UnityBehaviour
{
	public delegate void delegateHighlightEnd(bool isBeginEnd, object[] param);
	private delegateHighlightEnd mOnHighlightEnd;
	private object[] mParams;
	
	protected float mBlinkingInterval;
	
	protected readonly string HIGHLIGHT_BEGIN_ANIM_NAME = "_HighlightButton_Begin";
	protected readonly string HIGHLIGHT_END_ANIM_NAME = "_HighlightButton_End";
	
	protected bool mBlinkingAnimEnd = true;
	
	protected Color mBlinkOrgColor = Color.white;
	
	private bool mbOptionAnimation = true;
	
	protected override void DoAwake()
	{
		// Captures the material colour before any flash has run.
		mBlinkOrgColor = renderer.material.color;
		Initialize();
	}
	
	private void OnHighlightedBeginAnimEnd(EZTransition transition)
	{
		if(mOnHighlightEnd != null) 
		{
			// The callback runs before the shrink starts, while the button is still at its
			// enlarged scale.
			mOnHighlightEnd(true, mParams);
		}
		
		EZAnimate animClass = gameObject.GetComponent<EZAnimate>();
		// Starting the end transition from the begin transition's end delegate is what chains the
		// two stages.
		animClass.PlayAnim(HIGHLIGHT_END_ANIM_NAME);
	}
	
	private void OnHighlightedEndAnimEnd(EZTransition transition)
	{
		if(mOnHighlightEnd != null) 
		{
			mOnHighlightEnd(false, mParams);
		}
		// Cleared after notifying, so an end transition started some other way reports nothing and
		// the argument array is released.
		mOnHighlightEnd = null;
		mParams = null;
	}
	
	private void OnBlinkAnimEnd() {}
	
	public void BeginHighlight(delegateHighlightEnd handler, params object[] param)
	{
		mOnHighlightEnd = handler;
		mParams = param;
		
		EZAnimate animClass = gameObject.GetComponent<EZAnimate>();
		animClass.PlayAnim(HIGHLIGHT_BEGIN_ANIM_NAME);
	}
	
	private void Initialize()
	{
		EZAnimate animClass = gameObject.GetComponent<EZAnimate>();
		
		// The begin transition's name must match the one BeginHighlight plays, or nothing runs.
		EZTransition transition = new EZTransition(HIGHLIGHT_BEGIN_ANIM_NAME);
		
		AnimParams aParams = transition.AddElement(EZAnimation.ANIM_TYPE.WhiteOut);
		aParams.duration = 0.1f;
		aParams.easing = EZAnimation.EASING_TYPE.ExponentialOut;
		aParams.floatVal = 0f;
		aParams.floatVal2 = 1f;
		
		AnimParams aParams2 = transition.AddElement(EZAnimation.ANIM_TYPE.Scale);
		aParams2.duration = 0.1f;
		aParams2.easing = EZAnimation.EASING_TYPE.Linear;
		aParams2.mode = EZAnimation.ANIM_MODE.FromTo;
		aParams2.vec = Vector3.one;
		// z stays 1, so only width and height grow by 5 percent.
		aParams2.vec2 = new Vector3(1.05f, 1.05f, 1f);
		
		transition.AddTransitionEndDelegate(OnHighlightedBeginAnimEnd);
		animClass.AddTransition(transition);
		
		EZTransition transition2 = new EZTransition(HIGHLIGHT_END_ANIM_NAME);
		AnimParams aParams3 = transition2.AddElement(EZAnimation.ANIM_TYPE.Scale);
		aParams3.duration = 0.1f;
		aParams3.easing = EZAnimation.EASING_TYPE.Linear;
		aParams3.mode = EZAnimation.ANIM_MODE.FromTo;
		// Starts where the begin scale stopped, so the shrink has no jump.
		aParams3.vec = new Vector3(1.05f, 1.05f, 1f);
		aParams3.vec2 = Vector3.one;
		
		transition2.AddTransitionEndDelegate(OnHighlightedEndAnimEnd);
		animClass.AddTransition(transition2);
	}
}
