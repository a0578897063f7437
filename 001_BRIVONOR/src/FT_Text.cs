/*
 * FT_Text lays a string out as a mesh of textured quads, one per visible glyph, using glyph images
 * and metrics that FT_Manager supplies from a FreeType font. DoAwake takes the MeshFilter's mesh
 * and copies the inspector settings into a runtime copy. Init, reached from DoStart or the bounds
 * getters, runs MakeMesh, which fills m_vertices and lineWidths. UpdateMeshUVs builds m_uvs in the
 * same glyph order and then calls UpdateMesh, which uploads vertices, UVs, triangles and colours,
 * clipping them first when a clip rect is active. Every per-vertex array keeps the same block
 * order (shadow quads, then outline quads, then normal quads), and m_VertexCount records the size
 * of each block so colours and clipping line up with it.
 */
using UnityEngine;
using System;
using Tao.FreeType;
using BRIVONOR;
using System.Collections.Generic;

[RequireComponent(typeof(MeshRenderer))]
[AddComponentMenu("FreeType/FT_Text")]
[RequireComponent(typeof(MeshFilter))]
public class FT_Text : UnityBehaviour
{
	/// <summary>
	/// Layout and effect settings that can differ per language. m_LanguageData holds the inspector
	/// values, and m_RuntimeLanguageData is the copy that layout reads and that SetFontSize,
	/// SetMaxWidth and auto-resize change.
	/// </summary>
	[Serializable]
	public class LanguageSpecificData
	{
		public LocalizeType language = LocalizeType.Unknown;
		public int m_fontSize = 20;
		/// <summary>
		/// The getter falls back to FT_Manager.LanguageData.font when no font is assigned and
		/// stores that result in _font, so later reads keep returning it even if the manager's font
		/// changes.
		/// </summary>
		public TextAsset m_font
		{
			get
			{
				if(_font == null)
				{
					_font = FT_Manager.LanguageData.font;
				}

				return _font;
			}
			set
			{
				_font = value;
			}
		}

		// Public so that the copies into the runtime data (ValueCopyFormatter, public fields only) keep the font.
		public TextAsset _font;
		/// <summary>
		/// Wrapping, truncation and auto-resize all require a value above zero, so 0 or any
		/// negative value turns all three off.
		/// </summary>
		public float m_maxWidth = 0f;
		public bool m_useTruncate = false;
		/// <summary>
		/// Appended in place of the cut-off tail when truncation triggers; a null or empty value
		/// disables truncation.
		/// </summary>
		public string m_truncateText = "...";
		/// <summary>
		/// Wrapping at m_maxWidth only happens when auto-resize is off and truncation is not
		/// pending.
		/// </summary>
		public bool m_useMutiLine = true;
		/// <summary>
		/// Multiplies each glyph's advance nextX, and the product is rounded to whole units before
		/// the pen moves.
		/// </summary>
		public float m_charSpacing = 1f;
		/// <summary>
		/// Multiplies font.GetHeight; the product is rounded to an integer step that the cursor
		/// moves down on each line break.
		/// </summary>
		public float m_lineSpacing = 1f;

		/// <summary>
		/// MakeMesh and CalcVertices read this flag from m_LanguageData, not from the runtime copy,
		/// so setting it on m_RuntimeLanguageData does not change layout.
		/// </summary>
		public bool m_useAutoResize = false;

		public FontStyle m_fontStyle = FontStyle.Normal;
		/// <summary>
		/// The main, outline and shadow layers each pass their own width and blur pair to
		/// GetCharInfo, so each layer is a separately rasterised glyph with its own rect and
		/// uv_rect.
		/// </summary>
		public float m_TextWidth = 0f;
		public float m_TextBlurWidth = 0f;
		public bool m_useOutline = false;
		public float m_OutlineWidth = 2f;
		public float m_OutlineBlurWidth = 0f;
		public bool m_useShadow = false;
		public float m_ShadowWidth = 2f;
		public float m_ShadowBlurWidth = 0f;
		/// <summary>
		/// Added to every shadow quad, and also counted in the bounds and in the width checks for
		/// wrapping, truncation and auto-resize.
		/// </summary>
		public Vector2 m_ShadowPosition = new Vector2(1f, -1f);

	}

	// If you have language specific data, please change this.
	public LanguageSpecificData m_LanguageData;

	/// <summary>
	/// Filled in DoAwake through ValueCopyFormatter, unless RuntimeLanguageDataSet is already true,
	/// in which case the existing object is kept as it is.
	/// </summary>
	[HideInInspector]
	public LanguageSpecificData m_RuntimeLanguageData;
	/// <summary>
	/// Setting this to true before DoAwake runs stops DoAwake from overwriting
	/// m_RuntimeLanguageData with a fresh copy of m_LanguageData.
	/// </summary>
	bool m_RuntimeLanguageDataSet = false;
	public bool RuntimeLanguageDataSet
	{
		get { return m_RuntimeLanguageDataSet; }
		set { m_RuntimeLanguageDataSet = value; }
	}

	/// <summary>
	/// Per-layer vertex counts, in the order the mesh stores them: shadow, then outline, then
	/// normal. UpdateColor emits exactly this many colours per layer.
	/// </summary>
	public class VertexCount
	{
		public int normal;
		public int outline;
		public int shadow;
		public void Clear()
		{
			normal = outline = shadow = 0;
		}
		/// <summary>
		/// Adds the other instance's three counts field by field into this one.
		/// </summary>
		public void Add(VertexCount _vertexCount)
		{
			normal += _vertexCount.normal;
			outline += _vertexCount.outline;
			shadow += _vertexCount.shadow;
		}
	}

	/// <summary>
	/// Set by UpdateMesh and UpdateMeshForRecycleText, and passed to the mesh-update handler.
	/// </summary>
	public VertexCount m_VertexCount = new VertexCount();
	public VertexCount VertexCount1
	{
		get { return m_VertexCount; }
		set { m_VertexCount = value; }
	}
	/// <summary>
	/// MakeMesh treats (int)m_anchor / 3 as the row (0 upper, 1 middle, 2 lower) and % 3 as the
	/// column (0 left, 1 center, 2 right), following the order of Unity's TextAnchor values.
	/// </summary>
	public TextAnchor m_anchor = TextAnchor.MiddleCenter;
	/// <summary>
	/// FixPosition applies this to each line separately; Left leaves the anchor offset unchanged.
	/// </summary>
	public TextAlignment m_alignment = TextAlignment.Center;
	/// <summary>
	/// The full string the caller asked for. m_SettedText is what actually gets laid out, and
	/// MakeMesh may shorten it and append the truncate text, so SetFontSize and SetMaxWidth copy
	/// this value back into it before rebuilding.
	/// </summary>
	public string m_InitialText;
	[HideInInspector]
	public string m_SettedText;
	/// <summary>
	/// While true, the ClippingRect, Clipped and Unclip setters return without changing anything.
	/// </summary>
	public bool m_ignoreClipping = true;
	public Color m_color = Color.white;
	public Color m_colorOutline = Color.black;
	public Color m_colorShadow = new Color(0f, 0f, 0f, 0.5f);
	/// <summary>
	/// Init overwrites this by checking whether the material's shader is named "FreeType/FT
	/// Gradient Shader"; when true, MakeMesh also fills m_uvs1.
	/// </summary>
	public bool m_UseGradient = false;
	public bool UseGradient { get { return m_UseGradient; } }
	public bool persistent = false;
	/// <summary>
	/// UpdateColor multiplies the alpha of all three layer colours by this value.
	/// </summary>
	private float m_FadeAlpha = 1f;
	/// <summary>
	/// Summed from the raw nextX of each non-newline character that MakeMesh or CalcVertices
	/// processes; char spacing and kerning are not included.
	/// </summary>
	private float m_fStringWidth = 0f;
	public float StringWidth { get { return m_fStringWidth; } }

	/// <summary>
	/// Guards DoAwake so that its body runs once.
	/// </summary>
	private bool m_awake = false;
	/// <summary>
	/// True while the laid-out vertices are out of date. MakeMesh clears it, and Refresh and
	/// UpdateColor set it.
	/// </summary>
	private bool bDirty = true;

	/// <summary>
	/// Measures from the first vertex in m_vertices (the top-left corner of the first quad) to the
	/// last one (the bottom-right corner of the final quad). For one line of plain glyphs spanning
	/// x 0..10 and 12..20, the result is 20.
	/// </summary>
	public float GetVerticesWidth()
	{
		if(m_vertices == null)
		{
			Debug.Log("if( m_vertices == null )");
			return 0f;
		}

		if(m_vertices.Length == 0)
		{
			Debug.Log("if( m_vertices.Length == 0 )");
			return 0f;
		}

		return m_vertices[m_vertices.Length-1].x - m_vertices[0].x;
	}

	public float GetVerticesHeight()
	{
		if(m_vertices == null)
		{
			Debug.Log("if( m_vertices == null )");
			return 0f;
		}

		if(m_vertices.Length == 0)
		{
			Debug.Log("if( m_vertices.Length == 0 )");
			return 0f;
		}

		if(lineWidths.Count <= 1)
		{
			Debug.Log("if( lineWidths.Count <= 1 )");
			return 0f;
		}

		// lineWidths[0].z is the normal-layer vertex count at the first line break, so index z+1
		// is the top-right corner of the second line's first quad. The difference is then the drop
		// in top edge from line one to line two.
		return m_vertices[0].y - m_vertices[(int)lineWidths[0].z+1].y;
	}

	/// <summary>
	/// Each newline or wrap adds an entry and every layout adds a final one, so any completed
	/// layout reports at least 1; before the first layout it reports 0.
	/// </summary>
	public int LineCount
	{
		get { return lineWidths.Count; }
	}

	/// <summary>
	/// Bounds of all glyph layers after the anchor offset, but before per-line alignment,
	/// perspective scaling and the half-pixel shift. Y grows upward, so top-left.y is greater than
	/// or equal to bottom-right.y.
	/// </summary>
	protected Vector2 unclippedTopLeft = new Vector2(); //( left, up )
	protected Vector2 unclippedBottomRight = new Vector2(); //( right, down )
	protected Vector2 unclippedSize = new Vector2();

	/// <summary>
	/// One entry per line: x is the left edge of the line's first glyph, y is the right edge of its
	/// last glyph, and z is the exclusive end index of the line's vertices within the normal layer.
	/// The last entry's z therefore equals the total normal vertex count.
	/// </summary>
	private List<Vector3> lineWidths = new List<Vector3>();

	/// <summary>
	/// The top left corner of this Text (as if it had no clipping)
	/// </summary>
	/// <value>The unclipped top left.</value>
	public Vector2 UnclippedTopLeft { get { Init(); return unclippedTopLeft; } }
	/// <summary>
	/// The bottom right corner of this Text (as if it had no clipping)
	/// </summary>
	/// <value>The unclipped bottom right.</value>
	public Vector2 UnclippedBottomRight { get { Init(); return unclippedBottomRight; } }

	/// <summary>
	/// The dimensions of the Text Mesh (as if it had no clipping)
	/// </summary>
	/// <value>The unclipped size.</value>
	public Vector2 UnclippedSize { get { Init(); return unclippedSize; } }

	/// <summary>
	/// Called after the mesh is uploaded and when colour or fade changes; each Set call replaces
	/// the previous handler instead of adding another.
	/// </summary>
	protected FT_Text.delegateUpdateMesh mOnUpdateMeshHandler = null;
	protected FT_Text.delegateUpdateColor mOnUpdateColorHandler = null;

