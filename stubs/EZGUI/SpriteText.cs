// Stands in for the UI sprite library (EZ GUI): SpriteText, a text label. Headless: it keeps its
// text and colour and writes one quad per character (a newline keeps an empty quad) into its
// mesh, characterSize wide and high, lines lineSpacing apart.
using UnityEngine;

public class SpriteText : UnityBehaviour
{
	public string text = "";
	public Color color = Color.white;
	public float offsetZ;
	public float characterSize = 1f;
	public float lineSpacing = 1.1f;
	[SerializeField] protected bool m_hidden;

	protected Mesh m_mesh;

	public string Text
	{
		get { return text; }
		set
		{
			text = value ?? "";
			UpdateMesh();
		}
	}

	/// The text as shown.
	public string DisplayString { get { return text; } }

	public void SetColor(Color c)
	{
		color = c;
		if (m_mesh != null)
		{
			Color[] colors = new Color[m_mesh.vertexCount];
			for (int i = 0; i < colors.Length; i++) colors[i] = c;
			m_mesh.colors = colors;
		}
	}

	public void Hide(bool tf)
	{
		m_hidden = tf;
		Renderer r = GetComponent<Renderer>();
		if (r != null) r.enabled = !tf;
	}

	protected override void DoAwake()
	{
		MeshFilter filter = GetComponent<MeshFilter>() ?? gameObject.AddComponent<MeshFilter>();
		if (GetComponent<MeshRenderer>() == null) gameObject.AddComponent<MeshRenderer>();
		m_mesh = new Mesh();
		filter.sharedMesh = m_mesh;
		UpdateMesh();
	}

	protected override void DoStart()
	{
		if (m_hidden) Hide(true);
	}

	protected void UpdateMesh()
	{
		if (m_mesh == null) return;
		string s = DisplayString;
		var verts = new Vector3[s.Length * 4];
		var uvs = new Vector2[s.Length * 4];
		var tris = new int[s.Length * 6];
		float x = 0f, y = 0f, size = characterSize;
		for (int i = 0; i < s.Length; i++)
		{
			float w = s[i] == '\n' ? 0f : size;
			verts[i * 4] = new Vector3(x, y, offsetZ);
			verts[i * 4 + 1] = new Vector3(x, y - size, offsetZ);
			verts[i * 4 + 2] = new Vector3(x + w, y - size, offsetZ);
			verts[i * 4 + 3] = new Vector3(x + w, y, offsetZ);
			uvs[i * 4] = new Vector2(0f, 1f); uvs[i * 4 + 1] = Vector2.zero; uvs[i * 4 + 2] = new Vector2(1f, 0f); uvs[i * 4 + 3] = Vector2.one;
			int[] t = { 0, 3, 1, 3, 2, 1 };
			for (int k = 0; k < 6; k++) tris[i * 6 + k] = i * 4 + t[k];
			if (s[i] == '\n') { x = 0f; y -= size * lineSpacing; }
			else x += w;
		}
		m_mesh.Clear();
		m_mesh.vertices = verts;
		m_mesh.uv = uvs;
		m_mesh.triangles = tris;
		SetColor(color);
	}
}
