/*
 * Event has no caller here. When GameResultContents exists it plays m_perfectSoundName, and it
 * then invokes the end delegate if one is set.
 */
using UnityEngine;

public class PerfectEventHandle : MonoBehaviour 
{ 
	public delegate void OnAnimaitionEnd();
	public OnAnimaitionEnd m_delegateAnimaitionEnd = null;

	public string m_perfectSoundName;

	void Event()
	{
		if( GameResultContents.Instance != null )
			GameResultContents.Instance.PlaySound( m_perfectSoundName );

		if( m_delegateAnimaitionEnd != null  )
			m_delegateAnimaitionEnd();
	}
}