	public delegate void delegateUpdateMesh(List<Vector3> lineWidths, VertexCount vertexCount);
	public delegate void delegateUpdateColor(Color color, float alpha);

	public void SetUpdateMeshHandler(FT_Text.delegateUpdateMesh updateMeshHandler, FT_Text.delegateUpdateColor updateColorHandler)
	{
		mOnUpdateMeshHandler = updateMeshHandler;
		mOnUpdateColorHandler = updateColorHandler;
	}

	public void RemoveUpdateMeshHandler()
	{
		mOnUpdateMeshHandler = null;
		mOnUpdateColorHandler = null;
	}

	/// <summary>
	/// Receives the largest right edge (y) among all lines after a layout, before anchoring and
	/// scaling.
	/// </summary>
	protected FT_Text.delegateUpdateTextLength mOnUpdateTextLengthHandler = null;

	public delegate void delegateUpdateTextLength(float length);

	public void SetUpdateTextLengthHandler(FT_Text.delegateUpdateTextLength handler)
	{
		mOnUpdateTextLengthHandler = handler;
	}

	public void RemoveUpdateTextLengthHandler()
	{
		mOnUpdateTextLengthHandler = null;
	}

	public bool Persistent
	{
		get
		{
			return persistent;
		} 
		set
		{ 
			// Only true has an effect, so assigning false leaves persistent unchanged. DoAwake
			// assigns true again once m_Mesh exists.
			if( value )
			{
				DontDestroyOnLoad( this );
				DontDestroyOnLoad( m_Mesh );
				persistent = value; 
			}
		}
	}

	/// <summary>
	/// Four vertices per glyph, in the order top-left, top-right, bottom-left, bottom-right. The
	/// shadow block comes first, then outline, then normal, all already multiplied by the
	/// perspective scale.
	/// </summary>
	private Vector3[] m_vertices;
	public Vector3[] Vertices { get { return m_vertices; } set { m_vertices = value; } }

	/// <summary>
	/// m_uvs follows the same quad and block order as m_vertices; m_uvs1 holds gradient coordinates
	/// and is only filled when m_UseGradient is true.
	/// </summary>
	private Vector2[] m_uvs;
	private Vector2[] m_uvs1;
	public Vector2[] UVs { get { return m_uvs; } set { m_uvs = value; } }
	public Vector2[] UVs1 { get { return m_uvs1; } set { m_uvs1 = value; } }

	/// <summary>
	/// Set by the clipping setters and consumed by LateUpdate, which rebuilds the mesh.
	/// </summary>
	protected bool updateMesh = false;
	protected bool clipped = false;
	protected Rect3D clippingRect;
	/// <summary>
	/// The setter converts the world-space rect into this object's local space with the current
	/// worldToLocalMatrix. localClipRect stays the same after later transform changes until the
	/// rect is assigned again.
	/// </summary>
	public Rect3D ClippingRect
	{
		get
		{
			return clippingRect;
		}
		set
		{
			if(m_ignoreClipping)
			{
				return;
			}

			clippingRect = value;
			clipped = true;
			updateMesh = true;

			localClipRect = Rect3D.MultFast(clippingRect, transform.worldToLocalMatrix).GetRect();
		}
	}

	public bool Clipped
	{
		get
		{
			return clipped;
		}
		set
		{
			if(m_ignoreClipping)
			{
				return;
			}

			// Turning clipping on only schedules a rebuild with whatever localClipRect currently
			// holds.
			if (value && !clipped)
			{
				clipped = true;
				updateMesh = true;
			}
			else if (!value && clipped)
			{
				Unclip();
			}
		}
	}

	public void Unclip()
	{
		if(m_ignoreClipping)
		{
			return;
		}

		clipped = false;
		updateMesh = true;
	}

	/// <summary>
	/// Compared directly against m_vertices, which are local coordinates that already include the
	/// perspective scale.
	/// </summary>
	protected Rect localClipRect;
	/// <summary>
	/// True while this text is registered with FT_Manager.AddText. Refresh, UpdateColor and
	/// DoOnDisable check it so that registration and removal stay paired.
	/// </summary>
	private bool bAdded = false;
	/// <summary>
	/// Stays 0 until the first completed Init. If FT_Manager.InitIndex changes, Initialized becomes
	/// false again and the next Init takes the re-init branch.
	/// </summary>
	private int m_InitIndex = 0;
	public bool Initialized { get { return m_InitIndex == FT_Manager.InitIndex; } }

	/// <summary>
	/// Static or recycled texts are never registered in DoOnEnable, ignore SetText and Precache,
	/// and compute UVs against the static texture size.
	/// </summary>
	[HideInInspector]
	public bool m_isStatic = false;
	public bool m_isRecycle = false;

	protected override void DoAwake() // may be called multiple times
	{
		if(m_awake)
		{
			return;
		}

		// The mesh comes from the MeshFilter, and a new Mesh is created only when it has none.
		meshFilter = ( MeshFilter ) GetComponent( typeof( MeshFilter ) );
		if( meshFilter.mesh == null )
		{
			meshFilter.mesh = new Mesh();
		}
		m_Mesh = meshFilter.mesh;

		// Persistence is applied here, once m_Mesh is set, because the Persistent setter also
		// marks the mesh.
		if( persistent )
		{
			Persistent = true;
		}

		m_awake = true;

		if(!m_RuntimeLanguageDataSet)
		{
			m_RuntimeLanguageData = new LanguageSpecificData();
			ValueCopyFormatter.Instance.Copy(m_LanguageData, m_RuntimeLanguageData);
			m_RuntimeLanguageDataSet = true;
		}
	}

	protected override void DoStart()
	{
		Init();
	}

	private MeshFilter meshFilter;

	private Mesh m_Mesh = null;

	public Mesh Mesh { get { return m_Mesh; } }

	/// <summary>
	/// First Init: initialise an FT_String on the same object first, seed m_SettedText, detect
	/// gradient use and lay the text out. A later Init after InitIndex changes: rebuild if dirty;
	/// otherwise request every glyph of every enabled layer from FT_Manager again, keeping none of
	/// the results.
	/// </summary>
	public void Init() // may be called multiple times
	{
		// initialize only once
		DoAwake();

		// Returns before m_InitIndex is stamped, so a call made while FT_Manager is not awake
		// leaves the text uninitialised and a later call tries again.
		if( Initialized || !FT_Manager.IsAwake ) return;

		if(m_InitIndex == 0)
		{
			// this text depend with other text, initialize parent first.
			var parent = GetComponent<FT_String>();
			if(parent != null && !parent.Initialized)
			{
				parent.Init();
			}

			// Text stored in m_SettedText before the first Init is kept; otherwise the inspector's
			// initial text is used.
			if(string.IsNullOrEmpty(m_SettedText))
			{
				m_SettedText = m_InitialText;
			}
		
			if(renderer.sharedMaterial != null)
			{
				m_UseGradient = renderer.sharedMaterial.shader.name == "FreeType/FT Gradient Shader";
			}

			MakeMesh();
		}
		else
		{
			if(renderer.sharedMaterial != null)
			{
				m_UseGradient = renderer.sharedMaterial.shader.name == "FreeType/FT Gradient Shader";
			}

			if(bDirty)
			{
				MakeMesh();
			}
			else
			{
				// Each GetCharInfo result here is overwritten or discarded; the calls only matter
				// for what FT_Manager does when a glyph is requested.
				FT_Font font = FT_Manager.GetFont(m_RuntimeLanguageData.m_font);

				char c;
				foreach(char ch in m_SettedText)
				{
					c = ch;
					if(c == '\n')
						continue;

					FT_CharInfo charInfo = FT_Manager.GetCharInfo(this, font, c, m_RuntimeLanguageData.m_fontStyle, m_RuntimeLanguageData.m_fontSize, m_RuntimeLanguageData.m_TextWidth, m_RuntimeLanguageData.m_TextBlurWidth);

					if(m_RuntimeLanguageData.m_useOutline)
					{
						charInfo = FT_Manager.GetCharInfo(this, font, c, m_RuntimeLanguageData.m_fontStyle, m_RuntimeLanguageData.m_fontSize, m_RuntimeLanguageData.m_OutlineWidth, m_RuntimeLanguageData.m_OutlineBlurWidth);
					}

					if(m_RuntimeLanguageData.m_useShadow)
					{
						charInfo = FT_Manager.GetCharInfo(this, font, c, m_RuntimeLanguageData.m_fontStyle, m_RuntimeLanguageData.m_fontSize, m_RuntimeLanguageData.m_ShadowWidth, m_RuntimeLanguageData.m_ShadowBlurWidth);
					}
				}
			}
		}

		// Stamped last, so Initialized only turns true after the layout or glyph requests above
		// have finished.
		m_InitIndex = FT_Manager.InitIndex;
	}

	protected override void DoOnEnable()
	{
		if( Application.isPlaying )
		{
			// Texts static or recycled when enabled are not registered with FT_Manager. bAdded keeps
			// AddText and RemoveText paired.
			if(!bAdded && !m_isStatic && !m_isRecycle)
			{
				bAdded = true;
				FT_Manager.AddText(this);

				// MakeMesh runs here only for a text that is already initialised; an uninitialised
				// one is laid out by Init instead.
				if(Initialized && bDirty)
				{
					MakeMesh();
				}
			}
		}
	}

	protected override void DoOnDisable()
	{
		if( Application.isPlaying )
		{
			// A text made static after it was registered is removed as well, so a destroyed text
			// is not left in FT_Manager.
			if(bAdded == true)
			{
				bAdded = false;
				FT_Manager.RemoveText(this);
			}
		}

		// In play mode, EZAnimator animations targeting either the GameObject or this component
		// are stopped when the text is disabled.
		if(Application.isPlaying && EZAnimator.Exists())
		{
			EZAnimator.instance.Stop(gameObject);
			EZAnimator.instance.Stop(this);
		}
	}

	/// <summary>
	/// Outside play mode the mesh is left alone.
	/// </summary>
	protected override void DoOnDestroy()
	{
		if( Application.isPlaying )
		{
			Destroy( m_Mesh );
			m_Mesh = null;
		}
	}

	/// <summary>
	/// Compares the new text with m_InitialText rather than with the displayed m_SettedText, so
	/// repeating a string that was shown truncated does not trigger a rebuild.
	/// </summary>
	public void SetText(string text)
	{
		if(m_isStatic || m_isRecycle)
		{
			return;
		}

		if(text == m_InitialText)
		{
			return;
		}
			
		m_InitialText = text;
		m_SettedText = text;
		Refresh();
	}

	/// <summary>
	/// The new size goes into the runtime copy, and the full initial text is restored so that
	/// truncation is worked out again at the new size.
	/// </summary>
	public void SetFontSize(int size)
	{
		if(m_RuntimeLanguageData.m_fontSize == size)
		{
			return;
		}

		m_RuntimeLanguageData.m_fontSize = size;
		m_SettedText = m_InitialText;
		Refresh();
	}

	public void SetMaxWidth(float size)
	{
		if(m_RuntimeLanguageData.m_maxWidth == size)
		{
			return;
		}

		m_RuntimeLanguageData.m_maxWidth = size;
		m_SettedText = m_InitialText;
		Refresh();
	}

