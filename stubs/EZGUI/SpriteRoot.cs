// Stands in for the UI sprite library (EZ GUI): SpriteRoot, the base of every sprite, with this
// project's additions (nine-slice borders usePatch9/rectPatch9/uvRectPatch9, GetVertices, the
// update delegates, TruncateRightNoUVUpdate). Headless: a sprite keeps its size, colour, hidden
// flag and UVs, and writes a quad (or a 4x4 nine-slice grid) into its own mesh.
using System;
using UnityEngine;

/// Nine-slice border sizes (project addition).
[Serializable]
public class Rect9
{
	public float left, right, top, bottom;

	public Rect9() { }
	public Rect9(Rect9 src) { left = src.left; right = src.right; top = src.top; bottom = src.bottom; }
}

/// The mesh a sprite writes into; the sprite's renderer draws it.
public class SpriteMesh : ISpriteMesh
{
	protected SpriteRoot m_sprite;
	public Mesh mesh;
	public Material material { get; set; }

	public SpriteRoot sprite { get { return m_sprite; } set { m_sprite = value; } }
	public Texture texture { get { return material != null ? material.mainTexture : null; } }
	public Vector3[] vertices { get { return mesh != null ? mesh.vertices : new Vector3[0]; } }
	public Vector2[] uvs { get { return mesh != null ? mesh.uv : new Vector2[0]; } }

	public void Init()
	{
		MeshFilter filter = m_sprite.GetComponent<MeshFilter>() ?? m_sprite.gameObject.AddComponent<MeshFilter>();
		if (m_sprite.GetComponent<MeshRenderer>() == null)
			m_sprite.gameObject.AddComponent<MeshRenderer>();
		if (mesh == null)
		{
			mesh = new Mesh();
			filter.sharedMesh = mesh;
		}
		material = m_sprite.GetComponent<Renderer>().sharedMaterial;
		UpdateVerts();
		UpdateUVs();
		UpdateColors(m_sprite.color);
	}

	public void UpdateVerts()
	{
		Vector3[] v = m_sprite.GetVertices();
		mesh.vertices = v;
		mesh.triangles = v.Length == 16 ? Patch9Triangles : QuadTriangles;
	}

	public void UpdateUVs() { mesh.uv = m_sprite.GetUVs(); }

	public void UpdateTexture()
	{
		Renderer r = m_sprite.GetComponent<Renderer>();
		if (r != null && material != null) r.sharedMaterial = material;
	}

	public void UpdateColors(Color color)
	{
		Color[] c = new Color[mesh.vertexCount];
		for (int i = 0; i < c.Length; i++) c[i] = color;
		mesh.colors = c;
	}

	public void Hide(bool tf)
	{
		Renderer r = m_sprite.GetComponent<Renderer>();
		if (r != null) r.enabled = !tf;
	}

	public bool IsHidden()
	{
		Renderer r = m_sprite.GetComponent<Renderer>();
		return r != null && !r.enabled;
	}

	static readonly int[] QuadTriangles = { 0, 3, 1, 3, 2, 1 };

	// Cells of the 4x4 grid (see SpriteRoot.GetVertices), each as two triangles.
	static int[] MakePatch9Triangles()
	{
		int[,] grid = Patch9Grid;
		var tris = new System.Collections.Generic.List<int>();
		for (int row = 0; row < 3; row++)
			for (int col = 0; col < 3; col++)
			{
				int tl = grid[row, col], tr = grid[row, col + 1], bl = grid[row + 1, col], br = grid[row + 1, col + 1];
				tris.AddRange(new[] { tl, tr, bl, tr, br, bl });
			}
		return tris.ToArray();
	}

	// Vertex index at each grid point, rows from top to bottom and columns from left to right.
	internal static readonly int[,] Patch9Grid = {
		{ 0, 8, 11, 3 },
		{ 4, 12, 15, 7 },
		{ 5, 13, 14, 6 },
		{ 1, 9, 10, 2 },
	};
	// After Patch9Grid, which it reads: static fields start in the order they are written.
	static readonly int[] Patch9Triangles = MakePatch9Triangles();
}

