/*
 * Calls m_onAnimationEnd, if assigned, whenever the private Event method runs.
 */
using UnityEngine;

public class GameOverEventReceiver : MonoBehaviour
{
	public delegate void delegateAnimationEnd();

	public delegateAnimationEnd m_onAnimationEnd;

	private void Event()
	{
		if (m_onAnimationEnd != null)
		{
			m_onAnimationEnd();
		}
	}
}