	/// <summary>
	/// Builds one colour per vertex in the same block order as the mesh (shadow, outline, normal),
	/// taking the block sizes from m_VertexCount. Each colour's alpha is multiplied by m_FadeAlpha.
	/// </summary>
	private void UpdateColor()
	{
		if(m_Mesh == null)
		{
			return;
		}

		if(m_Mesh.vertexCount == 0)
		{
			return;
		}

		// An unregistered text only marks itself dirty, so the next DoOnEnable rebuilds it.
		if(bAdded == false)
		{
			bDirty = true;
			return;
		}

		List<Color> vert_colors = new List<Color>();

		if(m_RuntimeLanguageData.m_useShadow)
		{
			Color shadow_color = m_colorShadow;
			shadow_color.a *= m_FadeAlpha;
			for(int i=0; i<m_VertexCount.shadow; i++)
				vert_colors.Add(shadow_color);
		}

		if(m_RuntimeLanguageData.m_useOutline)
		{
			Color outline_color = m_colorOutline;
			outline_color.a *= m_FadeAlpha;
			for(int i = 0; i < m_VertexCount.outline; ++i)
				vert_colors.Add(outline_color);
		}

		Color _color = m_color;
		_color.a *= m_FadeAlpha;
		for(int i = 0; i < m_VertexCount.normal; ++i)
			vert_colors.Add(_color);

		m_Mesh.colors = vert_colors.ToArray();
	}

	/// <summary>
	/// Returns early when the main colour is unchanged and no enabled layer's colour differs. For
	/// example, with outline off, a call with only a new outline colour returns without storing it.
	/// </summary>
	public void SetColor(Color color, Color outlineColor, Color shadowColor)
	{
		if(color == m_color && !(m_RuntimeLanguageData.m_useOutline && m_colorOutline != outlineColor)
			&& !(m_RuntimeLanguageData.m_useShadow && m_colorShadow != shadowColor))
			return;

		m_color = color;
		m_colorOutline = outlineColor;
		m_colorShadow = shadowColor;
		if(mOnUpdateColorHandler != null)
			mOnUpdateColorHandler(m_color, m_FadeAlpha);

		UpdateColor();
	}

	public void SetColor(Color color)
	{
		if(color == m_color)
			return;

		m_color = color;
		if(mOnUpdateColorHandler != null)
			mOnUpdateColorHandler(m_color, m_FadeAlpha);

		UpdateColor();
	}

	/// <summary>
	/// bDirty is set before the early returns, so a text that is unregistered or uninitialised
	/// still rebuilds later from DoOnEnable or Init. Registered or recycled, initialised texts are
	/// laid out now and then handed to FT_Manager.RefreshText.
	/// </summary>
	public void Refresh()
	{
		bDirty = true;
		if(bAdded == false && !m_isRecycle)
			return;

		if(!Initialized)
		{
			return;
		}

		MakeMesh();
		FT_Manager.RefreshText(this);
	} 
	
	/// <summary>
	/// Skips the same characters MakeMesh skips (newlines and glyphs with no image), so each quad
	/// in m_vertices gets one UV quad per layer. The outline UVs are inserted in front and then the
	/// shadow UVs, giving the shadow, outline, normal order.
	/// </summary>
	public void UpdateMeshUVs()
	{
		var font = FT_Manager.GetFont(m_RuntimeLanguageData.m_font);
		
		var new_uvs = new List<Vector2>();
		var outline_uvs = new List<Vector2>();
		var shadow_uvs = new List<Vector2>();

		// Iterates m_SettedText, which already carries any truncation applied by MakeMesh, so the
		// glyph count matches the laid-out vertices.
		foreach(char c in m_SettedText)
		{
			if(c == '\n')
				continue;

			FT_CharInfo charInfo = FT_Manager.GetCharInfo(this, font, c, m_RuntimeLanguageData.m_fontStyle, m_RuntimeLanguageData.m_fontSize, m_RuntimeLanguageData.m_TextWidth, m_RuntimeLanguageData.m_TextBlurWidth);
			if(charInfo.image == null)
				continue;
			
			AddUvs(ref new_uvs, charInfo.uv_rect);

			if(m_RuntimeLanguageData.m_useOutline)
			{
				FT_CharInfo charOutlineInfo = FT_Manager.GetCharInfo(this, font, c, m_RuntimeLanguageData.m_fontStyle, m_RuntimeLanguageData.m_fontSize, m_RuntimeLanguageData.m_OutlineWidth, m_RuntimeLanguageData.m_OutlineBlurWidth);
				AddUvs(ref outline_uvs, charOutlineInfo.uv_rect);
			}

			if(m_RuntimeLanguageData.m_useShadow)
			{
				FT_CharInfo charShadowInfo = FT_Manager.GetCharInfo(this, font, c, m_RuntimeLanguageData.m_fontStyle, m_RuntimeLanguageData.m_fontSize, m_RuntimeLanguageData.m_ShadowWidth, m_RuntimeLanguageData.m_ShadowBlurWidth);
				AddUvs(ref shadow_uvs, charShadowInfo.uv_rect);
			}
		}
		
		if(m_RuntimeLanguageData.m_useOutline)
			new_uvs.InsertRange(0, outline_uvs);

		if(m_RuntimeLanguageData.m_useShadow)
			new_uvs.InsertRange(0, shadow_uvs);

		m_uvs = new_uvs.ToArray();

		UpdateMesh();
	}

