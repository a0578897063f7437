// The test scenes a developer drives through their OnGUI buttons: Main (a static text and a
// recycled text) and MainScript (the popup control's chip popup). Each test builds the objects the
// scene and its prefabs held and presses the buttons through the immediate-mode GUI.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BRIVONOR;
using UnityEngine;
using Xunit;

public class GuiTestSceneTests : EngineTest
{
	static GameObject Node(string name, Transform parent = null)
	{
		var go = new GameObject(name) { active = false };
		if (parent != null)
			go.transform.parent = parent;
		return go;
	}

	/// <summary>
	/// A component as the editor added it: sprites and texts are drawn with a renderer.
	/// </summary>
	static Component Add(Type type, string name, Transform parent)
	{
		GameObject go = Node(name, parent);
		if (typeof(SpriteRoot).IsAssignableFrom(type) || type == typeof(FT_Text))
		{
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Sprite")) { name = name };
		}
		Component c = go.AddComponent(type);
		if (c is FT_Text text)
			text.m_LanguageData = new FT_Text.LanguageSpecificData { m_fontSize = 20 };
		return c;
	}

	static T Add<T>(string name, Transform parent = null) where T : Component
	{
		return (T)Add(typeof(T), name, parent);
	}

	internal static void Camera()
	{
		var camera = Node("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>().orthographic = true;
		camera.AddComponent<EZCamera>();
		camera.active = true;
	}

	/// <summary>
	/// The scene's FT_Manager with a DejaVu font; its recycle type S200 comes from the prefab
	/// "S200_Recycle" (a recycle source text), cloned when the manager wakes.
	/// </summary>
	static void TextManager()
	{
		var font = new TextAsset(File.ReadAllBytes("/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf")) { name = "DejaVuSans" };
		var manager = Node("FT_Manager").AddComponent<FT_Manager>();
		manager.m_DefaultLanguageData = new FT_Manager.LanguageSpecificData { font = font, language = LocalizeType.English };
		manager.m_LanguageSpecificDatas = new FT_Manager.LanguageSpecificData[0];
		manager.m_DefaultMaterial = new Material(Shader.Find("FreeType/FT Shader")) { mainTexture = new Texture2D(2, 2) };
		manager.m_DefaultStaticMaterial = new Material(Shader.Find("FreeType/FT Shader")) { mainTexture = new Texture2D(2, 2) };
		manager.m_RecycleType = new[] { FT_Manager.RecycleType.S200 };

		var source = Add<FT_Text>("S200_Recycle", null);
		source.m_InitialText = "";
		source.m_isRecycle = true;
		source.gameObject.AddComponent<FT_Static>();
		source.gameObject.AddComponent<FT_Recycle>();
		UnityEngine.Resources.Prefabs["_Prefabs/RecycleFont/S200_Recycle"] = source.gameObject;
		// A prefab's clone wakes as it is made: the prefab is live only while the manager wakes.
		source.gameObject.active = true;
		manager.gameObject.active = true;
		source.gameObject.active = false;
		// The glyph cache is static and outlives the previous test's manager and atlas texture.
		FT_Manager.ClearTexts();
	}

	[Fact]
	public void MainSceneMakesItsStaticTextAndItsButtonSetsTheRecycleText()
	{
		Camera();
		TextManager();
		var main = Node("Main").AddComponent<Main>();
		main.m_ftString = Add<FT_Text>("string", main.transform);
		main.m_ftString.m_InitialText = "FT_Text";
		main.m_ftStatic = Add<FT_Text>("static", main.transform);
		main.m_ftStatic.gameObject.AddComponent<FT_Static>().text_id = "UITEXT_CANCEL";
		FT_Text recycle = Add<FT_Text>("recycle", main.transform);
		recycle.m_InitialText = "";
		recycle.gameObject.AddComponent<FT_Static>();
		main.m_ftRecycle = recycle.gameObject.AddComponent<FT_Recycle>();
		main.m_strRecycle = "Recycle 123";
		main.gameObject.SetActiveRecursively(true);
		Host.Step();

		string cancel = Singleton<ClientStringData>.Instance.GetString("UITEXT_CANCEL");
		Assert.Equal(cancel, main.m_ftStatic.m_SettedText);
		Assert.True(main.m_ftStatic.m_isStatic);
		Assert.Contains("Show Recycle", GUI.Drawn);

		GUI.Press("Show Recycle");
		Host.Step();
		Assert.Equal("Recycle 123", recycle.m_SettedText);
		// One quad a visible character, its UVs from the recycle type's glyphs.
		Assert.Equal(10 * 4, recycle.Mesh.vertexCount);
		Assert.Equal(10 * 4, recycle.Mesh.uv.Length);
		Assert.DoesNotContain(Logs, l => l.type == LogType.Error || l.type == LogType.Exception);
	}

	/// <summary>
	/// The popup background prefab: the common, small, chip and purchase backgrounds, each with its
	/// EZAnimate; the chip background's title and close button for each orientation.
	/// </summary>
	internal static GameObject BackgroundPrefab()
	{
		var background = Add<PopupBackground>("PopupBackground", null);
		Transform t = background.transform;
		background.m_PopupBlock = Node("block", t);
		GameObject Part(string name)
		{
			var part = Add<PopupBackgroundBase>(name, t);
			part.gameObject.AddComponent<EZAnimate>();
			part.m_landTitleBar = Node("landTitleBar", part.transform);
			part.m_landTitleImg = Add<PackedSprite>("landTitle", part.m_landTitleBar.transform);
			part.m_portTitleBar = Node("portTitleBar", part.transform);
			part.m_portTitleImg = Add<PackedSprite>("portTitle", part.m_portTitleBar.transform);
			part.m_landCloseBtn = Add<UIButton>("landClose", part.transform);
			part.m_portCloseBtn = Add<UIButton>("portClose", part.transform);
			return part.gameObject;
		}
		background.m_Popup = Part("popup");
		background.m_Popup_small = Part("small");
		background.m_Popup_chip = Part("chip");
		background.m_Popup_purchase_music = Part("purchaseMusic");
		background.m_Popup_purchase_alert = Part("purchaseAlert");
		return background.gameObject;
	}

	/// <summary>
	/// Each landscape/portrait control array (m_LP_...) of a popup holds one control for each
	/// layout, under the layout's object.
	/// </summary>
	internal static void LandscapeAndPortrait(Component popup, GameObject landscape, GameObject portrait)
	{
		foreach (FieldInfo f in popup.GetType().GetFields().Where(f => f.Name.StartsWith("m_LP_")))
		{
			Type type = f.FieldType.GetElementType();
			Array controls = Array.CreateInstance(type, 2);
			controls.SetValue(Add(type, f.Name, landscape.transform), 0);
			controls.SetValue(Add(type, f.Name, portrait.transform), 1);
			f.SetValue(popup, controls);
		}
	}

	/// <summary>
	/// The chip popup prefab: each of its landscape/portrait control arrays holds one control for
	/// each layout; no default chips, so its lists stay empty.
	/// </summary>
	internal static PopupChip ChipPrefab()
	{
		var chip = Add<PopupChip>("PopupChip", null);
		chip.m_objLandscape = Node("landscape", chip.transform);
		chip.m_objPortrait = Node("portrait", chip.transform);
		chip.m_objPool = Node("pool", chip.transform);
		LandscapeAndPortrait(chip, chip.m_objLandscape, chip.m_objPortrait);
		return chip;
	}

	[Fact]
	public void MainScriptSceneOpensTheChipPopupFromItsButton()
	{
		Camera();
		// The player has seen the chip tutorial (a saved setting; a test before may have removed
		// the save folder).
		Directory.CreateDirectory(Application.persistentDataPath);
		GlobalData.Instance.ShowChipTutorial = true;
		GlobalData.Instance.ChipActiveSelected = GlobalEnum.CHIP.None;
		GlobalData.Instance.ChipPassiveSelected = GlobalEnum.CHIP.None;
		GlobalData.Instance.ChipPatternSelected = GlobalEnum.CHIP.None;
		Singleton<NetworkData>.Instance.GEM = 35;
		UnityEngine.Resources.Prefabs["_Prefabs/_POPUP/PopupBackground"] = BackgroundPrefab();
		UnityEngine.Resources.Prefabs["_Prefabs/_POPUP/PopupChip"] = ChipPrefab().gameObject;

		var control = Node("PopupControl").AddComponent<PopupControl>();
		control.m_PopupBackgroundPrefabName = "PopupBackground";
		control.m_PopupContents = new[] { new PopupControl.PopupContents { Kind = PopupControl.Kind.Chip, ContentPrefabName = "PopupChip", useCloseButton = true } };
		var main = Node("MainScript").AddComponent<MainScript>();
		main.m_popupControl = control;
		control.gameObject.active = true;
		main.gameObject.active = true;
		Host.Step();
		Assert.Equal(0, control.GetNumOpenPopupList());

		GUI.Press("Load");
		Host.RunFrames(2);
		Assert.Equal(1, control.GetNumOpenPopupList());
		PopupChip chip = UnityEngine.Object.FindObjectOfType<PopupChip>();
		Assert.NotNull(chip);
		Assert.Same(control.transform, chip.transform.parent.parent.parent);
		// The player's gems and the cost of no chips, in the layout of the display's orientation.
		Assert.Contains("35", chip.m_LP_txtMyMoney.Select(t => t.m_SettedText));
		Assert.Contains("0", chip.m_LP_txtCost.Select(t => t.m_SettedText));
		Assert.DoesNotContain(Logs, l => l.type == LogType.Exception);
	}
}
