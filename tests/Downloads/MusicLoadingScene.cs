// The main scene's song-loading card as the scene held it (it is not written): GUI_Main with its
// popup control (the alert), navigator, input block and splash, and its MusicLoading with both
// layouts' controls; the application object with its scene list and the main camera. The song
// is the server stand-in's catalogue entry, whose data the sample downloads hold.
using System.Collections.Generic;
using ServerStandIn;
using UnityEngine;

public class MusicLoadingScene
{
	/// A download or load bar; the test reads each part it was set to show.
	public class Gauge : SimpleSprite
	{
		public readonly List<float> Shown = new List<float>();

		public override void UpdateUVs()
		{
			base.UpdateUVs();
			if (Shown.Count == 0 || Shown[Shown.Count - 1] != m_truncateRight)
				Shown.Add(m_truncateRight);
		}
	}

	public MusicLoading loading;

	static T Add<T>(string name, Component parent = null) where T : Component
	{
		return StoreScene.Add<T>(name, parent);
	}

	static FT_Text Text(string name, Component parent)
	{
		return StoreScene.Text(name, parent);
	}

	/// The alert popup in the popup background's frame (their prefabs under _Prefabs/_POPUP).
	static PopupControl Popups(GUI_Main main)
	{
		PopupAlert alert = StoreScene.BackgroundAndAlert();
		Resources.Prefabs["_Prefabs/_POPUP/Alert"] = alert.gameObject;

		var control = Add<PopupControl>("PopupControl", main);
		control.m_PopupBackgroundPrefabName = "PopupBackground";
		control.m_PopupContents = new[] { new PopupControl.PopupContents { Kind = PopupControl.Kind.Alert, ContentPrefabName = "Alert" } };
		return control;
	}

	/// The card: index 0 the portrait layout, 1 the landscape one.
	public static MusicLoading Card(GUI_Main main)
	{
		var card = Add<MusicLoading>("MusicLoading", main);
		card.m_PortraitObj = Add<Transform>("Portrait", card).gameObject;
		card.m_LandscapeObj = Add<Transform>("Landscape", card).gameObject;
		var layouts = new[] { card.m_PortraitObj.transform, card.m_LandscapeObj.transform };
		for (int i = 0; i < 2; ++i)
		{
			Transform l = layouts[i];
			card.m_BI[i] = Add<PackedSprite>("BI", l);
			var image = Add<MeshRenderer>("Image", l);
			image.sharedMaterial = new Material(Shader.Find("Sprite"));
			card.m_ImageLoader[i] = image.gameObject.AddComponent<ImageLoader>();
			card.m_ImageLoader[i].m_Loading = Add<PackedSprite>("Loading", card.m_ImageLoader[i]);
			card.m_TitleText[i] = Text("Title", l);
			card.m_ArtistText[i] = Text("Artist", l);
			card.m_DownloadProgress[i] = Add<Transform>("DownloadProgress", l).gameObject;
			card.m_DownloadGage[i] = Add<Gauge>("Gage", card.m_DownloadProgress[i].transform);
			card.m_MusicloadProgress[i] = Add<Transform>("MusicloadProgress", l).gameObject;
			card.m_MusicLoadGage[i] = Add<Gauge>("Gage", card.m_MusicloadProgress[i].transform);
			card.m_DownloadCancelBtn[i] = Add<UIButton>("Cancel", l);
			card.m_TipText[i] = Text("Tip", l);
		}
		card.m_DemoIcon_Portrait = Add<PackedSprite>("Demo", layouts[0]);
		card.m_DemoIcon_LandScape = Add<PackedSprite>("Demo", layouts[1]);
		return card;
	}

	/// Builds the scene and wakes it as a loaded scene wakes.
	public static MusicLoadingScene Open()
	{
		Resources.Root = TestServer.RepoPath("Resources");
		Screen.SetResolution(960, 640, true);
		Resources.Prefabs["_Prefabs/ScreenMargin"] = Add<SimpleSprite>("ScreenMargin").gameObject;
		var app = Add<_O2JamU_Application>("_O2JamU_Application");
		app.identifier = ApplicationIdentifier.Editor;
		app.m_ScreenMarginPrefabName = "ScreenMargin";
		app.m_SceneInfos = new[]
		{
			new SceneInfo { SceneType = GlobalEnum.LoadScene.Empty, SceneName = "Empty" },
			new SceneInfo { SceneType = GlobalEnum.LoadScene.GUI, SceneName = "GUI" },
			new SceneInfo { SceneType = GlobalEnum.LoadScene.Play, SceneName = "Play" },
		};
		var camera = Add<Camera>("Main Camera");
		camera.gameObject.tag = "MainCamera";
		camera.orthographic = true;
		camera.gameObject.AddComponent<EZCamera>();

		// the scene's text manager (a DejaVu font) and material manager
		var text = Add<FT_Manager>("FT_Manager");
		text.m_DefaultLanguageData = new FT_Manager.LanguageSpecificData { font = new TextAsset(System.IO.File.ReadAllBytes("/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf")), language = BRIVONOR.LocalizeType.English };
		text.m_LanguageSpecificDatas = new FT_Manager.LanguageSpecificData[0];
		text.m_DefaultMaterial = new Material(Shader.Find("FreeType/FT Shader")) { mainTexture = new Texture2D(2, 2) };
		text.m_DefaultStaticMaterial = new Material(Shader.Find("FreeType/FT Shader")) { mainTexture = new Texture2D(2, 2) };
		var materials = Add<MaterialManager>("MaterialManager");

		var scene = new MusicLoadingScene();
		var main = Add<GUI_Main>("GUI_Main");
		main.m_MusicLoading = scene.loading = Card(main);
		main.m_homeNotice = Add<HomeNotice>("HomeNotice", main);
		main.BlockInputObject = Add<SimpleSprite>("BlockInput", main);
		main.m_BlockInputIndicator = Add<PackedSprite>("Indicator", main);
		main.Splash = Add<SimpleSprite>("Splash", main).gameObject;
		var navigator = Add<Navigator>("Navigator", main);
		navigator.m_UseDefaultMaterialText = Text("Text", navigator);
		main.NavigatorObject = navigator.gameObject;
		main.m_PopupControl = Popups(main);

		GlobalData.Instance.g_LastGUI = GlobalEnum.GUIType.None;
		text.gameObject.active = true;
		// The glyph cache is static and outlives the texts of the tests before.
		FT_Manager.ClearTexts();
		foreach (Component root in new Component[] { app, camera, materials, main })
			root.gameObject.SetActiveRecursively(true);
		Host.RunFrames(2);
		return scene;
	}

	/// Song 101 of the server stand-in's catalogue, as the song list gets it.
	public static _GetMusicInfobyAlbumIDX Song()
	{
		Catalogue catalogue = Catalogue.Load(TestServer.RepoPath("stubs/Server/Catalogue.xml"));
		Album album = catalogue.albums[0];
		Song song = album.songs[0];
		return new _GetMusicInfobyAlbumIDX
		{
			music_idx = song.idx, title = song.title, music_artist_name = song.artist, level = song.level,
			music_asset_idx = song.asset, album_asset_idx = album.asset, music_key = song.key,
		};
	}

	/// The content of the open alert (null when none is open).
	public static PopupAlert Alert()
	{
		foreach (PopupAlert popup in Object.FindObjectsOfType(typeof(PopupAlert)))
			if (popup.gameObject.active && popup.transform.parent != null)
				return popup;
		return null;
	}
}