	/// <summary>
	/// Lays m_SettedText out into m_vertices, m_uvs1, lineWidths and the unclipped bounds. It first
	/// measures the truncate text, then moves a pen along the string, adding one quad per visible
	/// glyph to each enabled layer, then anchors, aligns per line, joins the layers and applies the
	/// perspective scale. It does not touch the Mesh; UpdateMeshUVs and UpdateMesh do that.
	/// </summary>
	private void MakeMesh()
	{
		if(!bDirty)
		{
			return;
		}
		bDirty = false;

		m_fStringWidth = 0f;

		var font = FT_Manager.GetFont(m_RuntimeLanguageData.m_font);
		// Line step source in font units at the current size; each line break moves the cursor
		// down by this value times m_lineSpacing, rounded to an integer.
		double lineHeight = font.GetHeight(m_RuntimeLanguageData.m_fontSize);

		var new_vertices = new List<Vector3>();
		var outline_vertices = new List<Vector3>();
		var shadow_vertices = new List<Vector3>();
		
		List<Vector2> new_uvs1 = null;
		if(m_UseGradient)
		{
			new_uvs1 =	new List<Vector2>();
		}

		lineWidths.Clear();
		
		// x tracks the smallest line left edge and y the largest line right edge. Both start at 0,
		// so x is at most 0 and y at least 0.
		Vector2 v_longest = Vector2.zero;

		unclippedSize = unclippedBottomRight = unclippedTopLeft = Vector2.zero;

		// Gradient coordinate given to every outline and shadow vertex, so only the main glyphs
		// show the gradient.
		Vector2 v_yes = new Vector2( 1, 1 );
		
		// 0 means there is no previous glyph, so no kerning pair is looked up; spaces and line
		// breaks reset it to 0.
		uint previous_glyph_index = 0;
		float cursorX = 0.0f;

		float cursorY = 0.0f;
		// s_width is the left edge of the current line's first glyph, and c_width is the right
		// edge of the most recent glyph; both are stored in lineWidths when a line ends.
		double s_width = 0f;
		double c_width = 0f;
		double s_Ascender = font.GetAscender(m_RuntimeLanguageData.m_fontSize);
		double s_Descender = font.GetDescender(m_RuntimeLanguageData.m_fontSize);
		double s_textHeight = s_Ascender - s_Descender;
		// bNotSet marks the first glyph of the text and bIgnore the first glyph after a wrap;
		// either one makes that glyph set the line's left edge.
		bool bIgnore = false;
		bool bNotSet = true;

		bool bTruncated = false;

		// Right extent of the truncate text when laid out from x = 0, i.e. the width reserved at
		// the end of a truncated line.
		float truncatedRight = 0f;
		if(m_RuntimeLanguageData.m_useTruncate && m_RuntimeLanguageData.m_maxWidth > 0f && !string.IsNullOrEmpty(m_RuntimeLanguageData.m_truncateText))
		{
			bTruncated = true;
			cursorX = 0f;
			foreach(char c in m_RuntimeLanguageData.m_truncateText)
			{
				FT_CharInfo charInfo = FT_Manager.GetCharInfo(this, font, c, m_RuntimeLanguageData.m_fontStyle, m_RuntimeLanguageData.m_fontSize, m_RuntimeLanguageData.m_TextWidth, m_RuntimeLanguageData.m_TextBlurWidth);

				// Space Character
				if(charInfo.image == null)
				{
					cursorX += Mathf.Round((charInfo.nextX * m_RuntimeLanguageData.m_charSpacing));
					previous_glyph_index = 0;
					continue;
				}

				FT_CharInfo outlineCharInfo = null;
				if(m_RuntimeLanguageData.m_useOutline)
				{
					outlineCharInfo = FT_Manager.GetCharInfo(this, font, c, m_RuntimeLanguageData.m_fontStyle, m_RuntimeLanguageData.m_fontSize, m_RuntimeLanguageData.m_OutlineWidth, m_RuntimeLanguageData.m_OutlineBlurWidth);
				}

				FT_CharInfo shadowCharInfo = null;
				if(m_RuntimeLanguageData.m_useShadow)
				{	
					shadowCharInfo = FT_Manager.GetCharInfo(this, font, c, m_RuntimeLanguageData.m_fontStyle, m_RuntimeLanguageData.m_fontSize, m_RuntimeLanguageData.m_ShadowWidth, m_RuntimeLanguageData.m_ShadowBlurWidth);
				}

				FT_Vector aVector;

				// kerning
				if( (font.IsKerning) && (previous_glyph_index != 0) && (charInfo.glyph_index != 0) )
				{
					bool ret = !FT_Manager.CheckError(FT.FT_Get_Kerning(font.Face, previous_glyph_index, charInfo.glyph_index, 0, out aVector));
					if( ret )
					{
						// FreeType returns kerning in 26.6 fixed point, so >> 6 gives whole units
						// and the arithmetic shift rounds toward negative infinity: -130 >> 6 is
						// -3.
						cursorX = cursorX + (aVector.x >> 6);
					}
				}
				previous_glyph_index = charInfo.glyph_index;

				// The outline rect replaces the main rect because the outline surrounds the glyph;
				// the shadow, moved by its offset, only widens the result.
				truncatedRight = (cursorX + charInfo.rect.xMax);
				if(outlineCharInfo != null)
					truncatedRight = cursorX + outlineCharInfo.rect.xMax;
				if(shadowCharInfo != null)
					truncatedRight = Mathf.Max(truncatedRight, cursorX + shadowCharInfo.rect.xMax + m_RuntimeLanguageData.m_ShadowPosition.x);

				// next letter position
				cursorX = cursorX + Mathf.Round((charInfo.nextX * m_RuntimeLanguageData.m_charSpacing));
			}
			// The measuring pass leaves the pen and kerning state reset, so the main pass starts
			// from zero.
			cursorX = 0f;
			previous_glyph_index = 0;
		}

		// i and m_SettedText can both change inside the loop: truncation shortens the string and
		// steps back one index, and auto-resize restarts from index 0.
		for(int i = 0; i < m_SettedText.Length; ++i)
		{
			char c = m_SettedText[i];
			// Normal-layer vertex count before this character, used as the end index of the line
			// being closed.
			int previouseVertexLength = new_vertices.Count;

			if(c == '\n')
			{
				cursorX = 0f;
				cursorY -= Mathf.RoundToInt((float)(lineHeight * m_RuntimeLanguageData.m_lineSpacing));

				lineWidths.Add(new Vector3((float)s_width, (float)c_width, previouseVertexLength));
				v_longest.x = Mathf.Min(v_longest.x, (float)s_width);
				v_longest.y = Mathf.Max(v_longest.y, (float)c_width);

				previous_glyph_index = 0;
			}
			else
			{
				// get char data
				FT_CharInfo charInfo = FT_Manager.GetCharInfo(this, font, c, m_RuntimeLanguageData.m_fontStyle, m_RuntimeLanguageData.m_fontSize, m_RuntimeLanguageData.m_TextWidth, m_RuntimeLanguageData.m_TextBlurWidth);

				FT_CharInfo outlineCharInfo = null;
				if(m_RuntimeLanguageData.m_useOutline)
				{
					outlineCharInfo = FT_Manager.GetCharInfo(this, font, c, m_RuntimeLanguageData.m_fontStyle, m_RuntimeLanguageData.m_fontSize, m_RuntimeLanguageData.m_OutlineWidth, m_RuntimeLanguageData.m_OutlineBlurWidth);
				}

				FT_CharInfo shadowCharInfo = null;
				if(m_RuntimeLanguageData.m_useShadow)
				{
					shadowCharInfo = FT_Manager.GetCharInfo(this, font, c, m_RuntimeLanguageData.m_fontStyle, m_RuntimeLanguageData.m_fontSize, m_RuntimeLanguageData.m_ShadowWidth, m_RuntimeLanguageData.m_ShadowBlurWidth);
				}

				// Added before the truncation check, so a character that triggers truncation still
				// counts toward the width.
				m_fStringWidth += (charInfo.nextX);

				FT_Vector aVector;
				float kerningX = 0f;

				// kerning
				if( (font.IsKerning) && (previous_glyph_index != 0) && (charInfo.glyph_index != 0) )
				{
					bool ret = !FT_Manager.CheckError(FT.FT_Get_Kerning(font.Face, previous_glyph_index, charInfo.glyph_index, 0, out aVector));
					if( ret )
					{
						kerningX = (aVector.x >> 6);
						cursorX = cursorX + kerningX;
					}
				}

				// While truncation is pending, wrapping and auto-resize are not checked. If pen +
				// reserved width + this advance passes maxWidth, the string is cut at i and the
				// truncate text appended. Example: cursorX 80, truncatedRight 15, advance 8,
				// maxWidth 100 gives 103 > 100, so the text is cut.
				if(bTruncated)
				{
					if(	(cursorX + truncatedRight + Mathf.Round((charInfo.nextX * m_RuntimeLanguageData.m_charSpacing)) > m_RuntimeLanguageData.m_maxWidth)
						|| ((outlineCharInfo != null) && (cursorX + truncatedRight + Mathf.Round((outlineCharInfo.nextX * m_RuntimeLanguageData.m_charSpacing)) > m_RuntimeLanguageData.m_maxWidth))
						|| ((shadowCharInfo != null) && (cursorX + truncatedRight + Mathf.Round((shadowCharInfo.nextX * m_RuntimeLanguageData.m_charSpacing)) + m_RuntimeLanguageData.m_ShadowPosition.x > m_RuntimeLanguageData.m_maxWidth)))
					{
						bTruncated = false;
						truncatedRight = 0f;
						// After the cut, kerning is undone and i is stepped back, so the next pass
						// handles the first truncate-text character at this same position.
						// bTruncated is now false, so truncation happens at most once.
						m_SettedText = m_SettedText.Remove(i);
						m_SettedText += m_RuntimeLanguageData.m_truncateText;
						cursorX -= kerningX;
						i -= 1;

						continue;
					}

					// Space Character
					if(charInfo.image == null)
					{
						cursorX += Mathf.Round((charInfo.nextX * m_RuntimeLanguageData.m_charSpacing));
						previous_glyph_index = 0;
						continue;
					}
				}
				else
				{
					// Image-less glyphs such as spaces only move the pen, and they break the
					// kerning chain.
					if(charInfo.image == null)
					{
						cursorX += Mathf.Round((charInfo.nextX * m_RuntimeLanguageData.m_charSpacing));
						previous_glyph_index = 0;
						continue;
					}

					// When any layer's right edge would pass maxWidth, the whole layout restarts
					// at one size smaller. Shrinking stops once the size reaches 2. Each step
					// reruns the string from index 0.
					if(m_LanguageData.m_useAutoResize)
					{
						if(m_RuntimeLanguageData.m_fontSize > 2 && m_RuntimeLanguageData.m_maxWidth > 0f && (	(cursorX + charInfo.rect.xMax > m_RuntimeLanguageData.m_maxWidth)
							|| (outlineCharInfo != null) && (cursorX + outlineCharInfo.rect.xMax > m_RuntimeLanguageData.m_maxWidth)
							|| ((shadowCharInfo != null) && ((cursorX + shadowCharInfo.rect.xMax + m_RuntimeLanguageData.m_ShadowPosition.x > m_RuntimeLanguageData.m_maxWidth))) ) )
						{
							i = -1;
							m_fStringWidth = 0f;
							// The smaller size is written into m_RuntimeLanguageData and kept, so
							// later layouts start from it.
							m_RuntimeLanguageData.m_fontSize = m_RuntimeLanguageData.m_fontSize - 1;
							cursorX = 0;
							cursorY = 0;
							s_width = 0;
							c_width = 0;
							s_Ascender = font.GetAscender(m_RuntimeLanguageData.m_fontSize);
							s_Descender = font.GetDescender(m_RuntimeLanguageData.m_fontSize);
							s_textHeight = s_Ascender - s_Descender;
							bIgnore = false;
							bNotSet = true;
							lineHeight = font.GetHeight(m_RuntimeLanguageData.m_fontSize);

							new_vertices = new List<Vector3>();
							outline_vertices = new List<Vector3>();
							shadow_vertices = new List<Vector3>();
							
							new_uvs1 = null;
							if(m_UseGradient)
							{
								new_uvs1 =	new List<Vector2>();
							}

							unclippedBottomRight = unclippedTopLeft = Vector2.zero;
							
							bDirty = false;
							lineWidths.Clear();
							
							v_longest = Vector2.zero;

							previous_glyph_index = 0;
							continue;
						}
					}
					else if(m_RuntimeLanguageData.m_useMutiLine && m_RuntimeLanguageData.m_maxWidth > 0f && (	(cursorX + charInfo.rect.xMax > m_RuntimeLanguageData.m_maxWidth)
						|| (outlineCharInfo != null) && (cursorX + outlineCharInfo.rect.xMax > m_RuntimeLanguageData.m_maxWidth)
						|| ((shadowCharInfo != null) && ((cursorX + shadowCharInfo.rect.xMax + m_RuntimeLanguageData.m_ShadowPosition.x > m_RuntimeLanguageData.m_maxWidth))) ) )
					{
						// The glyph moves to a new line at x = 0, and the previous line is
						// recorded with the vertex count before this glyph. Breaks happen between
						// any two glyphs, not only at spaces.
						cursorX = 0f;
						cursorY -= Mathf.RoundToInt((float)(lineHeight * m_RuntimeLanguageData.m_lineSpacing));

						lineWidths.Add(new Vector3((float)s_width, (float)c_width, (float)previouseVertexLength));
						v_longest.x = Mathf.Min(v_longest.x, (float)s_width);
						v_longest.y = Mathf.Max(v_longest.y, (float)c_width);

						previous_glyph_index = 0;
						bIgnore = true;
					}
				}

				previous_glyph_index = charInfo.glyph_index;

				// The first glyph of each line sets the line's left edge, using the outline rect
				// when present because it is wider than the main glyph.
				if(bNotSet || bIgnore)
				{
					bNotSet = false;
					bIgnore = false;
					if(shadowCharInfo != null)
						unclippedTopLeft.x = Mathf.Min(unclippedTopLeft.x, m_RuntimeLanguageData.m_ShadowPosition.x + shadowCharInfo.rect.xMin);

					if(outlineCharInfo != null)
					{
						s_width = outlineCharInfo.rect.xMin;
						unclippedTopLeft.x = Mathf.Min(unclippedTopLeft.x, (float)s_width);
					}
					else
					{
						s_width = charInfo.rect.xMin;
						unclippedTopLeft.x = Mathf.Min(unclippedTopLeft.x, (float)s_width);
					}
				}
					
				// Bounds grow with every visible glyph of every layer, and the shadow rect is
				// taken at its offset position.
				if(shadowCharInfo != null)
				{
					unclippedBottomRight.x = Mathf.Max(unclippedBottomRight.x, cursorX + m_RuntimeLanguageData.m_ShadowPosition.x + shadowCharInfo.rect.xMax);
					unclippedBottomRight.y = Mathf.Min(unclippedBottomRight.y, cursorY + m_RuntimeLanguageData.m_ShadowPosition.y + shadowCharInfo.rect.yMin);
					unclippedTopLeft.y = Mathf.Max(unclippedTopLeft.y, cursorY + m_RuntimeLanguageData.m_ShadowPosition.y + shadowCharInfo.rect.yMax);
				}

				if(outlineCharInfo != null)
				{
					c_width = cursorX + outlineCharInfo.rect.xMax;
					unclippedBottomRight.x = Mathf.Max(unclippedBottomRight.x, (float)c_width);
					unclippedBottomRight.y = Mathf.Min(unclippedBottomRight.y, cursorY + outlineCharInfo.rect.yMin);
					unclippedTopLeft.y = Mathf.Max(unclippedTopLeft.y, cursorY + outlineCharInfo.rect.yMax);
				}
				else
				{
					c_width = cursorX + charInfo.rect.xMax;
					unclippedBottomRight.x = Mathf.Max(unclippedBottomRight.x, (float)c_width);
					unclippedBottomRight.y = Mathf.Min(unclippedBottomRight.y, cursorY + charInfo.rect.yMin);
					unclippedTopLeft.y = Mathf.Max(unclippedTopLeft.y, cursorY + charInfo.rect.yMax);
				}

				// get vertices
				AddVertices(ref new_vertices, cursorX, cursorY, charInfo.rect);

				// Each visible glyph adds exactly one quad to every enabled layer, so all layers
				// have the same length and FixPosition and UpdateMesh can use the normal-layer
				// indices in lineWidths for each of them.
				if(outlineCharInfo != null)
				{
					AddVertices(ref outline_vertices, cursorX, cursorY, outlineCharInfo.rect);
				}

				if(shadowCharInfo != null)
				{
					AddVertices(ref shadow_vertices, cursorX + m_RuntimeLanguageData.m_ShadowPosition.x, cursorY + m_RuntimeLanguageData.m_ShadowPosition.y, shadowCharInfo.rect);
				}

				// Vertical gradient coordinate is 1 - (ascender - edge) / (ascender - descender).
				// With ascender 16 and descender -4, a glyph from y 0 to 16 gets 1 at the top and
				// 0.2 at the bottom.
				if(m_UseGradient)
				{
					float normV = ((float)s_Ascender - (float)charInfo.rect.yMax) / (float)s_textHeight;
					Vector2 s_coord = new Vector2(0f, 1f-normV);
					normV = ((float)s_Ascender - (float)charInfo.rect.yMin) / (float)s_textHeight;
					Vector2 c_coord = new Vector2(0f, 1f-normV);

					new_uvs1.Add(s_coord);
					new_uvs1.Add(s_coord);
					new_uvs1.Add(c_coord);
					new_uvs1.Add(c_coord);
				}

				// next letter position
				cursorX += Mathf.Round((charInfo.nextX * m_RuntimeLanguageData.m_charSpacing));
			}
		}
			
		// Closes the last line. Its z is the total normal vertex count, and for empty text the
		// list holds a single all-zero entry.
		lineWidths.Add(new Vector3((float)s_width, (float)c_width, new_vertices.Count));
		v_longest.x = Mathf.Min(v_longest.x, (float)s_width);
		v_longest.y = Mathf.Max(v_longest.y, (float)c_width);

		Vector3 v_anchor = Vector3.zero;

		// Upper shifts down by the ascender so the first line's top sits at y = 0. Lower lifts the
		// text so the last line's descender sits at 0.
		switch((int)m_anchor / 3)
		{
			case 0: // upper 
				// upper => 0
				v_anchor.y = -((float)s_Ascender);
				break;
			case 1: // middle
				// middle => +line_height/2
				v_anchor.y = -(float)font.GetCenter(m_RuntimeLanguageData.m_fontSize) + Mathf.Round( ( lineWidths.Count - 1 ) * Mathf.RoundToInt((float)(lineHeight * m_RuntimeLanguageData.m_lineSpacing)) * 0.5f );
				break;
			case 2: // lower
				// lower => +line_height
				v_anchor.y = -((float)s_Descender) + ( lineWidths.Count - 1 ) * Mathf.RoundToInt((float)(lineHeight * m_RuntimeLanguageData.m_lineSpacing));
				break;
		}
		
		switch((int)m_anchor % 3)
		{
			case 0: // left
				// left => 0
				v_anchor.x = -v_longest.x;
				break;
			case 1: // center
				// center => -longestWidth/2
				v_anchor.x = -Mathf.Round( ( v_longest.x + v_longest.y )*0.5f );
				break;
			case 2: // right
				// right => -longestWidth
				v_anchor.x = -v_longest.y;
				break;
		}

		// The same anchor and lineWidths are used for every layer, which only works because the
		// layers are parallel.
		FixPosition(ref new_vertices, v_anchor, lineWidths, v_longest);


		if(m_RuntimeLanguageData.m_useOutline)
		{
			FixPosition(ref outline_vertices, v_anchor, lineWidths, v_longest);

			// The outline block goes in front of the normal block, and the shadow block then in
			// front of both; UpdateColor, UpdateMeshUVs and UpdateMesh all rely on this order.
			new_vertices.InsertRange(0, outline_vertices);

			// One placeholder gradient coordinate per prepended vertex keeps m_uvs1 the same
			// length as m_vertices.
			for(int i = 0; i < outline_vertices.Count; ++i)
			{
				if(m_UseGradient)
					new_uvs1.Insert(0, v_yes);
			}
		}

		if(m_RuntimeLanguageData.m_useShadow)
		{
			FixPosition(ref shadow_vertices, v_anchor, lineWidths, v_longest);
			
			new_vertices.InsertRange(0, shadow_vertices);
			
			for(int i = 0; i < shadow_vertices.Count; ++i)
			{
				if(m_UseGradient)
					new_uvs1.Insert(0, v_yes);
			}
		}

		// The bounds receive only the anchor offset, not per-line alignment or perspective
		// scaling.
		unclippedTopLeft.x += v_anchor.x;
		unclippedTopLeft.y += v_anchor.y;
		unclippedBottomRight.x += v_anchor.x;
		unclippedBottomRight.y += v_anchor.y;
		unclippedSize.x = unclippedBottomRight.x - unclippedTopLeft.x;
		unclippedSize.y = unclippedTopLeft.y - unclippedBottomRight.y;
		
		// for subpixel positioning
		float perspectiveScale = EZCamera.GetPerspectiveScale(transform);
		// When EZCamera asks for a half-pixel shift, every vertex moves half a screen pixel left
		// and up, scaled like the vertices.
		Vector2 subPixelShiftAmount = Vector2.zero;
		if(EZCamera.IsShiftHalfAPixel)
		{
			subPixelShiftAmount.x = -0.5f * perspectiveScale;
			subPixelShiftAmount.y = 0.5f * perspectiveScale;
		}
		
		for(int i = 0; i < new_vertices.Count; ++i)
		{
			Vector3 v = new_vertices[i];
			v.x = (v.x * perspectiveScale) + subPixelShiftAmount.x;
			v.y = (v.y * perspectiveScale) + subPixelShiftAmount.y;
			new_vertices[i] = v;
		}
		
		m_vertices = new_vertices.ToArray();
		
		if(m_UseGradient)
			m_uvs1 = new_uvs1.ToArray();

		// Only the rightmost line edge (lineWidths y) is reported, before anchoring and scaling.
		if(mOnUpdateTextLengthHandler != null)
		{
			float maxLengthText = 0f;
			for(int i = 0; i < lineWidths.Count; ++i)
			{
				if(maxLengthText < lineWidths[i].y)
				{
					maxLengthText = lineWidths[i].y;
				}
			}

			mOnUpdateTextLengthHandler(maxLengthText);
		}

	}

