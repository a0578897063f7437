/*
 * Renders glyphs with FreeType into shared Unity atlas textures and hands FT_Text components the
 * glyph metrics, images and atlas rectangles they need. A dynamic atlas serves texts registered
 * through AddText. Each LateUpdate, UpdateManager packs and draws any newly created glyphs and
 * asks the affected texts to rebuild their UVs. A second, static atlas is filled on request by
 * MakeStaticText for texts built from FT_Static components, and recycle glyphs are copied into it
 * by the single-text overload. All state is static, so DoAwake must run Init and set up both
 * textures before any glyph is requested.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Tao.FreeType;

[AddComponentMenu("FreeType/FT_Manager")]
public class FT_Manager : UnityBehaviour
{
    /// <summary>
    /// Serialized pairing of a font asset with the language it serves; DoAwake picks one from the
    /// inspector array.
    /// </summary>
    [Serializable()]
    public class LanguageSpecificData
    {
        public TextAsset				font;
        public BRIVONOR.LocalizeType			language	= BRIVONOR.LocalizeType.Unknown;
    }

    /// <summary>
    /// Suffix appended to a RecycleType name to form a prefab name under PREFAB_RESOURCE_PATH.
    /// </summary>
    private const string RECYCLETEXT_TAIL = "_Recycle";
    /// <summary>
    /// Each value names a prefab that LoadRecyclePrefab instantiates, through its ToString text.
    /// </summary>
    public enum RecycleType : int
    {
        S18T140 = 0,        
        S20T140,             
        S20T240,            
        S28T240,
        S200,              
    }

    // FT_LOAD_NO_BITMAP | FT_LOAD_IGNORE_GLOBAL_ADVANCE_WIDTH
    private const int GLYPH_LOAD_FLAGS = 0x208;
    
    /// <summary>
    /// Used when no entry of m_LanguageSpecificDatas matches Language.
    /// </summary>
    public LanguageSpecificData			m_DefaultLanguageData;
    public LanguageSpecificData[]		m_LanguageSpecificDatas;
    
    public Material						m_DefaultMaterial;
	public Material						m_DefaultStaticMaterial;

    /// <summary>
    /// Recycle prefabs to instantiate at awake; the default empty array loads none.
    /// </summary>
    public RecycleType[]		        m_RecycleType           = new RecycleType[0];
    private readonly string		        PREFAB_RESOURCE_PATH    = "_Prefabs/RecycleFont";

    static BRIVONOR.LocalizeType				s_Language			= BRIVONOR.LocalizeType.Unknown;

    /// <summary>
    /// Set in DoAwake and shared by every text through LanguageData.
    /// </summary>
    static LanguageSpecificData			m_LanguageData		= null;

	/// <summary>
	/// Dynamic atlas material; its main texture becomes m_Texture, and the size fields below always
	/// mirror that texture's dimensions.
	/// </summary>
	static Material						m_Material			= null;
	static Vector2						m_TextureSize;
	static Vector2						m_TextureInverseSize;

	/// <summary>
	/// Static atlas counterpart, kept in step with m_StaticTexture and m_StaticAtlasPacker.
	/// </summary>
	static Material						m_StaticMaterial	= null;
	static Vector2						m_StaticTextureSize;
	static Vector2						m_StaticTextureInverseSize;

	/// <summary>
	/// Returns the same constant on every call, so DoAwake always searches for Simplified Chinese
	/// data.
	/// </summary>
	public static BRIVONOR.LocalizeType Language
	{
		get
		{
			return BRIVONOR.LocalizeType.Simplified_Chinese;
		}
	}

    /// <summary>
    /// Instantiated recycle containers, kept so DoOnDestroy can destroy them.
    /// </summary>
    static List<GameObject> m_lstRecycleObject              = new List<GameObject>();
    /// <summary>
    /// Maps each loaded RecycleType to the FT_Recycle component on its container.
    /// </summary>
    public static Dictionary<RecycleType, FT_Recycle> m_dctRecycle = new Dictionary<RecycleType, FT_Recycle>();


    /// <summary>
    /// True between the end of DoAwake and DoOnDestroy.
    /// </summary>
    static bool bAwake = false;
	public static bool IsAwake{ get{ return bAwake; } }

	public static FT_Manager.LanguageSpecificData LanguageData{ get{ return m_LanguageData; } }
	public static Material Material{ get{ return m_Material; } }
	public static Vector2 TextureSize{ get{ return m_TextureSize; } }
	public static Vector2 InverseTextureSize{ get{ return m_TextureInverseSize; } }

	public static Texture2D Texture{ get{ return m_Texture; } }

	public static Material StaticMaterial{ get{ return m_StaticMaterial; } }
	public static Vector2 StaticTextureSize{ get{ return m_StaticTextureSize; } }
	public static Vector2 InverseStaticTextureSize{ get{ return m_StaticTextureInverseSize; } }

	/// <summary>
	/// One FT_Font per font asset, created lazily by GetFont and released in Release.
	/// </summary>
	static Dictionary<TextAsset, FT_Font> m_Fonts         = new Dictionary<TextAsset, FT_Font>();
	/// <summary>
	/// Set when GetCharInfo creates a glyph or RefreshCache rebuilds; UpdateManager then runs
	/// MakeAtlas and clears it.
	/// </summary>
	static bool bDirty = false;
		
	/// <summary>
	/// Static and recycle texts never report a refresh; other texts do while they are queued for
	/// this frame's UV update.
	/// </summary>
	public static bool IsRefresh(FT_Text text)
	{
		return (text.m_isStatic || text.m_isRecycle ? false : m_RefreshTexts.Contains(text));
	}

	/// <summary>
	/// Native FreeType library and stroker handles, created in Init and freed in Release.
	/// </summary>
	static IntPtr lib = IntPtr.Zero;
	static IntPtr stroker = IntPtr.Zero;

	/// <summary>
	/// Dynamic texts, registered through AddText; their glyphs decide which cache entries
	/// RefreshCache keeps.
	/// </summary>
	static HashSet<FT_Text> m_Texts   = new HashSet<FT_Text>();
	static HashSet<FT_Text> m_StaticTexts = new HashSet<FT_Text>();
	/// <summary>
	/// Subset of m_Texts awaiting Init or UV update; emptied at the end of every UpdateManager.
	/// </summary>
	static HashSet<FT_Text> m_RefreshTexts = new HashSet<FT_Text>();

	/// <summary>
	/// Glyph caches keyed by GetCharIndex strings; which one GetCharInfo uses depends on the text's
	/// static and recycle flags.
	/// </summary>
	static Dictionary<string, FT_CharInfo> m_DynamicCharInfos		= new Dictionary<string, FT_CharInfo>();
	static Dictionary<string, FT_CharInfo> m_StaticCharInfos		= new Dictionary<string, FT_CharInfo>();
    public static Dictionary<string, FT_CharInfo> m_RecycleCharInfos = new Dictionary<string, FT_CharInfo>();

	/// <summary>
	/// One row of transparent white, MaxWidth long, written row by row to wipe an atlas texture.
	/// </summary>
	static Color[] m_ClearImage		= null;
	/// <summary>
	/// The dynamic packer starts at 256x256 and may grow to 1024x1024; the static packer is fixed
	/// in size.
	/// </summary>
	static AtlasPacker	m_AtlasPacker			= null;
	static AtlasPacker	m_StaticAtlasPacker		= null;

	/// <summary>
	/// Logs a non-zero FreeType error with its message and hex code and returns true, so callers
	/// can skip the dependent steps.
	/// </summary>
	public static bool CheckError(int error)
	{
		if(error != 0)
		{
			Debug.LogWarning( string.Format("{0} : 0x{1:x4}", FT.ErrorStrings[error], error) );
			return true;
		}

		return false;
	}

	/// <summary>
	/// Same as CheckError, with the character being rendered added to the log line.
	/// </summary>
	public static bool CheckErrorC(char c, int error)
	{
		if(error != 0)
		{
			Debug.LogWarning( string.Format("[{2}] {0} : 0x{1:x4}", FT.ErrorStrings[error], error, c) );
			return true;
		}

		return false;
	}

	static bool bInit = false;
	/// <summary>
	/// Guarded by bInit so repeated awakes do not create a second library.
	/// </summary>
	static void Init()
	{
		if(bInit)
			return;

		int error; 
		error = FT.FT_Init_FreeType(out lib);
		
		int major, minor, patch;
		FT.FT_Library_Version(lib, out major, out minor, out patch);
		Debug.Log( string.Format("Init Freetype lib : {0}.{1}.{2}", major, minor, patch) );

		// Created before the error check, so both packers exist even if FreeType fails to start.
		m_AtlasPacker = new AtlasPacker(256, 256, 1024, 1024, 1);

		// Sizes the static atlas at 1024 when the camera scale exceeds 1, else 512.
		int size = EZCamera.CameraScale > 1.0f ? 1024 : 512;
		m_StaticAtlasPacker = new AtlasPacker(size, size, size, size, 1);

		bInit = true;
		if(!CheckError(error))
		{
			CheckError(FT.FT_Stroker_New(lib, out stroker));

			// Builds a lookup from 8-bit glyph coverage to white with alpha i/255, so a coverage
			// byte becomes a pixel colour in one step.
			for(int i = 0; i < m_ColorTable.Length; i++)
				m_ColorTable[i] = new Color32(255, 255, 255, (byte)i);
		}
	}

	/// <summary>
	/// Frees every cached font first, then the stroker, then the library.
	/// </summary>
	static void Release()
	{
		Debug.Log("Release Freetype");
		
		foreach(FT_Font font in m_Fonts.Values)
			font.Release();
		m_Fonts.Clear();

		FT.FT_Stroker_Done(stroker);
		stroker = IntPtr.Zero;

		FT.FT_Done_FreeType(lib);
		lib = IntPtr.Zero;
	}

	private static Color[] m_ColorTable = new Color[256];

	static Texture2D m_Texture = null;
	static Texture2D m_StaticTexture = null;

	/// <summary>
	/// Returns the cached FT_Font for an asset, creating it from the current library handle on
	/// first use.
	/// </summary>
	public static FT_Font GetFont(TextAsset font)
	{
		FT_Font _font;
		if(!m_Fonts.TryGetValue(font, out _font))
		{
			_font = new FT_Font(lib, font);
			m_Fonts.Add(font, _font);
		}

		return _font;
	}

	/// <summary>
	/// Depth-first walk that adds the parent and every descendant holding an FT_Static to objlist.
	/// </summary>
	static void FindAllStaticText(GameObject parent, ref List<GameObject> objlist)
	{
		if(parent.GetComponent<FT_Static>() != null)
		{
			objlist.Add(parent);
		}

		for(int i = 0, max = parent.transform.childCount; i < max; ++i)
		{
			FindAllStaticText(parent.transform.GetChild(i).gameObject, ref objlist);
		}
	}

	/// <summary>
	/// Builds one static text, packs every cached recycle glyph into the static atlas, draws them,
	/// updates the text's UVs, and empties the recycle cache.
	/// </summary>
	public static void MakeStaticText(FT_Text _Text)
	{
        FT_Static static_component = _Text.GetComponent<FT_Static>();

        if (static_component != null)
        {
            FT_Text static_text = static_component.MakeStaticText();

            if (static_text != null)
            {
                static_text.Init();
            }
        }


        // Unlike the other overload, every recycle glyph gets a new slot here; no drawn flag is
        // checked.
        foreach (FT_CharInfo charInfo in m_RecycleCharInfos.Values)
        {
            if (charInfo.c == ' ' || charInfo.image == null)
                continue;

            charInfo.uv_rect = m_StaticAtlasPacker.AddRect((int)charInfo.rect.width, (int)charInfo.rect.height);
        }

        // Resizing the texture leaves its pixels unset, so it is wiped row by row and the size
        // fields are recomputed.
        if (m_StaticTexture.width != m_StaticAtlasPacker.Width || m_StaticTexture.height != m_StaticAtlasPacker.Height)
        {
            DateTime begine = DateTime.Now;

            m_StaticTexture.Resize(m_StaticAtlasPacker.Width, m_StaticAtlasPacker.Height);
            for (int y = 0; y < m_StaticTexture.height; y++)
                m_StaticTexture.SetPixels(0, y, m_StaticTexture.width, 1, m_ClearImage);

            m_StaticTextureSize.x = m_StaticAtlasPacker.Width;
            m_StaticTextureSize.y = m_StaticAtlasPacker.Height;

            m_StaticTextureInverseSize.x = 1.0f / m_StaticTextureSize.x;
            m_StaticTextureInverseSize.y = 1.0f / m_StaticTextureSize.y;

            Debug.Log(string.Format("StaticTextureResize : {0}ms", (DateTime.Now - begine).TotalMilliseconds));
        }

        foreach (FT_CharInfo charInfo in m_RecycleCharInfos.Values)
        {
            if (charInfo.c == ' ' || charInfo.image == null)
                continue;

            int width = (int)charInfo.uv_rect.width;
            int height = (int)charInfo.uv_rect.height;

            m_StaticTexture.SetPixels((int)charInfo.uv_rect.x, (int)charInfo.uv_rect.y, width, height, charInfo.image);
        }
        m_StaticTexture.Apply(false, false);
        _Text.UpdateMeshUVs();
        // Recycle glyphs stay cached only until this text has them drawn, so the next recycle text
        // starts empty.
        m_RecycleCharInfos.Clear();
    }

	/// <summary>
	/// Builds static texts under root, moves them out of the dynamic set, then packs and draws
	/// static glyphs that are not yet drawn and updates every static text's UVs.
	/// </summary>
	public static void MakeStaticText(GameObject root)
	{
		List<GameObject> objlist = new List<GameObject>();
		
		FindAllStaticText(root, ref objlist);

		foreach(GameObject obj in objlist)
		{
			FT_Static _static = obj.GetComponent<FT_Static>();

			if(_static != null)
			{
				FT_Text static_text	= _static.MakeStaticText();

				if(static_text != null)
				{
					static_text.Init();
					m_StaticTexts.Add(static_text);
					// RemoveText keeps the now static text out of dynamic refreshes and cache
					// rebuilds.
					RemoveText(static_text);
				}
			}
		}

		// No static texts in the set means nothing to pack; the atlas texture is left untouched.
		if(m_StaticTexts.Count == 0)
			return;

		Debug.Log(string.Format("MakeStaticAtlas : {0} - count:{1}", m_StaticCharInfos.Count, m_StaticTexts.Count));

		// Only glyphs not yet drawn get a slot; glyphs an earlier call drew keep their uv_rect.
		foreach(FT_CharInfo charInfo in m_StaticCharInfos.Values)
		{
			if(charInfo.c == ' ' || charInfo.image == null || charInfo.bMakeTexture)
				continue;

			charInfo.uv_rect = m_StaticAtlasPacker.AddRect((int)charInfo.rect.width, (int)charInfo.rect.height);
		}

		// The packer grows as slots are added; the texture is resized and wiped only when its size
		// no longer matches.
		if(m_StaticTexture.width != m_StaticAtlasPacker.Width || m_StaticTexture.height != m_StaticAtlasPacker.Height)
		{
			DateTime begine = DateTime.Now;

			m_StaticTexture.Resize(m_StaticAtlasPacker.Width, m_StaticAtlasPacker.Height);
			for(int y = 0; y < m_StaticTexture.height; y++)
				m_StaticTexture.SetPixels(0, y, m_StaticTexture.width, 1, m_ClearImage);

			m_StaticTextureSize.x = m_StaticAtlasPacker.Width;
			m_StaticTextureSize.y = m_StaticAtlasPacker.Height;

			m_StaticTextureInverseSize.x = 1.0f / m_StaticTextureSize.x;
			m_StaticTextureInverseSize.y = 1.0f / m_StaticTextureSize.y;

			Debug.Log(string.Format("StaticTextureResize : {0}ms", (DateTime.Now - begine).TotalMilliseconds));
        }
        
		DateTime time = DateTime.Now;
		int count = 0;
		foreach(FT_CharInfo charInfo in m_StaticCharInfos.Values)
		{
			if(charInfo.c == ' ' || charInfo.image == null || charInfo.bMakeTexture)
				continue;

			int width	= (int)charInfo.uv_rect.width;
			int height	= (int)charInfo.uv_rect.height;

			m_StaticTexture.SetPixels((int)charInfo.uv_rect.x, 
									  (int)charInfo.uv_rect.y, 
									  width, 
									  height, 
									  charInfo.image);
			charInfo.bMakeTexture = true;
			count++;
		}
		Debug.Log(string.Format("MakeStaticTexture({0}) : {1}ms", count, (DateTime.Now - time).TotalMilliseconds));
		m_StaticTexture.Apply(false, false);

		// Updates every static text's UVs, not only those built in this call, because a resize
		// changes the inverse size their UVs depend on.
		foreach(FT_Text text in m_StaticTexts)
			text.UpdateMeshUVs();

		EZCamera.Sort();
	}

	/// <summary>
	/// Packs and draws dynamic glyphs with no image in the atlas yet; returns true when every
	/// dynamic text must rebuild its UVs, because slots moved or the texture size changed.
	/// </summary>
	static bool MakeAtlas()
	{
		if(m_Texts.Count == 0)
			return false;

		bool res = false;

		// A full packer has no room left, so the cache is rebuilt from the glyphs current texts
		// still use and every surviving glyph is packed anew.
		if(m_AtlasPacker.IsFulled)
		{
			RefreshCache(false);
			res = true;
		}

		// Only glyphs with a visible image that are not yet drawn get a slot; spaces and empty
		// glyphs are skipped.
		foreach(FT_CharInfo charInfo in m_DynamicCharInfos.Values)
		{
			if(charInfo.c == ' ' || charInfo.image == null || charInfo.bMakeTexture)
				continue;

			charInfo.uv_rect = m_AtlasPacker.AddRect((int)charInfo.rect.width, (int)charInfo.rect.height);
		}
		
		// The resize wipes all pixels, so every glyph is marked undrawn and drawn again below at
		// its existing slot.
		if(m_Texture.width != m_AtlasPacker.Width || m_Texture.height != m_AtlasPacker.Height)
		{
			res = true;

			DateTime begine = DateTime.Now;

			m_Texture.Resize(m_AtlasPacker.Width, m_AtlasPacker.Height);
			for(int y = 0; y < m_Texture.height; y++)
				m_Texture.SetPixels(0, y, m_Texture.width, 1, m_ClearImage);

			m_TextureSize.x = m_AtlasPacker.Width;
			m_TextureSize.y = m_AtlasPacker.Height;

			m_TextureInverseSize.x = 1.0f / m_TextureSize.x;
			m_TextureInverseSize.y = 1.0f / m_TextureSize.y;

			foreach(FT_CharInfo charInfo in m_DynamicCharInfos.Values)
				charInfo.bMakeTexture = false;

			Debug.Log(string.Format("TextureResize : {0}ms", (DateTime.Now - begine).TotalMilliseconds));
		}

		// Copies each undrawn glyph image into its slot; Apply then uploads the texture once for
		// the whole pass.
		foreach(FT_CharInfo charInfo in m_DynamicCharInfos.Values)
		{
			if(charInfo.c == ' ' || charInfo.image == null || charInfo.bMakeTexture)
				continue;

			int width	= (int)charInfo.uv_rect.width;
			int height	= (int)charInfo.uv_rect.height;

			m_Texture.SetPixels((int)charInfo.uv_rect.x, 
									  (int)charInfo.uv_rect.y, 
									  width, 
									  height, 
									  charInfo.image);
			charInfo.bMakeTexture = true;
		}
		m_Texture.Apply(false, false);

		return res;
	}

	/// <summary>
	/// Builds the cache key by joining font name, style, size, character, stroke width in 26.6
	/// units and blur width.
	/// </summary>
	public static string GetCharIndex(FT_Font font, 
												char c, 
												FontStyle style,
												int fontSize,
												float strokeWidth,
												float blurWidth)
	{
		// For a font named Main, Bold, size 20, 'A', stroke 1.5 and blur 0, the key is
		// "MainBold20A960".
		return (font.Name + style + fontSize + c + ((int)(strokeWidth * 64)) + blurWidth);
	}

	/// <summary>
	/// Returns the cached glyph for this character and style, or renders it with FreeType, stores
	/// it in the cache matching the text's flags and marks the atlas dirty.
	/// </summary>
	public static FT_CharInfo GetCharInfo( FT_Text text,
												FT_Font font, 
												char c, 
												FontStyle style,
												int fontSize,
												float strokeWidth,
												float blurWidth)
	{
		// Line breaks are never rendered; callers get null.
		if(c == '\n')
		{
			Debug.LogWarning("don't use \\n");
			return null;
		}

		string index = GetCharIndex(font, c, style, fontSize, strokeWidth, blurWidth);

        // Static recycle texts read the recycle cache, other static texts the static cache, and
        // the rest the dynamic cache.
        Dictionary<string, FT_CharInfo> dic = (text.m_isStatic ? m_StaticCharInfos : m_DynamicCharInfos);
        if (text.m_isStatic)
        {
            dic = ((text.m_isRecycle) ? m_RecycleCharInfos : m_StaticCharInfos);
        }


		FT_CharInfo charInfo;
		if(!dic.TryGetValue(index, out charInfo))
		{
			if(!bDirty)
				bDirty = true;
			
			charInfo = new FT_CharInfo();
			charInfo.c = c;
			
			IntPtr face = font.Face;
			// The face is shared by all sizes, so the size must be set before every glyph load.
			font.SetFontSize(fontSize);
			
			charInfo.glyph_index = FT.FT_Get_Char_Index(face, c);
			if(!CheckErrorC(c, FT.FT_Load_Glyph(face, charInfo.glyph_index, GLYPH_LOAD_FLAGS)))
			{
				IntPtr glyph = font.FaceRec.glyph;
				
				// Bold and italic are synthesized on the loaded outline, not taken from separate
				// font faces.
				if((style & FontStyle.Bold) != 0)	FT.FT_GlyphSlot_Embolden(glyph);
				if((style & FontStyle.Italic) != 0)	FT.FT_GlyphSlot_Oblique(glyph);
				
				IntPtr glyphdesc;
				if(!CheckErrorC(c, FT.FT_Get_Glyph(glyph, out glyphdesc)))
				{
					if(strokeWidth > 0.0f)
					{
						// Stroke width is converted to 26.6 fixed point, so 1.5 pixels becomes 96;
						// StrokeBorder then replaces the glyph with its outline border.
						FT.FT_Stroker_Set(stroker, (int)(strokeWidth * 64), FT_Stroker_LineCap.FT_STROKER_LINECAP_ROUND, FT_Stroker_LineJoin.FT_STROKER_LINEJOIN_ROUND, 0);
						CheckErrorC(c, FT.FT_Glyph_StrokeBorder(ref glyphdesc, stroker, 0, 1));
					}

					// Renders the possibly stroked outline to an 8-bit antialiased bitmap,
					// replacing the glyph in place.
					if(!CheckErrorC(c, FT.FT_Glyph_To_Bitmap(ref glyphdesc, FT_Render_Mode.FT_RENDER_MODE_NORMAL, IntPtr.Zero, 1)))
					{
						FT_BitmapGlyphRec rec = (FT_BitmapGlyphRec)Marshal.PtrToStructure(glyphdesc, typeof(FT_BitmapGlyphRec));

						// The glyph advance is 16.16 fixed point, so shifting right by 16 gives
						// whole pixels.
						charInfo.nextX = (int)(rec.root.advance.x >> 16);

						if(rec.bitmap.buffer != IntPtr.Zero)
						{
							// Copies width times rows coverage bytes out of native memory before
							// the glyph is freed.
							byte[] rgb = new byte[rec.bitmap.width * rec.bitmap.rows];
							Marshal.Copy(rec.bitmap.buffer, rgb, 0, rec.bitmap.width * rec.bitmap.rows);

							if(blurWidth > 0.0f)
							{
								// Pads each side by three times the blur width, rounded up, so the
								// blur can spread; blur 1.2 gives 4, and a 10x12 bitmap becomes
								// 18x20.
								int blur = (int)Math.Ceiling(blurWidth * 3.0f);
								int width		= rec.bitmap.width + blur * 2;
								int height	= rec.bitmap.rows + blur * 2;

								float[,] values = new float[width, height];

								// Places the bitmap in the middle of a zero-filled float grid the
								// size of the padded image.
								for(int y = 0; y < height; y++)
								{
									if(y >= blur && y < height - blur)
									{
										int rgb_index = (y - blur) * rec.bitmap.width;

										for(int x = 0; x < width; x++)
										{
											if(x >= blur && x < width - blur)
											{
												int pixel_index = rgb_index + x - blur;
												values[x, y] = rgb[pixel_index];
											}
											else
											{
												values[x, y] = 0;
											}
										}
									}
									else
									{
										for(int x = 0; x < width; x++)
										{
											values[x, y] = 0;
										}
									}
								}

								// Gaussian.GaussianConvolution returns the blurred grid that is
								// then converted to colours.
								values = Gaussian.GaussianConvolution(values, blurWidth);

								charInfo.image = new Color[width * height];
								for(int y = 0; y < height; y++)
								{
									for(int x = 0; x < width; x++)
									{
										// FreeType rows run top-down and Unity pixel rows
										// bottom-up, so row y is written to row height-y-1.
										int image_index	= ((height - y - 1) * width);

										// The blurred value is capped at 255 before its use as a
										// colour table index.
										byte alpha = (byte)Math.Min(255, values[x, y]);
										charInfo.image[image_index + x] = m_ColorTable[alpha];
									}
								}

								// The rect is pushed left and down by the padding, so the blurred
								// glyph stays centred on the same pen position.
								charInfo.rect  = new Rect(rec.left - blur, 
														rec.top - rec.bitmap.rows - blur, 
														(int)width, 
														(int)height);
							}
							else
							{
								charInfo.image = new Color[rec.bitmap.width * rec.bitmap.rows];
								for(int y = 0; y < rec.bitmap.rows; y++)
								{
									// Same vertical flip as the blurred path, without padding.
									int image_index	= ((rec.bitmap.rows - y - 1) * rec.bitmap.width);
									int rgb_index = (y * rec.bitmap.width);
									for(int x = 0; x < rec.bitmap.width; x++)
									{
										charInfo.image[image_index + x] = m_ColorTable[rgb[rgb_index + x]];
									}
								}

								// x is the left bearing and y is the bottom edge relative to the
								// baseline: top minus rows.
								charInfo.rect  = new Rect(rec.left, rec.top - rec.bitmap.rows, rec.bitmap.width, rec.bitmap.rows); 
							}
						}
						else
						{
							// A glyph with no bitmap, such as a space, keeps an empty image and
							// rect; the atlas passes skip a glyph with no image, so it gets no slot.
							if(c != ' ')
								Debug.LogWarning(index);
						}

						FT.FT_Done_Glyph(glyphdesc);
					}
				}
			}

            // Stores the new entry so later calls with the same key reuse it.
            if (text.m_isRecycle)
                m_RecycleCharInfos.Add(index, charInfo);
            else if (text.m_isStatic)
                m_StaticCharInfos.Add(index, charInfo);
			else
				m_DynamicCharInfos.Add(index, charInfo);	

			return charInfo;
		}
		
		return charInfo;
	}

	/// <summary>
	/// Runs each frame from LateUpdate: initializes queued texts, packs new glyphs when dirty, then
	/// updates UVs for every text or only the queued ones.
	/// </summary>
	public static void UpdateManager()
	{
		foreach(FT_Text text in m_RefreshTexts)
		{
			if(text.Initialized == false)
			{
				text.Init();
			}
		}

		// Initializing texts above can request glyphs, so bDirty is checked only afterwards.
		if(bDirty)
		{
			// When the atlas layout changed, every dynamic text's UVs are stale, not only the
			// queued ones.
			if(MakeAtlas())
			{
				foreach(FT_Text text in m_Texts)
					text.UpdateMeshUVs();
			}
			else
			{
				foreach(FT_Text text in m_RefreshTexts)
					text.UpdateMeshUVs();
			}
			bDirty = false;
		}
		else if(m_RefreshTexts.Count > 0)
		{
			foreach(FT_Text text in m_RefreshTexts)
				text.UpdateMeshUVs();
		}

		// The queue is emptied in every case, so each text is refreshed at most once per request.
		m_RefreshTexts.Clear();
	}

	/// <summary>
	/// Registers a dynamic text once and queues it; static and recycle texts are ignored.
	/// </summary>
	public static void AddText(FT_Text text)
	{
		if(text.m_isStatic || text.m_isRecycle)
			return;

		if(m_Texts.Contains(text))
			return;

		m_Texts.Add(text);
		RefreshText(text);
	}

	/// <summary>
	/// Queues a registered dynamic text for UV update in the next UpdateManager; unregistered,
	/// static or recycle texts are ignored.
	/// </summary>
	public static void RefreshText(FT_Text text)
	{
		if(text.m_isStatic || text.m_isRecycle)
			return;

		if(!m_Texts.Contains(text))
			return;

		if(m_RefreshTexts.Contains(text))
			return;
		
		m_RefreshTexts.Add(text);
	}

	/// <summary>
	/// Unregisters a text and drops any queued refresh; does nothing for a text that was not
	/// registered.
	/// </summary>
	public static void RemoveText(FT_Text text)
	{
		if(!m_Texts.Remove(text))
			return;

		m_RefreshTexts.Remove(text); 
	}

	static void ClearCache()
	{
		Debug.Log("FT_Manager:ClearCache : " + m_DynamicCharInfos.Count);
		m_DynamicCharInfos.Clear();
	}

	public static void RefreshCache()
	{
		RefreshCache(true);
	}

	/// <summary>
	/// Rebuilds the dynamic glyph cache from the glyphs current texts use, empties the packer and
	/// wipes the atlas texture, leaving MakeAtlas to pack and draw them on the next update.
	/// </summary>
	static void RefreshCache(bool bApplyTexture)
	{
		// Increments InitIndex on every rebuild.
		m_InitIndex++;

        DateTime begine = DateTime.Now;
        Dictionary<string, FT_CharInfo> char_dic = new Dictionary<string, FT_CharInfo>();
        if (m_AtlasPacker != null) m_AtlasPacker.Clear();
        // Texts are initialized first so their glyphs are in the cache before the lookups below.
        foreach (FT_Text text in m_Texts) { if (text.Initialized == false) { text.Init(); } }
        
        foreach (FT_Text text in m_Texts)
        {            
            FT_Font font = GetFont(text.m_RuntimeLanguageData.m_font);

            char c;
            string text_str = text.m_SettedText;
            for (int i = 0; i < text_str.Length; i++)
            {
                c = text_str[i];

                if (c == '\n')
                {
                    continue;
                }

                // Each character may use up to three cache entries: outline, shadow and body, each
                // keyed by its own width and blur.
                if (text.m_RuntimeLanguageData.m_useOutline)
                {
                    string index = GetCharIndex(font,
                                                c, 
                                                text.m_RuntimeLanguageData.m_fontStyle, 
                                                text.m_RuntimeLanguageData.m_fontSize, 
                                                text.m_RuntimeLanguageData.m_OutlineWidth, 
                                                text.m_RuntimeLanguageData.m_OutlineBlurWidth);

                    if (!char_dic.ContainsKey(index))
                    {
                        FT_CharInfo charInfo;
                        // Every glyph a text shows is expected in the dynamic cache already; a
                        // missing one is logged and ends the rebuild early.
                        if (!m_DynamicCharInfos.TryGetValue(index, out charInfo))
                        {
                            Debug.LogError("RefreshCache Error : " + index);
                            return;
                        }

                        // Marked undrawn so MakeAtlas packs it into the emptied packer and draws
                        // it again.
                        charInfo.bMakeTexture = false;
                        char_dic.Add(index, charInfo);
                    }
                }

                if (text.m_RuntimeLanguageData.m_useShadow)
                {
                    string index = GetCharIndex(font,
                                                c,
                                                text.m_RuntimeLanguageData.m_fontStyle,
                                                text.m_RuntimeLanguageData.m_fontSize,
                                                text.m_RuntimeLanguageData.m_ShadowWidth,
                                                text.m_RuntimeLanguageData.m_ShadowBlurWidth);

                    if (!char_dic.ContainsKey(index))
                    {
                        FT_CharInfo charInfo;
                        if (!m_DynamicCharInfos.TryGetValue(index, out charInfo))
                        {
                            Debug.LogError("RefreshCache Error : " + index);
                            return;
                        }

                        charInfo.bMakeTexture = false;
                        char_dic.Add(index, charInfo);
                    }
                }

                {
                    string index = GetCharIndex(font,
                                                c,
                                                text.m_RuntimeLanguageData.m_fontStyle,
                                                text.m_RuntimeLanguageData.m_fontSize,
                                                text.m_RuntimeLanguageData.m_TextWidth,
                                                text.m_RuntimeLanguageData.m_TextBlurWidth);

                    if (!char_dic.ContainsKey(index))
                    {
                        FT_CharInfo charInfo;
                        if (!m_DynamicCharInfos.TryGetValue(index, out charInfo))
                        {
                            Debug.LogError("text.m_isStatic : " + text.m_isStatic);
                            Debug.LogError("text.m_isRecycle : " + text.m_isRecycle);
                            Debug.LogError("m_Texts : " + text.m_SettedText);
                            Debug.LogError("m_Texts.name : " + text.name);
                            Debug.LogError("RefreshCache Error : " + index);
                            return;
                        }

                        charInfo.bMakeTexture = false;
                        char_dic.Add(index, charInfo);
                    }
                }
            }
        }

        // Replacing the cache drops glyphs no current text uses, which frees their atlas space.
        m_DynamicCharInfos = char_dic;

		if(m_AtlasPacker.Width != m_Texture.width || m_AtlasPacker.Height != m_Texture.height)
		{
			m_Texture.Resize(m_AtlasPacker.Width, m_AtlasPacker.Height);
		}

		for(int y = 0; y < m_Texture.height; y++)
			m_Texture.SetPixels(0, y, m_Texture.width, 1, m_ClearImage);

		// MakeAtlas passes false because it uploads the texture itself after drawing.
		if(bApplyTexture)
		{
			m_Texture.Apply(false, false);
		}

		m_TextureSize.x = m_Texture.width;
		m_TextureSize.y = m_Texture.height;

		m_TextureInverseSize.x = 1.0f / m_TextureSize.x;
		m_TextureInverseSize.y = 1.0f / m_TextureSize.y;

		// Makes the next UpdateManager run MakeAtlas even if no new glyph was created.
		bDirty = true;

		Debug.Log(string.Format("FT_Manager:RefreshCache Done : {0}ms", (DateTime.Now - begine).TotalMilliseconds));
	}

	/// <summary>
	/// White with zero alpha, the colour used to fill m_ClearImage.
	/// </summary>
	static readonly Color clearColor = new Color(1.0f, 1.0f, 1.0f, 0.0f);

	/// <summary>
	/// Unregisters all dynamic texts and empties the dynamic packer and glyph cache; texture pixels
	/// are left as they are.
	/// </summary>
	public static void ClearTexts()
	{
		Debug.Log("ClearTexts()");
		m_Texts.Clear();
		m_AtlasPacker.Clear();
		ClearCache();
	}

	/// <summary>
	/// Starts at 1 and grows by one with each RefreshCache.
	/// </summary>
	static int m_InitIndex		= 1;
	public static int InitIndex{ get{ return m_InitIndex; } }

	/// <summary>
	/// Starts FreeType, picks the language data, sets up both atlas textures at their packers'
	/// sizes, then loads recycle prefabs; IsAwake turns true only at the end.
	/// </summary>
	protected override void DoAwake ()
	{
		Init();

		BRIVONOR.LocalizeType language = Language;
		// Matches on the language field; null when no entry matches.
		m_LanguageData = Array.Find(m_LanguageSpecificDatas, data => data.language == language);

		if(null == m_LanguageData)
		{
			m_LanguageData = m_DefaultLanguageData;
		}

		Debug.Log("FT_Manager.Awake : " + m_LanguageData.font.name);
        
		m_Material = m_DefaultMaterial;
		m_Texture = m_Material.mainTexture as Texture2D;

		// Sized to the dynamic packer's maximum width, 1024, which also covers the static atlas at
		// either of its sizes.
		m_ClearImage = new Color[m_AtlasPacker.MaxWidth];
		for(int i = 0; i < m_ClearImage.Length; i++)
			m_ClearImage[i] = clearColor;

		// The material's texture is resized to the packer's starting size, wiped and uploaded
		// before any glyph is drawn.
		m_Texture.Resize(m_AtlasPacker.Width, m_AtlasPacker.Height);
		for(int y = 0; y < m_Texture.height; y++)
			m_Texture.SetPixels(0, y, m_Texture.width, 1, m_ClearImage);
		
		m_Texture.Apply(false, false);

		m_TextureSize.x = m_Texture.width;
		m_TextureSize.y = m_Texture.height;

		m_TextureInverseSize.x = 1.0f / m_TextureSize.x;
		m_TextureInverseSize.y = 1.0f / m_TextureSize.y;
		

		m_StaticMaterial = m_DefaultStaticMaterial;
		m_StaticTexture = m_StaticMaterial.mainTexture as Texture2D;

		m_StaticTexture.Resize(m_StaticAtlasPacker.Width, m_StaticAtlasPacker.Height);
		for(int y = 0; y < m_StaticTexture.height; y++)
			m_StaticTexture.SetPixels(0, y, m_StaticTexture.width, 1, m_ClearImage);

		m_StaticTexture.Apply(false, false);

		m_StaticTextureSize.x = m_StaticTexture.width;
		m_StaticTextureSize.y = m_StaticTexture.height;

		m_StaticTextureInverseSize.x = 1.0f / m_StaticTextureSize.x;
		m_StaticTextureInverseSize.y = 1.0f / m_StaticTextureSize.y;


        // Recycle containers are created after the atlases exist.
        LoadRecyclePrefab();
        bAwake = true;
	}
	
	/// <summary>
	/// Once per frame, after Update, so text changes made this frame are in the atlas before
	/// rendering.
	/// </summary>
	void LateUpdate()
	{
		UpdateManager();
	}

	/// <summary>
	/// Resets the static atlas so a later awake redraws static glyphs, and destroys the recycle
	/// containers; the dynamic caches are kept.
	/// </summary>
	protected override void DoOnDestroy()
	{
		bAwake = false;
		m_DefaultMaterial = null;
		m_DefaultStaticMaterial = null;

		if( m_StaticAtlasPacker != null )
			m_StaticAtlasPacker.Clear();
		// The emptied static atlas needs every cached static glyph packed and drawn again.
		foreach(FT_CharInfo charInfo in m_StaticCharInfos.Values)
			charInfo.bMakeTexture = false;
		m_StaticTexts.Clear();



        // Entries point at components on containers destroyed just below.
        m_dctRecycle.Clear();

        for (int i = 0, max = m_lstRecycleObject.Count; i < max; ++i)
            Destroy(m_lstRecycleObject[i]);
        m_lstRecycleObject.Clear();
    }
    /// <summary>
    /// Loads a prefab by name from the recycle font folder through LocalizeManager, logging a
    /// warning when none is found.
    /// </summary>
    GameObject PrefabLoad(string name)
    {
        GameObject res = LocalizeManager.PrefabLoad(PREFAB_RESOURCE_PATH + "/" + name);

        if (res == null)
        {
            Debug.LogWarning("** PrefabLoad : invalid prefab " + name);
        }

        return res;
    }
    /// <summary>
    /// Instantiates one inactive container per configured recycle type under this object and
    /// indexes its FT_Recycle by type.
    /// </summary>
    void LoadRecyclePrefab()
    {
        GameObject GO_Obj;
        GameObject GO_Container;
        foreach (RecycleType type in m_RecycleType)
        {
            // The prefab name is the enum name plus the suffix, for example "S20T240_Recycle".
            string preafbname = string.Format("{0}{1}", type.ToString(), RECYCLETEXT_TAIL);
            GO_Obj = PrefabLoad(preafbname);

            GO_Container = Instantiate(GO_Obj) as GameObject;
            GO_Container.transform.parent = gameObject.transform;
            // Containers start inactive.
            GO_Container.active = false;
            m_dctRecycle.Add(type, GO_Container.GetComponent<FT_Recycle>());
            m_lstRecycleObject.Add(GO_Container);
            GO_Obj = null;
        }
    }
}