/// Keeps sprites that share one mesh; here each sprite keeps its own mesh, so the manager only
/// records its sprites.
public class SpriteManager : MonoBehaviour
{
	public readonly System.Collections.Generic.List<SpriteRoot> sprites = new System.Collections.Generic.List<SpriteRoot>();

	public void AddSprite(SpriteRoot sprite)
	{
		if (!sprites.Contains(sprite)) sprites.Add(sprite);
		sprite.manager = this;
	}
}

public abstract class SpriteRoot : UnityBehaviour
{
	public enum ANCHOR_METHOD
	{
		UPPER_LEFT, UPPER_CENTER, UPPER_RIGHT,
		MIDDLE_LEFT, MIDDLE_CENTER,
	}

	public delegate void SpriteUpdateDelegate();

	// Size in world units.
	public float width;
	public float height;
	public Vector3 offset = Vector3.zero;
	public Color color = Color.white;
	public ANCHOR_METHOD anchor = ANCHOR_METHOD.MIDDLE_CENTER;
	public bool pixelPerfect;
	public bool autoResize;
	public bool persistent;
	public bool managed;
	public int drawLayer;
	public Camera renderCamera;
	public SpriteManager manager;
	/// Texture area in pixels (left, bottom) and size, used by Setup and CalcSize.
	public Vector2 lowerLeftPixel;
	public Vector2 pixelDimensions;

	// Nine-slice (project addition).
	public Patch9 usePatch9 = Patch9.None;
	public Rect9 rectPatch9 = new Rect9();
	public Rect9 uvRectPatch9 = new Rect9();

	[SerializeField] protected bool m_hidden;
	/// Part of the width (from the left) and of the height (from the top) that is shown.
	[SerializeField] protected float m_truncateRight = 1f;
	[SerializeField] protected float m_truncateBottom = 1f;
	/// Part of the UV width that is shown, kept apart for TruncateRightNoUVUpdate.
	[SerializeField] protected float m_uvTruncateRight = 1f;
	/// The texture area shown, in UV space.
	[SerializeField] protected Rect m_uvRect = new Rect(0f, 0f, 1f, 1f);

	protected ISpriteMesh m_spriteMesh;
	protected bool m_started;
	SpriteUpdateDelegate m_meshDelegates, m_uvDelegates, m_colorDelegates;

	public ISpriteMesh spriteMesh { get { return m_spriteMesh; } }

	public bool Managed
	{
		get { return managed; }
		set { managed = value; }
	}

	protected override void DoAwake()
	{
		InitMesh();
	}

	protected override void DoStart()
	{
		m_started = true;
		if (m_hidden) m_spriteMesh.Hide(true);
	}

	protected void InitMesh()
	{
		if (m_spriteMesh != null) return;
		var mesh = new SpriteMesh();
		mesh.sprite = this;
		m_spriteMesh = mesh;
		mesh.Init();
	}

	/// World units one screen pixel covers: 1 with the pixel-sized orthographic camera.
	public float WorldUnitsPerScreenPixel
	{
		get
		{
			Camera cam = renderCamera != null ? renderCamera : Camera.main;
			if (cam == null || cam.pixelHeight == 0) return 1f;
			return cam.orthographicSize * 2f / cam.pixelHeight;
		}
	}

	/// Texture pixels per UV unit.
	public Vector2 pixelsPerUV
	{
		get
		{
			Texture tex = GetComponent<Renderer>() != null && GetComponent<Renderer>().sharedMaterial != null ? GetComponent<Renderer>().sharedMaterial.mainTexture : null;
			return tex == null ? Vector2.one : new Vector2(tex.width, tex.height);
		}
	}

	// --- size, anchor, vertices ---

	public virtual void SetSize(float w, float h)
	{
		width = w;
		height = h;
		UpdateMesh();
	}

	public void SetDrawLayer(int layer)
	{
		drawLayer = layer;
	}