	/// <summary>
	/// The same layout as MakeMesh, run on the given text with no bDirty check. It also clears
	/// FT_Manager.m_RecycleCharInfos once the vertices are stored.
	/// </summary>
	public void CalcVertices(string _text)
	{
		m_SettedText = _text;
		m_fStringWidth = 0f;

		var font = FT_Manager.GetFont(m_RuntimeLanguageData.m_font);
		double lineHeight = font.GetHeight(m_RuntimeLanguageData.m_fontSize);

		var new_vertices = new List<Vector3>();
		var outline_vertices = new List<Vector3>();
		var shadow_vertices = new List<Vector3>();

		List<Vector2> new_uvs1 = null;
		if(m_UseGradient)
		{
			new_uvs1 =	new List<Vector2>();
		}

		lineWidths.Clear();
		
		Vector2 v_longest = Vector2.zero;

		unclippedSize = unclippedBottomRight = unclippedTopLeft = Vector2.zero;

		Vector2 v_yes = new Vector2( 1, 1 );
		
		uint previous_glyph_index = 0;
		float cursorX = 0.0f;

		float cursorY = 0.0f;
		double s_width = 0f;
		double c_width = 0f;
		double s_Ascender = font.GetAscender(m_RuntimeLanguageData.m_fontSize);
		double s_Descender = font.GetDescender(m_RuntimeLanguageData.m_fontSize);
		double s_textHeight = s_Ascender - s_Descender;
		bool bIgnore = false;
		bool bNotSet = true;

		bool bTruncated = false;

		float truncatedRight = 0f;
		if(m_RuntimeLanguageData.m_useTruncate && m_RuntimeLanguageData.m_maxWidth > 0f && !string.IsNullOrEmpty(m_RuntimeLanguageData.m_truncateText))
		{
			bTruncated = true;
			cursorX = 0f;
			foreach(char c in m_RuntimeLanguageData.m_truncateText)
			{
				FT_CharInfo charInfo = FT_Manager.GetCharInfo(this, font, c, m_RuntimeLanguageData.m_fontStyle, m_RuntimeLanguageData.m_fontSize, m_RuntimeLanguageData.m_TextWidth, m_RuntimeLanguageData.m_TextBlurWidth);

				// Space Character
				if(charInfo.image == null)
				{
					cursorX += Mathf.Round((charInfo.nextX * m_RuntimeLanguageData.m_charSpacing));
					previous_glyph_index = 0;
					continue;
				}

				FT_CharInfo outlineCharInfo = null;
				if(m_RuntimeLanguageData.m_useOutline)
				{
					outlineCharInfo = FT_Manager.GetCharInfo(this, font, c, m_RuntimeLanguageData.m_fontStyle, m_RuntimeLanguageData.m_fontSize, m_RuntimeLanguageData.m_OutlineWidth, m_RuntimeLanguageData.m_OutlineBlurWidth);
				}

				FT_CharInfo shadowCharInfo = null;
				if(m_RuntimeLanguageData.m_useShadow)
				{	
					shadowCharInfo = FT_Manager.GetCharInfo(this, font, c, m_RuntimeLanguageData.m_fontStyle, m_RuntimeLanguageData.m_fontSize, m_RuntimeLanguageData.m_ShadowWidth, m_RuntimeLanguageData.m_ShadowBlurWidth);
				}

				FT_Vector aVector;

				// kerning
				if( (font.IsKerning) && (previous_glyph_index != 0) && (charInfo.glyph_index != 0) )
				{
					bool ret = !FT_Manager.CheckError(FT.FT_Get_Kerning(font.Face, previous_glyph_index, charInfo.glyph_index, 0, out aVector));
					if( ret )
					{
						cursorX = cursorX + (aVector.x >> 6);
					}
				}
				previous_glyph_index = charInfo.glyph_index;

				truncatedRight = (cursorX + charInfo.rect.xMax);
				if(outlineCharInfo != null)
					truncatedRight = cursorX + outlineCharInfo.rect.xMax;
				if(shadowCharInfo != null)
					truncatedRight = Mathf.Max(truncatedRight, cursorX + shadowCharInfo.rect.xMax + m_RuntimeLanguageData.m_ShadowPosition.x);

				// next letter position
				cursorX = cursorX + Mathf.Round((charInfo.nextX * m_RuntimeLanguageData.m_charSpacing));
			}
			cursorX = 0f;
			previous_glyph_index = 0;
		}

		for(int i = 0; i < m_SettedText.Length; ++i)
		{
			char c = m_SettedText[i];
			int previouseVertexLength = new_vertices.Count;

			if(c == '\n')
			{
				cursorX = 0f;
				cursorY -= Mathf.RoundToInt((float)(lineHeight * m_RuntimeLanguageData.m_lineSpacing));

				lineWidths.Add(new Vector3((float)s_width, (float)c_width, previouseVertexLength));
				v_longest.x = Mathf.Min(v_longest.x, (float)s_width);
				v_longest.y = Mathf.Max(v_longest.y, (float)c_width);

				previous_glyph_index = 0;
			}
			else
			{
				// get char data
				FT_CharInfo charInfo = FT_Manager.GetCharInfo(this, font, c, m_RuntimeLanguageData.m_fontStyle, m_RuntimeLanguageData.m_fontSize, m_RuntimeLanguageData.m_TextWidth, m_RuntimeLanguageData.m_TextBlurWidth);

				FT_CharInfo outlineCharInfo = null;
				if(m_RuntimeLanguageData.m_useOutline)
				{
					outlineCharInfo = FT_Manager.GetCharInfo(this, font, c, m_RuntimeLanguageData.m_fontStyle, m_RuntimeLanguageData.m_fontSize, m_RuntimeLanguageData.m_OutlineWidth, m_RuntimeLanguageData.m_OutlineBlurWidth);
				}

				FT_CharInfo shadowCharInfo = null;
				if(m_RuntimeLanguageData.m_useShadow)
				{
					shadowCharInfo = FT_Manager.GetCharInfo(this, font, c, m_RuntimeLanguageData.m_fontStyle, m_RuntimeLanguageData.m_fontSize, m_RuntimeLanguageData.m_ShadowWidth, m_RuntimeLanguageData.m_ShadowBlurWidth);
				}

				m_fStringWidth += (charInfo.nextX);

				FT_Vector aVector;
				float kerningX = 0f;

				// kerning
				if( (font.IsKerning) && (previous_glyph_index != 0) && (charInfo.glyph_index != 0) )
				{
					bool ret = !FT_Manager.CheckError(FT.FT_Get_Kerning(font.Face, previous_glyph_index, charInfo.glyph_index, 0, out aVector));
					if( ret )
					{
						kerningX = (aVector.x >> 6);
						cursorX = cursorX + kerningX;
					}
				}

				// Same truncation rule as in MakeMesh: once a cut happens, the truncate text is
				// laid out from the cut position.
				if(bTruncated)
				{
					if(	(cursorX + truncatedRight + Mathf.Round((charInfo.nextX * m_RuntimeLanguageData.m_charSpacing)) > m_RuntimeLanguageData.m_maxWidth)
						|| ((outlineCharInfo != null) && (cursorX + truncatedRight + Mathf.Round((outlineCharInfo.nextX * m_RuntimeLanguageData.m_charSpacing)) > m_RuntimeLanguageData.m_maxWidth))
						|| ((shadowCharInfo != null) && (cursorX + truncatedRight + Mathf.Round((shadowCharInfo.nextX * m_RuntimeLanguageData.m_charSpacing)) + m_RuntimeLanguageData.m_ShadowPosition.x > m_RuntimeLanguageData.m_maxWidth)))
					{
						bTruncated = false;
						truncatedRight = 0f;
						m_SettedText = m_SettedText.Remove(i);
						m_SettedText += m_RuntimeLanguageData.m_truncateText;
						cursorX -= kerningX;
						i -= 1;

						continue;
					}

					// Space Character
					if(charInfo.image == null)
					{
						cursorX += Mathf.Round((charInfo.nextX * m_RuntimeLanguageData.m_charSpacing));
						previous_glyph_index = 0;
						continue;
					}
				}
				else
				{
					if(charInfo.image == null)
					{
						cursorX += Mathf.Round((charInfo.nextX * m_RuntimeLanguageData.m_charSpacing));
						previous_glyph_index = 0;
						continue;
					}

					// As in MakeMesh, auto-resize reads m_LanguageData and permanently lowers the
					// runtime font size.
					if(m_LanguageData.m_useAutoResize)
					{
						if(m_RuntimeLanguageData.m_fontSize > 2 && m_RuntimeLanguageData.m_maxWidth > 0f && (	(cursorX + charInfo.rect.xMax > m_RuntimeLanguageData.m_maxWidth)
							|| (outlineCharInfo != null) && (cursorX + outlineCharInfo.rect.xMax > m_RuntimeLanguageData.m_maxWidth)
							|| ((shadowCharInfo != null) && ((cursorX + shadowCharInfo.rect.xMax + m_RuntimeLanguageData.m_ShadowPosition.x > m_RuntimeLanguageData.m_maxWidth))) ) )
						{
							i = -1;
							m_fStringWidth = 0f;
							m_RuntimeLanguageData.m_fontSize = m_RuntimeLanguageData.m_fontSize - 1;
							cursorX = 0;
							cursorY = 0;
							s_width = 0;
							c_width = 0;
							s_Ascender = font.GetAscender(m_RuntimeLanguageData.m_fontSize);
							s_Descender = font.GetDescender(m_RuntimeLanguageData.m_fontSize);
							s_textHeight = s_Ascender - s_Descender;
							bIgnore = false;
							bNotSet = true;
							lineHeight = font.GetHeight(m_RuntimeLanguageData.m_fontSize);

							new_vertices = new List<Vector3>();
							outline_vertices = new List<Vector3>();
							shadow_vertices = new List<Vector3>();
							
							new_uvs1 = null;
							if(m_UseGradient)
							{
								new_uvs1 =	new List<Vector2>();
							}

							unclippedBottomRight = unclippedTopLeft = Vector2.zero;
							
							bDirty = false;
							lineWidths.Clear();
							
							v_longest = Vector2.zero;

							previous_glyph_index = 0;
							continue;
						}
					}
					else if(m_RuntimeLanguageData.m_useMutiLine && m_RuntimeLanguageData.m_maxWidth > 0f && (	(cursorX + charInfo.rect.xMax > m_RuntimeLanguageData.m_maxWidth)
						|| (outlineCharInfo != null) && (cursorX + outlineCharInfo.rect.xMax > m_RuntimeLanguageData.m_maxWidth)
						|| ((shadowCharInfo != null) && ((cursorX + shadowCharInfo.rect.xMax + m_RuntimeLanguageData.m_ShadowPosition.x > m_RuntimeLanguageData.m_maxWidth))) ) )
					{
						cursorX = 0f;
						cursorY -= Mathf.RoundToInt((float)(lineHeight * m_RuntimeLanguageData.m_lineSpacing));

						lineWidths.Add(new Vector3((float)s_width, (float)c_width, (float)previouseVertexLength));
						v_longest.x = Mathf.Min(v_longest.x, (float)s_width);
						v_longest.y = Mathf.Max(v_longest.y, (float)c_width);

						previous_glyph_index = 0;
						bIgnore = true;
					}
				}

				previous_glyph_index = charInfo.glyph_index;

				if(bNotSet || bIgnore)
				{
					bNotSet = false;
					bIgnore = false;
					if(shadowCharInfo != null)
						unclippedTopLeft.x = Mathf.Min(unclippedTopLeft.x, m_RuntimeLanguageData.m_ShadowPosition.x + shadowCharInfo.rect.xMin);

					if(outlineCharInfo != null)
					{
						s_width = outlineCharInfo.rect.xMin;
						unclippedTopLeft.x = Mathf.Min(unclippedTopLeft.x, (float)s_width);
					}
					else
					{
						s_width = charInfo.rect.xMin;
						unclippedTopLeft.x = Mathf.Min(unclippedTopLeft.x, (float)s_width);
					}
				}
					
				if(shadowCharInfo != null)
				{
					unclippedBottomRight.x = Mathf.Max(unclippedBottomRight.x, cursorX + m_RuntimeLanguageData.m_ShadowPosition.x + shadowCharInfo.rect.xMax);
					unclippedBottomRight.y = Mathf.Min(unclippedBottomRight.y, cursorY + m_RuntimeLanguageData.m_ShadowPosition.y + shadowCharInfo.rect.yMin);
					unclippedTopLeft.y = Mathf.Max(unclippedTopLeft.y, cursorY + m_RuntimeLanguageData.m_ShadowPosition.y + shadowCharInfo.rect.yMax);
				}

				if(outlineCharInfo != null)
				{
					c_width = cursorX + outlineCharInfo.rect.xMax;
					unclippedBottomRight.x = Mathf.Max(unclippedBottomRight.x, (float)c_width);
					unclippedBottomRight.y = Mathf.Min(unclippedBottomRight.y, cursorY + outlineCharInfo.rect.yMin);
					unclippedTopLeft.y = Mathf.Max(unclippedTopLeft.y, cursorY + outlineCharInfo.rect.yMax);
				}
				else
				{
					c_width = cursorX + charInfo.rect.xMax;
					unclippedBottomRight.x = Mathf.Max(unclippedBottomRight.x, (float)c_width);
					unclippedBottomRight.y = Mathf.Min(unclippedBottomRight.y, cursorY + charInfo.rect.yMin);
					unclippedTopLeft.y = Mathf.Max(unclippedTopLeft.y, cursorY + charInfo.rect.yMax);
				}

				// get vertices
				AddVertices(ref new_vertices, cursorX, cursorY, charInfo.rect);

				if(outlineCharInfo != null)
				{
					AddVertices(ref outline_vertices, cursorX, cursorY, outlineCharInfo.rect);
				}

				if(shadowCharInfo != null)
				{
					AddVertices(ref shadow_vertices, cursorX + m_RuntimeLanguageData.m_ShadowPosition.x, cursorY + m_RuntimeLanguageData.m_ShadowPosition.y, shadowCharInfo.rect);
				}

				if(m_UseGradient)
				{
					float normV = ((float)s_Ascender - (float)charInfo.rect.yMax) / (float)s_textHeight;
					Vector2 s_coord = new Vector2(0f, 1f-normV);
					normV = ((float)s_Ascender - (float)charInfo.rect.yMin) / (float)s_textHeight;
					Vector2 c_coord = new Vector2(0f, 1f-normV);

					new_uvs1.Add(s_coord);
					new_uvs1.Add(s_coord);
					new_uvs1.Add(c_coord);
					new_uvs1.Add(c_coord);
				}

				// next letter position
				cursorX += Mathf.Round((charInfo.nextX * m_RuntimeLanguageData.m_charSpacing));
			}
		}
			
		lineWidths.Add(new Vector3((float)s_width, (float)c_width, new_vertices.Count));
		v_longest.x = Mathf.Min(v_longest.x, (float)s_width);
		v_longest.y = Mathf.Max(v_longest.y, (float)c_width);

		Vector3 v_anchor = Vector3.zero;

		switch((int)m_anchor / 3)
		{
			case 0: // upper 
				// upper => 0
				v_anchor.y = -((float)s_Ascender);
				break;
			case 1: // middle
				// middle => +line_height/2
				v_anchor.y = -(float)font.GetCenter(m_RuntimeLanguageData.m_fontSize) + Mathf.Round( ( lineWidths.Count - 1 ) * Mathf.RoundToInt((float)(lineHeight * m_RuntimeLanguageData.m_lineSpacing)) * 0.5f );
				break;
			case 2: // lower
				// lower => +line_height
				v_anchor.y = -((float)s_Descender) + ( lineWidths.Count - 1 ) * Mathf.RoundToInt((float)(lineHeight * m_RuntimeLanguageData.m_lineSpacing));
				break;
		}
		
		switch((int)m_anchor % 3)
		{
			case 0: // left
				// left => 0
				v_anchor.x = -v_longest.x;
				break;
			case 1: // center
				// center => -longestWidth/2
				v_anchor.x = -Mathf.Round( ( v_longest.x + v_longest.y )*0.5f );
				break;
			case 2: // right
				// right => -longestWidth
				v_anchor.x = -v_longest.y;
				break;
		}

		FixPosition(ref new_vertices, v_anchor, lineWidths, v_longest);


		if(m_RuntimeLanguageData.m_useOutline)
		{
			FixPosition(ref outline_vertices, v_anchor, lineWidths, v_longest);

			new_vertices.InsertRange(0, outline_vertices);

			for(int i = 0; i < outline_vertices.Count; ++i)
			{
				if(m_UseGradient)
					new_uvs1.Insert(0, v_yes);
			}
		}

		if(m_RuntimeLanguageData.m_useShadow)
		{
			FixPosition(ref shadow_vertices, v_anchor, lineWidths, v_longest);
			
			new_vertices.InsertRange(0, shadow_vertices);
			
			for(int i = 0; i < shadow_vertices.Count; ++i)
			{
				if(m_UseGradient)
					new_uvs1.Insert(0, v_yes);
			}
		}

		unclippedTopLeft.x += v_anchor.x;
		unclippedTopLeft.y += v_anchor.y;
		unclippedBottomRight.x += v_anchor.x;
		unclippedBottomRight.y += v_anchor.y;
		unclippedSize.x = unclippedBottomRight.x - unclippedTopLeft.x;
		unclippedSize.y = unclippedTopLeft.y - unclippedBottomRight.y;
		
		// for subpixel positioning
		float perspectiveScale = EZCamera.GetPerspectiveScale(transform);
		Vector2 subPixelShiftAmount = Vector2.zero;
		if(EZCamera.IsShiftHalfAPixel)
		{
			subPixelShiftAmount.x = -0.5f * perspectiveScale;
			subPixelShiftAmount.y = 0.5f * perspectiveScale;
		}
		
		for(int i = 0; i < new_vertices.Count; ++i)
		{
			Vector3 v = new_vertices[i];
			v.x = (v.x * perspectiveScale) + subPixelShiftAmount.x;
			v.y = (v.y * perspectiveScale) + subPixelShiftAmount.y;
			new_vertices[i] = v;
		}
		
		m_vertices = new_vertices.ToArray();

		// Cleared after the vertices are stored, so the recycle glyph list only holds entries
		// requested during this layout.
		FT_Manager.m_RecycleCharInfos.Clear();
		
		if(m_UseGradient)
			m_uvs1 = new_uvs1.ToArray();

		if(mOnUpdateTextLengthHandler != null)
		{
			float maxLengthText = 0f;
			for(int i = 0; i < lineWidths.Count; ++i)
			{
				if(maxLengthText < lineWidths[i].y)
				{
					maxLengthText = lineWidths[i].y;
				}
			}
			
			mOnUpdateTextLengthHandler(maxLengthText);
		}


	}

