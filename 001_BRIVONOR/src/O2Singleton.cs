/*
 * On the first access to Ptr, finds the scene's instance of T and caches it; DoOnDestroy clears
 * the cache so the next access searches again.
 */
using UnityEngine;

public class O2Singleton<T> : UnityBehaviour
{
	/// <summary>
	/// Static fields of a generic class are separate for each T, so each derived type caches its
	/// own instance.
	/// </summary>
	private static object m_ptr = null;
	public static T Ptr
	{
		get{
			
			if ( m_ptr == null )
			{
				m_ptr = FindObjectOfType( typeof( T ) );
				
				if ( m_ptr == null )
				{
					Debug.LogError( "object not found!" );
				}
			}
			return (T) m_ptr; }
	}
	
	protected override void DoAwake ()
	{
		base.DoAwake ();
	}
	
	protected override void DoOnDestroy ()
	{
		base.DoOnDestroy ();	
		m_ptr = null;
	}
}
