/*
 * An object pool of GameObjects, each carrying a T2 component derived from O2Node; the pool itself
 * is a singleton component of type T. DoAwake creates m_nDefaultCount nodes. GetNode dequeues a
 * free node, creating one when the queue is empty, and activates it. A node hands itself back
 * through its callback, which the pool sets to OnTimeOut, and that deactivates the node and
 * re-queues it. m_lstNode keeps every node the pool has created, free or in use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class O2Node : UnityBehaviour
{
	public delegate void delegateOnTimeout( O2Node self );
	public delegateOnTimeout	m_Callback;
	/// <summary>
	/// Set by Begin and reduced by frame time in Update; once it drops below 0, Update invokes
	/// m_Callback.
	/// </summary>
	float fCurrentTime;
	
	public virtual void Begin( float timeout )
	{
		fCurrentTime = timeout;
	}
	
	void Update()
	{
		fCurrentTime -= Time.deltaTime;
		if ( fCurrentTime < 0.0f )
		{
			m_Callback( this );
		}
	}
	
	protected virtual IEnumerator TimeoutRoutine( float timeout )
	{
		yield return new WaitForSeconds( timeout );
		if ( m_Callback != null )
		{
			m_Callback( this );
		}
	}
	
	/// <summary>
	/// Setting the timer to 0 makes the next Update with a positive frame time go below 0 and fire
	/// the callback.
	/// </summary>
	public virtual void Stop()
	{
		fCurrentTime = 0.0f;
	}
}

public class O2Pool< T, T2 > : O2Singleton< T >
{
	public int m_nDefaultCount = 5;
	public GameObject DefaultObj{ set{ m_DefaultObj = value; } }
	
	protected List< O2Node >	m_lstNode;
	protected Queue< O2Node >	m_lstFree;
	
	public List< O2Node >	NodeList{ get{ return m_lstNode; } }
	public Queue< O2Node >	Freelist{ get{ return m_lstFree; } }
	
	
	protected GameObject m_DefaultObj = null;
	
	/// <summary>
	/// The lists are created only when null, so repeated calls do not create the default nodes
	/// again. DefaultObj must be set before this runs for the template to be used.
	/// </summary>
	protected override void DoAwake()
	{	
		if ( m_lstFree == null )
		{
			m_lstFree = new Queue< O2Node >();
		}
		
		if ( m_lstNode == null )
		{
			m_lstNode = new List< O2Node >();
			
			for ( int i = 0; i < m_nDefaultCount; ++i )
			{
				CreateNode();
			}
		}
	}
	
	/// <summary>
	/// Builds an object from the template, or an empty object when no template is set, and adds a
	/// T2 component. The cast to O2Node throws when T2 does not derive from it. The new node starts
	/// inactive and already in the free queue.
	/// </summary>
	public void CreateNode()
	{
		GameObject obj;
		if ( m_DefaultObj == null )
		{
			obj = new GameObject();
		}
		else
		{
			obj	= (GameObject)Instantiate( m_DefaultObj );
		}
		
		obj.name					= typeof( T2 ).ToString();
		O2Node node					= (O2Node)obj.AddComponent( typeof( T2 ) );
		node.m_Callback				= this.OnTimeOut;
		
		m_lstNode.Add( node );
		
		m_lstFree.Enqueue( node );
		
		obj.SetActiveRecursively( false );
	}
	
	/// <summary>
	/// An empty free queue grows the pool by one node, so this call does not fail for lack of
	/// nodes.
	/// </summary>
	public O2Node GetNode()
	{
		O2Node node = null;
		
		if ( m_lstFree.Count == 0 )
		{
			CreateNode();
		}

		node = m_lstFree.Dequeue();
		
		node.gameObject.SetActiveRecursively( true );
		return node; 
	}
	
	public void OnTimeOut( O2Node obj )
	{
		obj.gameObject.SetActiveRecursively( false );
		m_lstFree.Enqueue( obj );
	}
}