	/// <summary>
	/// Uploads the current m_vertices with UVs taken from the recycle data and without clipping.
	/// The text is removed from FT_Manager, then bAdded is set so that UpdateColor writes colours
	/// instead of only marking the text dirty.
	/// </summary>
	public void UpdateMeshForRecycleText(FT_Recycle.RecycleData _RecycleData)
	{
		FT_Manager.RemoveText(this);
		if(_RecycleData.UVs != null)
		{
			m_uvs = null;
			m_uvs = _RecycleData.UVs.ToArray();
		}
		if(_RecycleData.UVs1 != null)
		{
			m_uvs1 = null;
			m_uvs1 = _RecycleData.UVs1.ToArray();
		}

		updateMesh = false;
		m_Mesh.Clear();

		List<Vector3> new_lineWidth = lineWidths;
		// Each enabled layer has as many vertices as the normal layer, which is the final
		// lineWidths entry's z.
		m_VertexCount.normal = (int)lineWidths[lineWidths.Count-1].z;
		if(m_RuntimeLanguageData.m_useOutline)
		{
			m_VertexCount.outline = (int)lineWidths[lineWidths.Count-1].z;
		}
		if(m_RuntimeLanguageData.m_useShadow)
		{
			m_VertexCount.shadow = (int)lineWidths[lineWidths.Count-1].z;
		}

		// update mesh
		m_Mesh.vertices = m_vertices;
		m_Mesh.uv = null;
		m_Mesh.uv = m_uvs;
		if(m_UseGradient)
		{
			m_Mesh.uv1 = m_uvs1;
		}
			
		// Each quad (top-left, top-right, bottom-left, bottom-right) becomes the triangles (0, 1,
		// 2) and (1, 3, 2).
		List<int> tris = new List<int>();
		for( int i = 0; i < m_vertices.Length; i += 4 )
		{
			tris.Add( i );
			tris.Add( i + 1 );
			tris.Add( i + 2 );
			tris.Add( i + 1 );
			tris.Add( i + 3 );
			tris.Add( i + 2 );
		}
		m_Mesh.triangles = tris.ToArray();

		bAdded = true;
		UpdateColor();
		
		m_Mesh.RecalculateBounds();
		
		if(mOnUpdateMeshHandler != null)
		{
			mOnUpdateMeshHandler(new_lineWidth, m_VertexCount);
		}
	}