	public void SetAnchor(ANCHOR_METHOD a)
	{
		anchor = a;
		UpdateMesh();
	}

	/// Sets the size and the material.
	public virtual void Setup(float w, float h, Material material)
	{
		Renderer r = GetComponent<Renderer>();
		if (r != null) r.sharedMaterial = material;
		if (m_spriteMesh is SpriteMesh sm) sm.material = material;
		SetSize(w, h);
	}

	/// Sets the size and the texture area (lower-left pixel and pixel size).
	public virtual void Setup(float w, float h, Vector2 lowerleftPixel, Vector2 pixeldimensions)
	{
		lowerLeftPixel = lowerleftPixel;
		pixelDimensions = pixeldimensions;
		Vector2 ppuv = pixelsPerUV;
		if (pixeldimensions.x > 0f && pixeldimensions.y > 0f)
			m_uvRect = new Rect(lowerleftPixel.x / ppuv.x, lowerleftPixel.y / ppuv.y, pixeldimensions.x / ppuv.x, pixeldimensions.y / ppuv.y);
		SetSize(w, h);
		UpdateUVs();
	}

	/// Sets the size from the texture area, when pixel-perfect or auto-resizing.
	public virtual void CalcSize()
	{
		if ((pixelPerfect || autoResize) && pixelDimensions.x > 0f && pixelDimensions.y > 0f)
		{
			float u = WorldUnitsPerScreenPixel;
			SetSize(pixelDimensions.x * u, pixelDimensions.y * u);
		}
		else
			UpdateMesh();
	}

	public void SetUVs(Rect uv)
	{
		m_uvRect = uv;
		UpdateUVs();
	}

	// Left, right, top and bottom of the sprite around its origin.
	void Edges(out float l, out float r, out float t, out float b)
	{
		int col = (int)anchor % 3;
		int row = (int)anchor / 3;
		l = col == 0 ? 0f : col == 1 ? -width * 0.5f : -width;
		t = row == 0 ? 0f : row == 1 ? height * 0.5f : height;
		l += offset.x;
		t += offset.y;
		r = l + width * m_truncateRight;
		b = t - height * m_truncateBottom;
	}

	public Vector3 UnclippedTopLeft
	{
		get { float l, r, t, b; Edges(out l, out r, out t, out b); return new Vector3(l, t, offset.z); }
	}

	public Vector3 UnclippedBottomRight
	{
		get { float l, r, t, b; Edges(out l, out r, out t, out b); return new Vector3(r, b, offset.z); }
	}

	/// The local vertices: 0 top-left, 1 bottom-left, 2 bottom-right, 3 top-right; with a
	/// nine-slice, 12 more at the inner borders (see SpriteMesh.Patch9Grid).
	public Vector3[] GetVertices()
	{
		float l, r, t, b;
		Edges(out l, out r, out t, out b);
		if (usePatch9 == Patch9.None)
			return new[] { new Vector3(l, t, offset.z), new Vector3(l, b, offset.z), new Vector3(r, b, offset.z), new Vector3(r, t, offset.z) };
		float[] xs = { l, Mathf.Min(l + rectPatch9.left, r), Mathf.Max(r - rectPatch9.right, l), r };
		float[] ys = { t, Mathf.Max(t - rectPatch9.top, b), Mathf.Min(b + rectPatch9.bottom, t), b };
		return Grid(xs, ys, (x, y) => new Vector3(x, y, offset.z));
	}

	/// UVs matching GetVertices.
	public Vector2[] GetUVs()
	{
		float l = m_uvRect.x, r = m_uvRect.x + m_uvRect.width * m_uvTruncateRight;
		float t = m_uvRect.y + m_uvRect.height, b = t - m_uvRect.height * m_truncateBottom;
		if (usePatch9 == Patch9.None)
			return new[] { new Vector2(l, t), new Vector2(l, b), new Vector2(r, b), new Vector2(r, t) };
		Rect9 uvBorder = usePatch9 == Patch9.SeperateUV || usePatch9 == Patch9.SeperateUVResize ? uvRectPatch9 : rectPatch9;
		Vector2 ppuv = pixelsPerUV;
		float[] xs = { l, l + uvBorder.left / ppuv.x, r - uvBorder.right / ppuv.x, r };
		float[] ys = { t, t - uvBorder.top / ppuv.y, b + uvBorder.bottom / ppuv.y, b };
		return Grid(xs, ys, (x, y) => new Vector2(x, y));
	}

