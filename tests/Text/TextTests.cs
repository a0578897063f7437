using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using BRIVONOR;
using UnityEngine;
using Xunit;

/// <summary>
/// The FreeType text stack on the engine stand-in: the scene's camera and FT_Manager with a DejaVu
/// font as the language font (as the inspector sets it); texts are laid out when set and their
/// glyphs drawn into the atlas in FT_Manager's LateUpdate.
/// </summary>
public class TextTests : EngineTest
{
	static readonly TextAsset s_DejaVu = Font("/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf");
	// DejaVu has no Hangul: a few glyphs of a Korean font (see BaekmukDotum-Hangul.txt).
	static readonly TextAsset s_Hangul = Font(Path.Combine(Here(), "BaekmukDotum-Hangul.ttf"));

	static string Here([CallerFilePath] string path = "") { return Path.GetDirectoryName(path); }

	static TextAsset Font(string path)
	{
		return new TextAsset(File.ReadAllBytes(path)) { name = Path.GetFileNameWithoutExtension(path) };
	}

	public TextTests()
	{
		Screen.SetResolution(640, 960, false);
		var camera = new GameObject("Main Camera") { tag = "MainCamera" };
		camera.AddComponent<Camera>().orthographic = true;
		camera.AddComponent<EZCamera>();

		var go = new GameObject("FT_Manager") { active = false };
		var manager = go.AddComponent<FT_Manager>();
		manager.m_DefaultLanguageData = new FT_Manager.LanguageSpecificData { font = s_DejaVu, language = LocalizeType.English };
		manager.m_LanguageSpecificDatas = new FT_Manager.LanguageSpecificData[0];
		manager.m_DefaultMaterial = new Material(Shader.Find("FreeType/FT Shader")) { mainTexture = new Texture2D(2, 2) };
		manager.m_DefaultStaticMaterial = new Material(Shader.Find("FreeType/FT Shader")) { mainTexture = new Texture2D(2, 2) };
		go.active = true;
		// The glyph cache is static and outlives the previous test's manager and atlas texture.
		FT_Manager.ClearTexts();
		Host.Step();
	}

	static GameObject TextObject(string name)
	{
		var go = new GameObject(name) { active = false };
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>().sharedMaterial = FT_Manager.Material;
		return go;
	}

	static FT_Text MakeText(string text, float maxWidth = 0f, TextAsset font = null, int fontSize = 20)
	{
		var go = TextObject("text");
		var ft = go.AddComponent<FT_Text>();
		ft.m_LanguageData = new FT_Text.LanguageSpecificData { m_fontSize = fontSize, m_maxWidth = maxWidth };
		if (font != null)
			ft.m_LanguageData.m_font = font;
		ft.m_InitialText = text;
		go.active = true;
		return ft;
	}

	/// <summary>A text with FT_Static, made static by MakeStaticText on its root as a screen does.</summary>
	static FT_Text StaticText(string id)
	{
		var go = TextObject(id);
		var ft = go.AddComponent<FT_Text>();
		ft.m_LanguageData = new FT_Text.LanguageSpecificData { m_fontSize = 20 };
		go.AddComponent<FT_Static>().text_id = id;
		go.active = true;
		FT_Manager.MakeStaticText(go);
		return ft;
	}

	/// <summary>
	/// The recycle source a prefab such as "S18T140_Recycle" holds (a static text with the type's
	/// settings), registered for its type.
	/// </summary>
	static void RecycleSource(FT_Manager.RecycleType type, FT_Text.LanguageSpecificData data)
	{
		var source = TextObject(type + "_Recycle");
		var sourceText = source.AddComponent<FT_Text>();
		sourceText.m_LanguageData = data;
		sourceText.m_InitialText = "";
		sourceText.m_isRecycle = true;
		source.AddComponent<FT_Static>();
		var recycle = source.AddComponent<FT_Recycle>();
		source.active = true;
		source.active = false;
		FT_Manager.m_dctRecycle[type] = recycle;
	}

