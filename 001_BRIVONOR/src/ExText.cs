/*
 * Builds a mesh of one textured quad per character of _text, using glyph data from an ExFont.
 * RefreshMesh first measures the string's total advance and turns the alignment settings into a
 * starting offset. It then emits four vertices, uvs and colors per glyph, plus six indices into
 * the triangle list of the glyph's texture page, with one submesh per page. Characters missing
 * from the font are skipped in both passes, so measuring and placement agree. In play mode the
 * mesh is rebuilt only by Start and SetText; in the editor, Update rebuilds it every frame.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
[ExecuteInEditMode]
public class ExText : MonoBehaviour
{
	public enum HAlign
	{
		Left,
		Center,
		Right,
	}
	
	public enum VAlign
	{
		Top,
		Center,
		Bottom,
	}

	public string _text;
	public ExFont _font;
	public Color _defaultColor = Color.white;
	public HAlign _hAlign = HAlign.Center;
	public VAlign _vAlign = VAlign.Center;

	Mesh _mesh;

	public void SetText(string t)
	{
		_text = t;
		RefreshMesh();
	}

	// called on game start
	void Start () 
	{ 
		MeshRenderer mr = GetComponent<MeshRenderer>();

		// Materials come from the font only when the renderer has none, so materials already set
		// on the renderer are kept.
		if(mr.sharedMaterials.Length == 0)
			mr.sharedMaterials = _font._materials;

		RefreshMesh(); 
	}
	
	void Update()
	{	
		if(Application.isPlaying)
			return;
	
		MeshRenderer mr = GetComponent<MeshRenderer>();

		if(mr.sharedMaterials.Length == 0)
			mr.sharedMaterials = _font._materials;
	
		RefreshMesh();
	}

	void RefreshMesh()
	{
		if(_mesh == null)
			_mesh = new Mesh();
		else
			_mesh.Clear();
		Mesh mesh = _mesh;
		
		List<Vector3> vertices = new List<Vector3>();
		List<Vector2> uv = new List<Vector2>();
		List<Color> colors = new List<Color>();
		
		List<int>[] triangles = new List<int>[ _font._xmlFontElement._common._pageCount ]; // multiple texture pages..
		
		for(int i=0; i<triangles.Length; ++i)
		{
			triangles[i] = new List<int>();
		}

		// y starts at 1, one font-size unit, which serves as the line height for vertical
		// alignment; x collects the total advance.
		Vector2 offset = new Vector2(0, 1f);
		foreach(char c in _text)
		{
			ExChrInfo chr;

			if(false == _font._charPresets.TryGetValue(c, out chr))
				continue;

			offset.x += chr.xAdvance;
		}

		// For advances 0.5 and 0.6 the width is 1.1, so Center starts at -0.55 and Right at -1.1.
		// Left and Top leave their axis at 0.
		Vector2 alignOffset = new Vector2();
		// Horizontal Align
		switch(_hAlign)
		{
		case HAlign.Right:
			alignOffset.x = -offset.x;
			break;
		case HAlign.Center:
			alignOffset.x = -0.5f * offset.x;
			break;
		}
		
		// Vertical Align
		switch(_vAlign)
		{
		case VAlign.Bottom:
			alignOffset.y = offset.y;
			break;
		case VAlign.Center:
			alignOffset.y = 0.5f * offset.y;
			break;
		}

		foreach(char c in _text)
		{
			ExChrInfo chr;
			
			if(false == _font._charPresets.TryGetValue(c, out chr))
				continue;
			
			// Triangle
			{
				int vertexStartCount = vertices.Count;
				// chr.subMesh must be below the font's page count, since only that many lists
				// exist.
				List<int> triangle = triangles[ chr.subMesh ];
				
				triangle.Add(vertexStartCount + 0);
				triangle.Add(vertexStartCount + 1);
				triangle.Add(vertexStartCount + 2);
				
				triangle.Add(vertexStartCount + 1);
				triangle.Add(vertexStartCount + 3);
				triangle.Add(vertexStartCount + 2);
			}
			
			// vertex offset
			{
				// Offsets are subtracted in y because glyph offsets grow downward. The vertices
				// come out top-left, top-right, bottom-left, bottom-right, matching the index
				// order above and the uv order below.
				Vector2 chr1 = new Vector2(alignOffset.x + chr.offset1.x, alignOffset.y - chr.offset1.y);
				Vector2 chr2 = new Vector2(alignOffset.x + chr.offset2.x, alignOffset.y - chr.offset2.y);
				
				vertices.Add(new Vector2(chr1.x, chr1.y));
				vertices.Add(new Vector2(chr2.x, chr1.y));
				vertices.Add(new Vector2(chr1.x, chr2.y));
				vertices.Add(new Vector2(chr2.x, chr2.y));
				
				alignOffset.x += chr.xAdvance;
			}
			
			// uv mapping
			{
				// The top vertices take uv2.y, the higher texture coordinate, which matches the
				// flipped v computed in ExFont.
				Vector2 t11 = new Vector2(chr.uv1.x, chr.uv2.y);
				Vector2 t21 = new Vector2(chr.uv2.x, chr.uv2.y);
				Vector2 t12 = new Vector2(chr.uv1.x, chr.uv1.y);
				Vector2 t22 = new Vector2(chr.uv2.x, chr.uv1.y);
				
				uv.Add(t11);
				uv.Add(t21);
				uv.Add(t12);
				uv.Add(t22);
			}
			
			// vertex coloring
			{
				Color col = _defaultColor;
				
				colors.Add(col);
				colors.Add(col);
				colors.Add(col);
				colors.Add(col);
			}
		}

		mesh.vertices = vertices.ToArray();
		mesh.uv = uv.ToArray();
		mesh.colors = colors.ToArray();
		mesh.subMeshCount = _font._xmlFontElement._common._pageCount;

		for(int i=0; i<triangles.Length; ++i)
		{
			// Empty page lists are skipped, which leaves that submesh without triangles.
			if(triangles[i].Count > 0)
			{
				mesh.SetTriangles(triangles[i].ToArray(), i);
			}
		}
		
		MeshFilter mf = GetComponent<MeshFilter>();
		mf.mesh = mesh;
	}
}