	static T[] Grid<T>(float[] xs, float[] ys, Func<float, float, T> make)
	{
		var result = new T[16];
		for (int row = 0; row < 4; row++)
			for (int col = 0; col < 4; col++)
				result[SpriteMesh.Patch9Grid[row, col]] = make(xs[col], ys[row]);
		return result;
	}

	// --- updates ---

	public void UpdateMesh()
	{
		if (m_spriteMesh == null) return;
		m_spriteMesh.UpdateVerts();
		m_spriteMesh.UpdateColors(color);
		m_meshDelegates?.Invoke();
	}

	public virtual void UpdateUVs()
	{
		if (m_spriteMesh == null) return;
		m_spriteMesh.UpdateVerts();
		m_spriteMesh.UpdateUVs();
		m_spriteMesh.UpdateColors(color);
		m_uvDelegates?.Invoke();
	}

	public void SetColor(Color c)
	{
		color = c;
		if (m_spriteMesh != null) m_spriteMesh.UpdateColors(c);
		m_colorDelegates?.Invoke();
	}

	public void AddSpriteUpdateMeshDelegate(SpriteUpdateDelegate del) { m_meshDelegates += del; }
	public void AddSprtieUpdateUVsDelegate(SpriteUpdateDelegate del) { m_uvDelegates += del; }
	public void AddSpriteUpdateColorDelegate(SpriteUpdateDelegate del) { m_colorDelegates += del; }

	// --- truncation: shows only a part of the sprite ---

	/// Shows the left pct (0..1) of the sprite, texture included.
	public void TruncateRight(float pct)
	{
		m_truncateRight = Mathf.Clamp01(pct);
		m_uvTruncateRight = m_truncateRight;
		UpdateUVs();
	}

	/// Shows the left pct of the sprite's area but keeps the whole texture (it is squeezed).
	public void TruncateRightNoUVUpdate(float pct)
	{
		m_truncateRight = Mathf.Clamp01(pct);
		UpdateMesh();
	}

	/// Shows the top pct (0..1) of the sprite.
	public void TruncateBottom(float pct)
	{
		m_truncateBottom = Mathf.Clamp01(pct);
		UpdateUVs();
	}

	// --- visibility ---

	public virtual void Hide(bool tf)
	{
		m_hidden = tf;
		if (m_spriteMesh != null) m_spriteMesh.Hide(tf);
	}

	public bool IsHidden()
	{
		return m_hidden;
	}

	// --- copy ---

	public virtual void Copy(SpriteRoot s)
	{
		width = s.width;
		height = s.height;
		offset = s.offset;
		anchor = s.anchor;
		color = s.color;
		pixelPerfect = s.pixelPerfect;
		autoResize = s.autoResize;
		lowerLeftPixel = s.lowerLeftPixel;
		pixelDimensions = s.pixelDimensions;
		usePatch9 = s.usePatch9;
		rectPatch9 = new Rect9(s.rectPatch9);
		uvRectPatch9 = new Rect9(s.uvRectPatch9);
		m_uvRect = s.m_uvRect;
		m_truncateRight = s.m_truncateRight;
		m_truncateBottom = s.m_truncateBottom;
		m_uvTruncateRight = s.m_uvTruncateRight;
		Renderer mine = GetComponent<Renderer>(), theirs = s.GetComponent<Renderer>();
		if (mine != null && theirs != null) mine.sharedMaterial = theirs.sharedMaterial;
		if (m_spriteMesh is SpriteMesh sm && theirs != null) sm.material = theirs.sharedMaterial;
		UpdateUVs();
		SetColor(color);
	}
}
