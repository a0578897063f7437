// Stands in for the UI sprite library (EZ GUI): Rect3D, a rectangle in 3D space given by three
// corners (top-left, top-right, bottom-left), used for clipping list items and texts.
using UnityEngine;

public struct Rect3D
{
	Vector3 m_tl, m_tr, m_bl;

	public void FromPoints(Vector3 tl, Vector3 tr, Vector3 bl) { m_tl = tl; m_tr = tr; m_bl = bl; }

	// Moves the three corners by the matrix.
	public void MultFast(Matrix4x4 matrix)
	{
		m_tl = matrix.MultiplyPoint3x4(m_tl);
		m_tr = matrix.MultiplyPoint3x4(m_tr);
		m_bl = matrix.MultiplyPoint3x4(m_bl);
	}

	public static Rect3D MultFast(Rect3D rect, Matrix4x4 matrix)
	{
		rect.MultFast(matrix);
		return rect;
	}

	// The x/y extent of the corners as a Rect (x = left, y = bottom).
	public Rect GetRect()
	{
		Vector3 br = m_tr + (m_bl - m_tl);
		float xMin = Mathf.Min(Mathf.Min(m_tl.x, m_tr.x), Mathf.Min(m_bl.x, br.x));
		float xMax = Mathf.Max(Mathf.Max(m_tl.x, m_tr.x), Mathf.Max(m_bl.x, br.x));
		float yMin = Mathf.Min(Mathf.Min(m_tl.y, m_tr.y), Mathf.Min(m_bl.y, br.y));
		float yMax = Mathf.Max(Mathf.Max(m_tl.y, m_tr.y), Mathf.Max(m_bl.y, br.y));
		return new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
	}
}