	/// <summary>A text that takes its glyphs from a recycle source, with the prefab's own text.</summary>
	static FT_Recycle RecycleTarget(string name, int fontSize, string initialText)
	{
		var go = TextObject(name);
		var text = go.AddComponent<FT_Text>();
		text.m_LanguageData = new FT_Text.LanguageSpecificData { m_fontSize = fontSize };
		text.m_InitialText = initialText;
		go.AddComponent<FT_Static>();
		var recycle = go.AddComponent<FT_Recycle>();
		go.active = true;
		return recycle;
	}

	/// <summary>
	/// A music tile's title: its recycle source (S20T240) truncates at 240 pixels, and the pooled
	/// tile gets its title before its first Start, with the prefab's text still in m_InitialText.
	/// </summary>
	static FT_Text RecycledTitle(string title)
	{
		RecycleSource(FT_Manager.RecycleType.S20T240, new FT_Text.LanguageSpecificData { m_fontSize = 20, m_maxWidth = 240f, m_useTruncate = true, m_truncateText = "..." });
		FT_Recycle recycle = RecycleTarget("title", 20, "Title");
		recycle.SetText(FT_Manager.RecycleType.S20T240, title);
		FT_Manager.m_dctRecycle.Clear();
		return recycle.GetComponent<FT_Text>();
	}

	static int GlyphPixels()
	{
		return FT_Manager.Texture.GetPixels().Count(c => c.a > 0f);
	}

	void NoErrors()
	{
		Assert.DoesNotContain(Logs, l => l.type == LogType.Error || l.type == LogType.Exception);
	}

	[Fact]
	public void TextGetsOneQuadPerVisibleGlyphAndItsGlyphsInTheAtlas()
	{
		var hello = MakeText("Hello");
		Host.Step();

		Assert.Equal(5 * 4, hello.Mesh.vertexCount);
		Assert.Equal(5 * 6, hello.Mesh.triangles.Length);
		int pixels = GlyphPixels();
		Assert.True(pixels > 100);

		// The space has no quad; the new glyphs (",wrd") are added to the atlas.
		var longer = MakeText("Hello, world");
		Host.Step();
		Assert.Equal(11 * 4, longer.Mesh.vertexCount);
		Assert.True(longer.GetVerticesWidth() > hello.GetVerticesWidth() + 40f);
		Assert.True(GlyphPixels() > pixels);
		NoErrors();
	}

	[Fact]
	public void TextWiderThanMaxWidthWrapsToASecondLine()
	{
		var oneLine = MakeText("Hello Hello");
		var wrapped = MakeText("Hello Hello", 70f);
		Host.Step();

		Assert.Equal(1, oneLine.LineCount);
		Assert.Equal(2, wrapped.LineCount);
		Assert.Equal(10 * 4, wrapped.Mesh.vertexCount);
		Assert.True(wrapped.GetVerticesWidth() < 70f);
		Assert.True(wrapped.GetVerticesHeight() > 15f);
		NoErrors();
	}

	[Fact]
	public void TruncatedTextIsShownWholeAgainWhenItsMaxWidthIsRaised()
	{
		var go = TextObject("truncated");
		var ft = go.AddComponent<FT_Text>();
		ft.m_LanguageData = new FT_Text.LanguageSpecificData { m_fontSize = 20, m_maxWidth = 70f, m_useTruncate = true };
		ft.m_InitialText = "Hello Hello";
		go.active = true;
		Host.Step();
		Assert.EndsWith("...", ft.m_SettedText);

		ft.SetMaxWidth(500f);
		Host.Step();
		Assert.Equal("Hello Hello", ft.m_SettedText);
		Assert.Equal(10 * 4, ft.Mesh.vertexCount);
	}

