/*
 * Text test harness. At start it builds static text on this object, and an immediate-mode button
 * sets the recycle text to m_strRecycle with the S200 recycle type.
 */
using UnityEngine;

public class Main : UnityBehaviour
{
	public FT_Text			m_ftString;
	public FT_Text			m_ftStatic;
	public FT_Recycle		m_ftRecycle;
	public string			m_strRecycle;

	protected override void DoStart()
	{
		base.DoStart();

		FT_Manager.MakeStaticText( gameObject );
	}

	private void OnGUI()
	{
		if ( GUILayout.Button("Show Recycle") == true )
		{
			m_ftRecycle.SetText( FT_Manager.RecycleType.S200, m_strRecycle );
		}
		if ( GUILayout.Button("FT_Text vs FT_Recycle") == true )
		{
		
		}
	}

	private FT_Text LoadFTText()
	{
		return null;
	}

	private FT_Recycle LoadFTRecycle()
	{
		return null;
	}
}
