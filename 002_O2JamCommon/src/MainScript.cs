/*
 * Loads the popup control on awake and unloads it on destroy, so its lifetime follows this object.
 * An immediate-mode Load button shows the chip popup at the origin.
 */
using UnityEngine;



public class MainScript : UnityBehaviour
{
	public	PopupControl	m_popupControl;

	public	GameObject		camera;

	protected override void DoAwake()
	{
		base.DoAwake();

		m_popupControl.Load();
	}

	protected override void DoOnDestroy()
	{
		base.DoOnDestroy();

		m_popupControl.UnLoad();
	}

	private void OnGUI()
	{
		if ( GUILayout.Button("Load") == true )
		{
			m_popupControl.Show( PopupControl.Kind.Chip, Vector3.zero );
		}
	}

	private void OnPopupNotify( int btnIndex, PopupControl.Kind popupKind )
	{

	}

	public void PopupNotifyWithData( int btnIndex, PopupControl.Kind popupKind, params object[] data )
	{
	}
}