	[Fact]
	public void RightAlignedLinesEndAtTheSameEdge()
	{
		var go = TextObject("right");
		var ft = go.AddComponent<FT_Text>();
		ft.m_LanguageData = new FT_Text.LanguageSpecificData { m_fontSize = 20 };
		ft.m_alignment = TextAlignment.Right;
		ft.m_InitialText = "Hello\nHi";
		go.active = true;
		Host.Step();

		// The right edge of "o", the first line's last quad, and of "i", the second line's.
		Vector3[] v = ft.Vertices;
		Assert.Equal(v[4 * 4 + 1].x, v[v.Length - 3].x);
	}

	[Fact]
	public void KoreanTextInItsOwnFontIsDrawnFromThatFontAlsoAfterTheCacheIsRebuilt()
	{
		var korean = MakeText("안녕하세요", 0f, s_Hangul);
		Host.Step();

		// The runtime copy of the language data keeps the text's font.
		Assert.Same(s_Hangul, korean.m_RuntimeLanguageData.m_font);
		Assert.Equal(5 * 4, korean.Mesh.vertexCount);
		Assert.True(GlyphPixels() > 100);

		// RefreshCache rebuilds the atlas from the glyphs the texts use, under their fonts.
		FT_Manager.RefreshCache();
		Assert.Equal(0, GlyphPixels());
		Host.Step();
		Assert.True(GlyphPixels() > 100);
		Assert.Equal(5 * 4, korean.Mesh.vertexCount);
		NoErrors();
	}

	[Fact]
	public void StringTextShowsTheTableTextForItsId()
	{
		var go = TextObject("label");
		var ft = go.AddComponent<FT_Text>();
		ft.m_LanguageData = new FT_Text.LanguageSpecificData { m_fontSize = 20 };
		go.AddComponent<FT_String>().text_id = "UITEXT_CANCEL";
		go.active = true;
		Host.Step();

		string text = Singleton<ClientStringData>.Instance.GetString("UITEXT_CANCEL");
		Assert.False(string.IsNullOrEmpty(text));
		Assert.NotEqual("UITEXT_CANCEL", text);
		Assert.Equal(text, ft.m_SettedText);
		Assert.Equal(text.Count(c => c != ' ') * 4, ft.Mesh.vertexCount);
		NoErrors();
	}

	[Fact]
	public void EZTextShowsTheTableTextForItsIdAtItsOwnSize()
	{
		var go = TextObject("ez label");
		var ez = go.AddComponent<EZText>();
		ez.m_LanguageSpecificDatas = new EZText.LanguageSpecificData[0];
		ez.m_DefaultLanguageData = new EZText.LanguageSpecificData { m_fontSize = 30, m_fontStyle = FontStyle.Normal };
		ez.text_id = "UITEXT_CANCEL";
		go.active = true;
		var plain = MakeText("取消", fontSize: 30);
		Host.Step();

		var ft = go.GetComponent<FT_Text>();
		Assert.Equal("取消", ft.m_SettedText);
		Assert.Equal(2 * 4, ft.Mesh.vertexCount);
		Assert.Equal(plain.GetVerticesWidth(), ft.GetVerticesWidth());
	}

	[Fact]
	public void RecycledTextIsLaidOutWithItsRecycleTypesSettings()
	{
		// The recycle source the prefab "S18T140_Recycle" holds: an 18-pixel static text.
		RecycleSource(FT_Manager.RecycleType.S18T140, new FT_Text.LanguageSpecificData { m_fontSize = 18 });
		FT_Recycle level = RecycleTarget("level", 30, "");
		FT_Text text = level.GetComponent<FT_Text>();
		var plain = MakeText("Lv.12", fontSize: 18);
		Host.Step();

		level.SetText(FT_Manager.RecycleType.S18T140, "Lv.12");
		Host.Step();

		Assert.Equal(5 * 4, text.Mesh.vertexCount);
		Assert.Equal(5 * 4, text.Mesh.uv.Length);
		Assert.Equal(plain.GetVerticesWidth(), text.GetVerticesWidth());
		FT_Manager.m_dctRecycle.Clear();
		NoErrors();
	}