	/// <summary>
	/// Unclipped, the arrays go to the mesh unchanged. Clipped, quads wholly outside localClipRect
	/// are dropped, quads crossing its edges are clamped with their UVs and gradient adjusted, and
	/// the layer counts and lineWidths are recomputed for what remains.
	/// </summary>
	private void UpdateMesh()
	{
		updateMesh = false;
		m_Mesh.Clear();

		List<Vector3> new_lineWidth = lineWidths;
		
		// clipping
		if( !clipped )
		{
			// Without clipping, every enabled layer's size is the normal vertex count stored in
			// the final lineWidths entry.
			m_VertexCount.Clear();
			m_VertexCount.normal = (int)lineWidths[lineWidths.Count-1].z;
			if(m_RuntimeLanguageData.m_useOutline)
			{
				m_VertexCount.outline = (int)lineWidths[lineWidths.Count-1].z;
			}
			if(m_RuntimeLanguageData.m_useShadow)
			{
				m_VertexCount.shadow = (int)lineWidths[lineWidths.Count-1].z;
			}

			// update mesh
			m_Mesh.vertices = m_vertices;
			m_Mesh.uv = m_uvs;
			if(m_UseGradient)
			{
				m_Mesh.uv1 = m_uvs1;
			}
			
			List<int> tris = new List<int>();
			for( int i = 0; i < m_vertices.Length; i += 4 )
			{
				tris.Add( i );
				tris.Add( i + 1 );
				tris.Add( i + 2 );
				tris.Add( i + 1 );
				tris.Add( i + 3 );
				tris.Add( i + 2 );
			}
			m_Mesh.triangles = tris.ToArray();

			UpdateColor();
		}
		else
		{
			// new_lineWidth collects lineWidths entries whose z is rewritten as positions among
			// the kept normal vertices.
			int lineWidthIndex = 0;
			new_lineWidth = new List<Vector3>();

			bool bShadow = false;
			bool bOutline = false;

			// Size of one layer block in m_vertices; multiples of it mark where the outline and
			// normal blocks start.
			int normalIndex = (int)lineWidths[lineWidths.Count-1].z;
			
			m_VertexCount.Clear();

			// Temp variables
			List<Vector3> new_vertices = new List<Vector3>();
			List<Vector2> new_uvs = new List<Vector2>();
			List<Vector2> new_uvs1 =	null;
			if(m_UseGradient)
			{
				new_uvs1 =	new List<Vector2>();
			}

			float perspectiveScale = EZCamera.GetPerspectiveScale(transform);
			// One texel in UV units, for the dynamic texture or for the static one used by static
			// and recycled texts.
			Vector2 uvVertexUnit = new Vector2(1f/FT_Manager.TextureSize.x, 1f/FT_Manager.TextureSize.y);
			if(m_isStatic || m_isRecycle)
			{
				uvVertexUnit = new Vector2(1f/FT_Manager.StaticTextureSize.x, 1f/FT_Manager.StaticTextureSize.y);
			}
			for( int i = 0; i < m_vertices.Length; i += 4 )
			{
				// At the start of the second block, the kept vertices so far belong to the first
				// block: shadow when shadow is on, otherwise outline. With shadow on, the third
				// block starts at twice the block size and the outline count is taken there.
				if(i == normalIndex)
				{
					if(m_RuntimeLanguageData.m_useShadow)
					{
						m_VertexCount.shadow = new_vertices.Count;
						bShadow = true;
					}
					else if(m_RuntimeLanguageData.m_useOutline)
					{
						m_VertexCount.outline = new_vertices.Count;
						bOutline = true;
					}
				}
				else if(i == normalIndex*2 && m_RuntimeLanguageData.m_useShadow)
				{
					m_VertexCount.outline = new_vertices.Count-m_VertexCount.shadow;
					bOutline = true;
				}
				// check vertice value
				if( m_vertices[ i + 1 ].x < localClipRect.xMin || m_vertices[ i ].x > localClipRect.xMax
				   || m_vertices[ i ].y < localClipRect.yMin || m_vertices[ i + 2 ].y > localClipRect.yMax )
				{
					// A quad is culled when its right edge is left of the rect, its left edge
					// right of it, its top below it or its bottom above it.
					continue; // outside
				}
					
				//check all character in one char
				int previousVertexLength = new_vertices.Count;

				// A quad counts as crossing an edge when its span contains that edge, and only the
				// crossed axes are clamped.
				bool bCliped_Left = (m_vertices[ i + 1 ].x >= localClipRect.xMin && m_vertices[ i ].x <= localClipRect.xMin);
				bool bCliped_Right = (m_vertices[ i + 1 ].x >= localClipRect.xMax && m_vertices[ i ].x <= localClipRect.xMax);
	
				bool bCliped_Down = (m_vertices[ i ].y >= localClipRect.yMin && m_vertices[ i + 2 ].y <= localClipRect.yMin);
				bool bCliped_Up = (m_vertices[ i ].y >= localClipRect.yMax && m_vertices[ i + 2 ].y <= localClipRect.yMax);
				// check mesh
				if(bCliped_Left || bCliped_Right || bCliped_Down || bCliped_Up)
				{
					for( int j = 0; j < 4; ++j )
					{
						Vector3 vertex = m_vertices[ i + j ];
						Vector2 uv = m_uvs[ i + j ];

						if(bCliped_Left || bCliped_Right)
						{
							vertex.x = Mathf.Clamp( vertex.x, localClipRect.xMin, localClipRect.xMax );
							// The UV shifts by the same distance the vertex moved, converted back
							// to unscaled units and then to texels. With scale 1 and a 1024
							// texture, a 3-unit clamp adds 3/1024.
							uv.x += (vertex.x - m_vertices[ i + j ].x) * uvVertexUnit.x / perspectiveScale;
						}
						
						if(bCliped_Down || bCliped_Up)
						{
							vertex.y = Mathf.Clamp( vertex.y, localClipRect.yMin, localClipRect.yMax );
							uv.y += (vertex.y - m_vertices[ i + j ].y) * uvVertexUnit.y / perspectiveScale;
						}
						
						new_vertices.Add( vertex );
						new_uvs.Add( uv );
					}

					if(m_UseGradient)
					{
						if(!bCliped_Down && !bCliped_Up)
						{
							new_uvs1.Add(m_uvs1[i+0]);
							new_uvs1.Add(m_uvs1[i+1]);
							new_uvs1.Add(m_uvs1[i+2]);
							new_uvs1.Add(m_uvs1[i+3]);
						}
						else
						{
							Vector2 _s_coord = m_uvs1[i+0];
							Vector2 _c_coord = m_uvs1[i+2];

							// A vertically cut quad keeps the fraction of its height that remains,
							// and the cut edge's gradient coordinate is interpolated by that
							// fraction. For 15 of 20 units left after a bottom cut, the new bottom
							// value is 0.75 of the bottom plus 0.25 of the top.
							float totolHeigh = m_vertices[i+0].y - m_vertices[i+2].y;
							float remainHeigh = new_vertices[new_vertices.Count-4].y - new_vertices[new_vertices.Count-2].y;
							float portion = remainHeigh/totolHeigh;

							if(bCliped_Down)
								_c_coord = _c_coord * portion + _s_coord * (1f - portion);
							else
								_s_coord = _s_coord * portion + _c_coord * (1f - portion);

							new_uvs1.Add(_s_coord);
							new_uvs1.Add(_s_coord);
							new_uvs1.Add(_c_coord);
							new_uvs1.Add(_c_coord);
						}
					}
				}
				else
				{
					for( int j = 0; j < 4; ++j )
					{
						new_vertices.Add( m_vertices[ i + j ] );
						new_uvs.Add( m_uvs[ i + j ] );

						if(m_UseGradient)
						{
							new_uvs1.Add(m_uvs1[i+j]);
						}
					}
				}
				
				// check line width
				if( i == lineWidths[ lineWidthIndex ].z +( m_RuntimeLanguageData.m_useShadow? normalIndex: 0) + (m_RuntimeLanguageData.m_useOutline? normalIndex: 0))
				{
					// The compared index adds the shadow and outline block sizes, so it only
					// matches within the normal block, at the first quad of the next line. The
					// stored z subtracts the kept shadow and outline counts.
					Vector3 lineWidth = lineWidths[ lineWidthIndex ];
					lineWidth.z = previousVertexLength - m_VertexCount.shadow - m_VertexCount.outline;
					new_lineWidth.Add( lineWidth );
					lineWidthIndex++;
				}
			}
			m_VertexCount.normal = new_vertices.Count - m_VertexCount.shadow - m_VertexCount.outline; // recalculate for removed vertex

			// The final entry covers all kept vertices, so its z equals the uploaded vertex count,
			// as in the unclipped case.
			Vector3 lastLineWidth = lineWidths[ lineWidthIndex ];
	
			lastLineWidth.z = new_vertices.Count;
			new_lineWidth.Add( lastLineWidth );
			
			m_Mesh.vertices = new_vertices.ToArray();
			m_Mesh.uv = new_uvs.ToArray();
			if(m_UseGradient)
			{
				m_Mesh.uv1 = new_uvs1.ToArray();
			}

			List<int> tris = new List<int>();
			
			for( int i = 0; i < new_vertices.Count; i += 4 )
			{
				tris.Add( i );
				tris.Add( i + 1 );
				tris.Add( i + 2 );
				tris.Add( i + 1 );
				tris.Add( i + 3 );
				tris.Add( i + 2 );
			}
			m_Mesh.triangles = tris.ToArray();

			UpdateColor();
		}
		
		m_Mesh.RecalculateBounds();

		// In the unclipped case the handler receives lineWidths itself; otherwise it receives the
		// rebuilt list.
		if(mOnUpdateMeshHandler != null)
		{
			mOnUpdateMeshHandler(new_lineWidth, m_VertexCount);
		}

	}

