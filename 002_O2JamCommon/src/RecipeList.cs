/*
 * Slides a scroll list on or off screen. Init caches the UIScrollList on this object. ScreenInOut
 * animates the list away from or back to the position recorded at the last screen-in.
 */
using UnityEngine;
 
public class RecipeList : UnityBehaviour
{
	public	GameObject	m_objItemPrefab;


	private	UIScrollList m_list;
	public	ItemSelect	m_select;

	private Vector3		m_defPosition = Vector3.zero;

	public void Init( )
	{
		m_list						= gameObject.GetComponent<UIScrollList>();
	}


	public void ScreenInOut(bool screenIn, bool bLeft )
	{
		// On screen-in the select marker is hidden and the current position is stored as the home
		// position. A screen-out before any screen-in uses Vector3.zero.
		if( screenIn == true )
		{
			m_select.gameObject.SetActiveRecursively( false );
			m_defPosition	= transform.position;
			gameObject.active		= true;
		}

		// In portrait, ±1 goes as the first direction argument; otherwise it goes as the second.
		// bLeft picks -1. The move covers twice CONTENT_SIZE over 0.3 seconds with exponential-out
		// easing.
		if( GlobalData.Instance.CurrentDisplay == ScreenOrientation.Portrait )
			AnimateScreenInOut.Do( gameObject, ( bLeft ? -1f : 1f ), 0f, screenIn, m_defPosition,  ContentsControl.CONTENT_SIZE * 2f , EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ExponentialOut), 0.3f, 0, null, null );
		else
			AnimateScreenInOut.Do( gameObject, 0f, (bLeft ? -1f : 1f), screenIn, m_defPosition,  ContentsControl.CONTENT_SIZE * 2f , EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ExponentialOut), 0.3f, 0, null, null );
	}
}