	[Fact]
	public void RecycledTitleSetBeforeTheTilesFirstStartIsKept()
	{
		FT_Text title = RecycledTitle("Song");
		Host.Step();

		Assert.Equal("Song", title.m_SettedText);
		Assert.Equal(4 * 4, title.Mesh.vertexCount);
		NoErrors();
	}

	[Fact]
	public void RefreshCacheRebuildsTheDynamicAtlasBesideStaticAndRecycledTexts()
	{
		StaticText("UITEXT_CANCEL");
		RecycledTitle("Song");
		var hello = MakeText("Hello");
		Host.Step();

		// A screen's deactivation rebuilds the dynamic atlas from the dynamic texts alone.
		FT_Manager.RefreshCache();
		Assert.Equal(0, GlyphPixels());
		Host.Step();
		Assert.True(GlyphPixels() > 100);
		Assert.Equal(5 * 4, hello.Mesh.uv.Length);
		NoErrors();
	}

	[Fact]
	public void StaticGlyphsKeepTheirAtlasSlotsWhenALaterRootMakesItsStaticTexts()
	{
		FT_Text cancel = StaticText("UITEXT_CANCEL");
		Vector2[] uvs = cancel.Mesh.uv;

		// Each screen makes the static texts under its own root at its start.
		FT_Text ok = StaticText("UITEXT_OK");
		Assert.Equal(uvs, cancel.Mesh.uv);
		Assert.Equal(2 * 4, ok.Mesh.uv.Length);
		NoErrors();
	}

	[Fact]
	public void ADestroyedStaticTextIsNotLaidOutAgainWhenTheAtlasGrows()
	{
		Object.Destroy(StaticText("UITEXT_CANCEL").gameObject);
		Host.Step();

		// Glyphs this large outgrow the first atlas size, so every registered text gets new UVs.
		var big = MakeText("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz", fontSize: 60);
		Host.Step();
		Assert.Equal(52 * 4, big.Mesh.uv.Length);
		NoErrors();
	}

	[Fact]
	public void StringTableAnswersEnumValuesByTypeAndMemberNameInTheTextLanguage()
	{
		// GlobalData.GetString(object) asks this table (Contains, then GetString).
		var table = Singleton<ClientStringData>.Instance;
		Assert.True(table.Contains(StringDataEnum.UITEXT.OK));
		Assert.Equal("确定", table.GetString(StringDataEnum.UITEXT.OK));
		Assert.Equal("我的专辑", table.GetString("MainMenus_MUSICLIST_MyAlbum_NAVITEXT"));
		Assert.Equal("“A”已在该专辑中。", string.Format(table.GetString(StringDataEnum.AlertMsg.MYALBUM_ADD_ALREADY), "A"));
		Assert.False(table.Contains("UITEXT_NO_SUCH_KEY"));
	}

	[Fact]
	public void LocalizeManagerSwapsAMaterialForTheTextLanguagesOwn()
	{
		var shader = Shader.Find("Unlit/Transparent");
		var simplified = new Material(shader) { name = "Result_Title" };
		var traditional = new Material(shader) { name = "Result_Title" };
		var manager = new GameObject("LocalizeManager").AddComponent<LocalizeManager>();
		manager.m_LocalizeMaterials = new[]
		{
			new LocalizeManager.MaterialPack { materials = new[] { simplified } },
			new LocalizeManager.MaterialPack { materials = new[] { traditional } },
		};

		var material = new Material(shader) { name = "Result_Title" };
		var back = new Material(shader) { name = "Result_Back" };
		var other = back;
		LocalizeManager.Ptr.GetLocalizeMaterial(ref material);
		LocalizeManager.Ptr.GetLocalizeMaterial(ref other);

		// The text language is Simplified Chinese (FT_Manager.Language).
		Assert.Same(simplified, material);
		Assert.Same(back, other);
	}
}
