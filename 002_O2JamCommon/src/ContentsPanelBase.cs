/*
 * Slides a content panel onto or off the screen over 0.3 seconds with an ease-out curve and
 * reports the end through a callback. Sliding in activates the panel first. Sliding out
 * deactivates it only when the animation finishes, then puts it back at its default position. In
 * portrait the slide runs along x, otherwise along y, and bLeft picks the negative direction.
 */
using UnityEngine;
 
public class ContentsPanelBase : UnityBehaviour
{
    public delegate void delegateAnimationEnd(bool bActive);

    protected Vector3 mDefPosition = Vector3.zero;

    /// <summary>
    /// Holds the handler from the latest ScreenInOut call. A new call replaces it, so only the most
    /// recent caller is told when an animation ends.
    /// </summary>
    protected ContentsPanelBase.delegateAnimationEnd bo = null;
    public void ScreenInOut(bool screenIn, bool bLeft, ContentsPanelBase.delegateAnimationEnd animEndHandler)
    {
        this.bo = animEndHandler;
        EZAnimation.CompletionDelegate anim = null;

        if (screenIn)
        {
            base.gameObject.SetActiveRecursively(true);
            anim = this.OnActiveAnimEnd;
        }
        else
        {
            anim = this.OnDeactiveAnimEnd;
        }

        if (GlobalData.Instance.CurrentDisplay == ScreenOrientation.Portrait)
        {
            AnimateScreenInOut.Do(base.gameObject,
                bLeft ? -1 : 1,
                0.0f, //yDir
                screenIn,
                mDefPosition, //initPos
                ContentsControl.CONTENT_SIZE,
                EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.easeOutQuint),
                0.30f,
                0.0f,
                null,
                anim);

        }
        else
        {
            AnimateScreenInOut.Do(base.gameObject,
                0.0f,
                bLeft ? -1 : 1, //yDir
                screenIn,
                mDefPosition, //initPos
                ContentsControl.CONTENT_SIZE,
                EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.easeOutQuint),
                0.30f,
                0.0f,
                null,
                anim);
        }
    }
    
    protected virtual void OnActiveAnimEnd(EZAnimation anim)
    {
        if (this.bo != null)
        {
            this.bo(true);
        }
	}
    
    protected virtual void OnDeactiveAnimEnd(EZAnimation anim)
    {
		base.gameObject.SetActiveRecursively(false);
        base.transform.position = mDefPosition; //깜박 거리는 경우 위치 초기화.
        if (this.bo != null)
        {
            this.bo(false);
        }
	}
		  
	/// <summary>
	/// True from the start of a slide-in until the slide-out animation has ended.
	/// </summary>
	public bool IsOpen()
	{
		return base.gameObject.active;
	}
		
}//End of classss
