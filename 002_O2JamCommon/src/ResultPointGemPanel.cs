/*
 * Pops up a panel with the player's points and gems, rolls the changed counters from their start
 * to end values, then shrinks away. The caller sets StartPoint and StartGem, which show
 * immediately, and sets EndPoint and EndGem before calling Show. Show scales the panel from 0 to 1
 * over 0.3 s. RollingProcess then waits 0.7 s and runs 1.5 s rolls, and the end of one roll starts
 * OnWait. OnWait waits 3 s, shrinks the panel and raises OnPointGemAnimationEnd once.
 */
using UnityEngine;
using System.Collections;

public class ResultPointGemPanel : UnityBehaviour {

	public delegate void PointGemAnimationEndDelegate();

	public FT_Text m_UserPoint;
	public FT_Text m_UserGem;

	public PointGemAnimationEndDelegate OnPointGemAnimationEnd;

	private bool changedPoint, changedGem;
	
	
	private int m_StartPoint, m_StartGem;
	public int EndPoint, EndGem;
	
	public int StartPoint{
		get
		{
			return m_StartPoint;
		}
		set
		{
			m_StartPoint = value;
			m_UserPoint.SetText(m_StartPoint.ToString());
			
		}
	}
	public int StartGem{
		get
		{
			return m_StartGem;
		}
		set
		{
			m_StartGem = value;
			m_UserGem.SetText(m_StartGem.ToString());
		}
	}
	
	public void UpdateGemAndPoint()
	{
		// Shows the current network values directly, without any rolling.
		m_UserPoint.SetText(NetworkData.Instance.Coin.ToString());
		m_UserGem.SetText(NetworkData.Instance.GEM.ToString());
	}
	
	public void Show( bool _changedPoint, bool _changedGem )
	{
		changedPoint = _changedPoint;
		changedGem = _changedGem;

		float zScale = transform.localScale.z;
		
		gameObject.SetActiveRecursively(true);
		
		AnimateScale.Do(gameObject, EZAnimation.ANIM_MODE.FromTo, 
									new Vector3(0f, 0f, zScale), 
									new Vector3(1f, 1f, zScale), 
									EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ExponentialOut), 
									0.3f, 
									0, 
									null, 
									OnScaleAnimationEnd);		
	}
	
	
	private void OnScaleAnimationEnd(EZAnimation anim)
	{
		StartRollingAnimation();
	}
	
	private IEnumerator OnWait(float delay)
	{
		yield return new WaitForSeconds(delay);
		
		float zScale = transform.localScale.z;
		
		gameObject.SetActiveRecursively(true);
		
		AnimateScale.Do(gameObject, EZAnimation.ANIM_MODE.FromTo, 
									new Vector3(1f, 1f, zScale), 
									new Vector3(0f, 0f, zScale), 
									EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ExponentialOut), 
									0.3f, 
									0, 
									null, 
									null);
		// The callback is cleared after it runs, so each assignment fires at most once.
		if( OnPointGemAnimationEnd != null )
			OnPointGemAnimationEnd();
		OnPointGemAnimationEnd = null;
	}
	
	private void OnRollingAnimationEnd()
	{
		StartCoroutine(OnWait(3f));
	}
	
	private IEnumerator RollingProcess()
	{
		yield return new WaitForSeconds(0.7f);
		
		UIRollingText rollingTextObject = m_UserPoint.GetComponent<UIRollingText>();
		
		if (changedPoint == true)
		{
			
			// The end of the point roll drives the close. The gem roll's end is hooked only when
			// points don't roll, so one roll ends the sequence; if neither changes, nothing starts
			// OnWait.
			rollingTextObject.mOnRollingAnimationEnded = OnRollingAnimationEnd;
			rollingTextObject.onRolling(StartPoint, EndPoint, 1.5f); 
		}
		
		rollingTextObject = m_UserGem.GetComponent<UIRollingText>();
		
		if (changedGem == true)
		{
			if(changedPoint == false)
				rollingTextObject.mOnRollingAnimationEnded = OnRollingAnimationEnd;
			rollingTextObject.onRolling(StartGem, EndGem, 1.5f);
		}
	}
	
	private void StartRollingAnimation()
	{
		StartCoroutine(RollingProcess());
	}
}
