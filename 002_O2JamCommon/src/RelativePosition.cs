/*
 * Serializable setting of a horizontal anchor, a vertical anchor and a Vector2 offset. Each enum
 * keeps the numeric order noted beside its members.
 */
using UnityEngine;

[System.Serializable]
public class RelativePosition
{
	public	enum	HDir
	{
		Center,		///<	0	Center.
		Left,		///<	1	Left.
		Right		///<	2	Right.
	}

	public	enum	VDir
	{
		Center,		///<	0	Center.
		Top,		///<	1	Top.
		Bottom		///<	2	Bottom.
	}

	public	RelativePosition.HDir	m_HDir;
	public	RelativePosition.VDir	m_VDir;
	public	Vector2		m_Position;
}
