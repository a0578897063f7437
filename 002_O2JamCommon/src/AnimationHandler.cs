/*
 * Relays an AnimationEnd call to OnAnimationEnd, but only when a handler is set.
 */
using UnityEngine;

public class AnimationHandler : MonoBehaviour
{
	public delegate void AnimaitionEndDelegate();
	public AnimaitionEndDelegate OnAnimationEnd;

	void AnimationEnd()
	{
		if( OnAnimationEnd != null )
		{
			OnAnimationEnd();
		}
	}
}