	/// <summary>
	/// Zeroes the four vertices of one quad starting at vertIndex, which must leave room for three
	/// more entries.
	/// </summary>
	private void SetZero( ref Vector3[] vertices, int vertIndex )
	{
		vertices[ vertIndex ] =  Vector3.zero;
		vertices[ vertIndex + 1 ] = Vector3.zero;
		vertices[ vertIndex + 2 ] = Vector3.zero;
		vertices[ vertIndex + 3 ] = Vector3.zero;
	}
	
	private void LateUpdate() // so that anyone who sets the text in void Start doesn't have to wait multiple frames for the character to render
	{
		// Rebuilds only when a clipping change requested it and FT_Manager.IsRefresh reports false
		// for this text.
		if( updateMesh && !FT_Manager.IsRefresh( this ) )
		{
			UpdateMesh();
		}
	}

	/// <summary>
	/// Corners are the glyph rect moved to the pen position (y up), added as top-left, top-right,
	/// bottom-left, bottom-right to match the triangle indices.
	/// </summary>
	private void AddVertices( ref List<Vector3> vertices, float x, float y, Rect rect )
	{
		Vector3 v11 = new Vector3((rect.xMin+x), rect.yMax+y, 0);
		Vector3 v12 = new Vector3((rect.xMax+x), rect.yMax+y, 0);
		Vector3 v21 = new Vector3((rect.xMin+x), rect.yMin+y, 0);
		Vector3 v22 = new Vector3((rect.xMax+x), rect.yMin+y, 0);
		
		vertices.Add(v11);
		vertices.Add(v12);
		vertices.Add(v21);
		vertices.Add(v22);
	}

	/// <summary>
	/// Converts the texel rect to UVs with the inverse texture size, using the same corner order as
	/// AddVertices.
	/// </summary>
	private void AddUvs( ref List<Vector2> uvs, Rect uv_rect )
	{
		Vector2 v_textureSize = FT_Manager.InverseTextureSize;
		if(m_isStatic || m_isRecycle)
		{
			v_textureSize = FT_Manager.InverseStaticTextureSize;
		}

		uvs.Add( new Vector2(uv_rect.xMin * v_textureSize.x, uv_rect.yMax * v_textureSize.y) );
		uvs.Add( new Vector2(uv_rect.xMax * v_textureSize.x, uv_rect.yMax * v_textureSize.y) );
		uvs.Add( new Vector2(uv_rect.xMin * v_textureSize.x, uv_rect.yMin * v_textureSize.y) );
		uvs.Add( new Vector2(uv_rect.xMax * v_textureSize.x, uv_rect.yMin * v_textureSize.y) );
	}

	/// <summary>
	/// Adds the anchor to every vertex, and for Center or Right alignment also shifts each line so
	/// its own extent lines up within minMaxX, which holds (smallest left, largest right).
	/// </summary>
	private void FixPosition( ref List<Vector3> vertices, Vector3 v_anchor, List<Vector3> lineWidths, Vector2 minMaxX )
	{
		Vector3 new_anchor = v_anchor;

		int lineWidth = 0;
		int linWidthIndex = 0;
		
		for( int i = 0; i < vertices.Count; ++i )
		{
			// With a single line no per-line shift happens. The while loop also steps past empty
			// lines, whose end index equals the previous line's.
			while( lineWidths.Count > 1 && lineWidth == i )
			{
				lineWidth = (int)lineWidths[linWidthIndex].z;
				switch(m_alignment)
				{
					case TextAlignment.Center:
						float v1 = v_anchor.x + Mathf.Round( ( minMaxX.x + minMaxX.y )*0.5f );
						float w1 = lineWidths[ linWidthIndex ].x;
						float w2 = lineWidths[ linWidthIndex ].y;
						new_anchor.x = v1 - Mathf.Round( ( w1 + w2 )*0.5f );
						break;
					case TextAlignment.Right:
						// Every line's right edge is moved to the overall right edge plus the
						// anchor.
						float v2 = v_anchor.x + minMaxX.y;
						float w3 = lineWidths[ linWidthIndex ].y;
						new_anchor.x = v2 - w3;
						break;
				}
				linWidthIndex++;
			}

			vertices[ i ] += new_anchor;
		}

	}


	#region PRECACHE
	/// <summary>
	/// Initialises the text, then requests each glyph of the given string for every enabled layer
	/// at the current runtime settings, so FT_Manager holds them before the text is shown.
	/// Image-less glyphs get no outline or shadow request.
	/// </summary>
	public void Precache(string strText)
	{
		if(m_isStatic || m_isRecycle)
		{
			return;
		}

		Init();
		FT_Font font = FT_Manager.GetFont(m_RuntimeLanguageData.m_font);

		char c;
		foreach(char ch in strText)
		{
			c = ch;
			if(c == '\n')
				continue;
			
			FT_CharInfo charInfo = FT_Manager.GetCharInfo(this, font, c, m_RuntimeLanguageData.m_fontStyle, m_RuntimeLanguageData.m_fontSize, m_RuntimeLanguageData.m_TextWidth, m_RuntimeLanguageData.m_TextBlurWidth);
			if(charInfo.image == null)
				continue;
			
			if(m_RuntimeLanguageData.m_useOutline)
			{
				FT_Manager.GetCharInfo(this, font, c, m_RuntimeLanguageData.m_fontStyle, m_RuntimeLanguageData.m_fontSize, m_RuntimeLanguageData.m_OutlineWidth, m_RuntimeLanguageData.m_OutlineBlurWidth);
			}
			
			if(m_RuntimeLanguageData.m_useShadow)
			{
				FT_Manager.GetCharInfo(this, font, c, m_RuntimeLanguageData.m_fontStyle, m_RuntimeLanguageData.m_fontSize, m_RuntimeLanguageData.m_ShadowWidth, m_RuntimeLanguageData.m_ShadowBlurWidth);
			}
		}
	}
	#endregion

	/// <summary>
	/// There is no equality check, so colours are rewritten and the colour handler is called on
	/// every call.
	/// </summary>
	public void SetFadeAlpha(float alpha)
	{
		m_FadeAlpha = alpha;
		UpdateColor();

		if(mOnUpdateColorHandler != null)
		{
			mOnUpdateColorHandler(m_color, m_FadeAlpha);
		}
	}

	/// <summary>
	/// Draws a yellow box maxWidth wide (Screen.width when maxWidth is 0 or less) and fontSize
	/// high, using the runtime values in play mode.
	/// </summary>
	void OnDrawGizmos()
	{
		if(m_LanguageData == null)
			return;

		Vector3 topLeft, bottomLeft, topRight, bottomRight;
		float specificMaxWidth = m_LanguageData.m_maxWidth > 0f ? m_LanguageData.m_maxWidth : Screen.width;
		int specificTextSize = m_LanguageData.m_fontSize;
		if(Application.isPlaying)
		{
			if(m_RuntimeLanguageData == null)
				return;

			specificMaxWidth = m_RuntimeLanguageData.m_maxWidth > 0f ? m_RuntimeLanguageData.m_maxWidth : Screen.width;
			specificTextSize = m_RuntimeLanguageData.m_fontSize;
		}

		float offsetX = 0f;
		float offsetY = 0f;
		// The anchor moves the box so the pivot lies on its matching edge or corner. UpperLeft
		// with width 200 and size 20 at scale 1 gives a box from the pivot to x 200 and down to y
		// -20.
		switch(m_anchor)
		{
			case TextAnchor.UpperLeft:
			case TextAnchor.MiddleLeft:
			case TextAnchor.LowerLeft:
				offsetX = specificMaxWidth*0.5f;
				break;
			case TextAnchor.UpperRight:
			case TextAnchor.MiddleRight:
			case TextAnchor.LowerRight:
				offsetX = -specificMaxWidth*0.5f;
				break;
		}

		switch(m_anchor)
		{
			case TextAnchor.UpperLeft:
			case TextAnchor.UpperCenter:
			case TextAnchor.UpperRight:
				offsetY = specificTextSize*-0.5f;
				break;
			case TextAnchor.LowerLeft:
			case TextAnchor.LowerCenter:
			case TextAnchor.LowerRight:
				offsetY = specificTextSize*0.5f;
				break;
		}

		topLeft = transform.position - transform.TransformDirection(Vector3.right * specificMaxWidth * 0.5f * transform.lossyScale.x) + transform.TransformDirection(Vector3.up * specificTextSize * 0.5f * transform.lossyScale.y);
		topLeft += transform.TransformDirection(new Vector3(offsetX, offsetY));
		bottomLeft = transform.position - transform.TransformDirection(Vector3.right * specificMaxWidth * 0.5f * transform.lossyScale.x) - transform.TransformDirection(Vector3.up * specificTextSize * 0.5f * transform.lossyScale.y);
		bottomLeft += transform.TransformDirection(new Vector3(offsetX, offsetY));
		topRight = transform.position + transform.TransformDirection(Vector3.right * specificMaxWidth * 0.5f * transform.lossyScale.x) - transform.TransformDirection(Vector3.up * specificTextSize * 0.5f * transform.lossyScale.y);
		topRight += transform.TransformDirection(new Vector3(offsetX, offsetY));
		bottomRight = transform.position + transform.TransformDirection(Vector3.right * specificMaxWidth * 0.5f * transform.lossyScale.x) + transform.TransformDirection(Vector3.up * specificTextSize * 0.5f * transform.lossyScale.y);
		bottomRight += transform.TransformDirection(new Vector3(offsetX, offsetY));

		// The four lines trace the box's left, bottom, right and top edges in that order.
		Gizmos.color = Color.yellow;
		Gizmos.DrawLine(topLeft, bottomLeft);
		Gizmos.DrawLine(bottomLeft, topRight);
		Gizmos.DrawLine(topRight, bottomRight);
		Gizmos.DrawLine(bottomRight, topLeft);
	}


}
