/*
 * Exercises the download path against files the test writes itself. Serve drops bytes under
 * Served/<DATA_TYPE>/ and records the path; then a load is started, and Pump steps frames until
 * the callback's list reaches the expected count. Each instance swaps
 * Application.persistentDataPath for its own temporary folder, and Dispose restores the old path,
 * deletes that folder and every served file. Payloads are built in memory: Zip packs chart and
 * sounds, Wav makes silent PCM, and Png makes a black image, with Crc and BigEndian supplying its
 * chunk fields. The loading-card tests build their scene through MusicLoadingScene and read its
 * gauges and alert.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using UnityEngine;
using Xunit;

/// <summary>
/// Downloads through DownloadData from the local base its setting names (Downloads/ beside the
/// program), with the cache folder in a fresh persistent data path; the song list of NowPlayData;
/// and the loading card (MusicLoading) fetching song 101 of the sample downloads.
/// </summary>
public class DownloadTests : EngineTest
{
	/// <summary>
	/// Shared by all tests. Every file written under it goes through Serve, so it is listed in
	/// served and removed in Dispose.
	/// </summary>
	static readonly string Served = Path.Combine(AppContext.BaseDirectory, "Downloads");
	/// <summary>
	/// A GUID in the folder name gives each test instance its own cache folder.
	/// </summary>
	readonly string persistent = Path.Combine(Path.GetTempPath(), "dl-tests-" + Guid.NewGuid().ToString("N"));
	readonly List<string> served = new List<string>();

	/// <summary>
	/// Field initializers run before the constructor body, so this holds the path from before the
	/// constructor replaces it.
	/// </summary>
	readonly string previous = Application.persistentDataPath;

	public DownloadTests() { Application.persistentDataPath = persistent; }

	public override void Dispose()
	{
		base.Dispose();
		Application.persistentDataPath = previous;
		Directory.Delete(persistent, true);
		served.ForEach(File.Delete);
	}

	// WWW reads on a worker thread: frames run until it is done or 10 s have passed.
	static void Pump(Func<bool> done)
	{
		// A wall-clock deadline bounds the loop. The final assertion calls done once more, so a
		// result that arrives during the last step still counts.
		DateTime end = DateTime.Now.AddSeconds(10);
		while (!done() && DateTime.Now < end)
		{
			Host.Step();
			Thread.Sleep(2);
		}
		Assert.True(done(), "no result in time");
	}

	void Serve(DownloadData.DATA_TYPE type, string file, byte[] data)
	{
		// For example, Serve(Thumbnail, "album_x.png", data) writes
		// Downloads/Thumbnail/album_x.png and records that path.
		Directory.CreateDirectory(Path.Combine(Served, type.ToString()));
		served.Add(Path.Combine(Served, type.ToString(), file));
		File.WriteAllBytes(served[served.Count - 1], data);
	}

	[Fact]
	public void AnImageKeyCompletesWithItsTextureAndBytesThenComesFromTheCacheAndAnUnknownKeyFails()
	{
		// A fresh GUID key means no earlier run or test can already have this image cached.
		string key = "album_" + Guid.NewGuid().ToString("N");
		byte[] png = Png(4, 3);
		Serve(DownloadData.DATA_TYPE.Thumbnail, key + ".png", png);

		var done = new List<(int id, Texture2D tex, byte[] bytes)>();
		var failed = new List<(int id, string key, int code)>();
		DownloadData.delegateComplete complete = (id, k, type, tex, path, bytes) => done.Add((id, tex, bytes));
		DownloadData.delegateError error = (id, k, type, code, msg) => failed.Add((id, k, code));

		int first = DownloadData.Instance.LoadImage(key, DownloadData.DATA_TYPE.Thumbnail, null, complete, error);
		// Nothing has completed when LoadImage returns, so the callback is delivered later, from a
		// frame, not inside the call.
		Assert.Empty(done);
		Pump(() => done.Count == 1);
		Assert.Equal(first, done[0].id);
		Assert.Equal((4, 3), (done[0].tex.width, done[0].tex.height));
		Assert.Equal(png, done[0].bytes);
		Assert.True(BRIVONOR.Singleton<DownloadData>.Instance.Exists(key, DownloadData.DATA_TYPE.Thumbnail));

		// With the served file gone and ImageCache's byte cache cleared, the second load can
		// succeed only from what the first load stored in the persistent folder.
		File.Delete(Path.Combine(Served, "Thumbnail", key + ".png"));
		ImageCache.Instance.ClearBytesCache();
		int second = DownloadData.Instance.LoadImage(key, DownloadData.DATA_TYPE.Thumbnail, null, complete, error);
		Pump(() => done.Count == 2);
		Assert.Equal(second, done[1].id);
		Assert.Equal(png, done[1].bytes);

		// An unknown key goes to the error delegate with the id LoadImage returned, its own key
		// and a nonzero code. The completion list must stay at two.
		int unknown = DownloadData.Instance.LoadImage("no_such_" + key, DownloadData.DATA_TYPE.Thumbnail, null, complete, error);
		Pump(() => failed.Count == 1);
		Assert.Equal((unknown, "no_such_" + key), (failed[0].id, failed[0].key));
		Assert.NotEqual(0, failed[0].code);
		Assert.Equal(2, done.Count);
	}

	[Fact]
	public void PackedDataLoadsIntoANowPlayDataWithTheChartAndItsSounds()
	{
		// musicKey names the chart entry inside the pack (k101.xml) and is passed to
		// LoadAssetBundle to find it.
		string key = "music_" + Guid.NewGuid().ToString("N"), musicKey = "k101";
		var jam = new JamXML
		{
			fVersion = 1f,
			modeInfo = new[] { new O2Mode { nKeyCount = 7, nNumTune = 1, trackInfo = new O2Track[0] } },
			audioInfo = new[] { new O2AudioXML { nIdx = 1, strFileName = "bgm" }, new O2AudioXML { nIdx = 2, strFileName = "key01" } },
		};
		var xml = new StringWriter();
		new XmlSerializer(typeof(JamXML)).Serialize(xml, jam);
		// Each sound's entry name is its audioInfo strFileName plus .wav, and the clip keys
		// checked below are those base names.
		Serve(DownloadData.DATA_TYPE.PackedData, key + ".unity3d", Zip((musicKey + ".xml", Encoding.UTF8.GetBytes(xml.ToString())),
			("bgm.wav", Wav(2f)), ("key01.wav", Wav(0.5f))));

		byte[] pack = null;
		DownloadData.Instance.LoadData(key, DownloadData.DATA_TYPE.PackedData, null, (id, k, type, tex, path, bytes) => pack = bytes, null);
		Pump(() => pack != null);

		var loaded = new List<NowPlayData>();
		// The bundle is loaded twice, once given the fetched bytes and once through the
		// five-argument call without them. Each result must pass the same checks.
		DownloadData.Instance.LoadAssetBundle(key, musicKey, pack, null, (id, k, data) => loaded.Add(data), null);
		DownloadData.Instance.LoadAssetBundle(key, musicKey, null, (id, k, data) => loaded.Add(data), null);
		Pump(() => loaded.Count == 2);

		foreach (var data in loaded)
		{
			Assert.Equal(xml.ToString(), data.GetNoteData());
			Assert.Equal(new[] { "bgm", "key01" }, data.GetAudioClipData().Keys);
			// the play's NoteManager loads the chart and pairs its sounds with them by name
			var notes = new GameObject("NoteManager").AddComponent<NoteManager>();
			notes.LoadNoteData(data.GetNoteData(), data.GetAudioClipData());
			Assert.Equal(7, notes.m_noteData.m_mode.Single().nKeyCount);
			Assert.Equal(new[] { 1, 2 }, notes.m_noteData.m_audio.Select(a => a.nIdx));
			// Wav(2f) writes 16000 one-byte samples at 8000 per second, which is 2 s. Wav(0.5f)
			// writes 4000 samples, which is 0.5 s. Rounding to two places absorbs float error.
			Assert.Equal(new[] { 2f, 0.5f }, notes.m_noteData.m_audio.Select(a => (float)Math.Round(a.m_audio.length, 2)));
		}
	}

	[Fact]
	public void AnAlbumsSongsAreWalkedInOrder()
	{
		var songs = new[] { "A", "B", "C" }.Select(t => new _GetMusicInfobyAlbumIDX { title = t }).ToList();
		var play = new NowPlayData();
		play.is_album_play = true;
		play.AddPlayMusic(0);
		// The list is saved with start index 0 and album index 7; the walk must follow the list's
		// own order A, B, C.
		play.SavePlayData(songs, 0, 7);

		var titles = new List<string> { play.GetCurrentMusicData(false).mMusicInfo.title };
		// The loop stops when HasNextMusic turns false. The current song is then the last one, C,
		// and the played indexes come back in order 0, 1, 2.
		while (play.HasNextMusic())
			titles.Add(play.GetNextMusic().mMusicInfo.title);

		Assert.Equal(new[] { "A", "B", "C" }, titles);
		Assert.Equal("C", play.GetCurrentMusicData().mMusicInfo.title);
		Assert.Equal(new[] { 0, 1, 2 }, play.GetPlayedMusicIndexWithOrder());
		Assert.Equal(7, play.album_idx);
	}

	[Fact]
	public void TheLoadingCardDownloadsTheSongWithProgressLoadsItAndHandsOverToPlay()
	{
		var scene = MusicLoadingScene.Open();
		// the option that gives play the album image as its background
		GlobalData.Instance.OptionImage = true;
		_GetMusicInfobyAlbumIDX song = MusicLoadingScene.Song();
		// what GUI_Main.MusicLoadingActive does before it shows the card
		NowPlayData play = GlobalData.Instance.g_NowPlayData;
		play.AddPlayMusic(0);
		play.SavePlayData(new List<_GetMusicInfobyAlbumIDX> { song }, 0, 1);
		bool canceled = false;
		scene.loading.Active(() => canceled = true, song, 1);

		// Index 0 is the portrait layout and 1 the landscape one, as Card builds them, so the
		// gauges read are the ones on screen.
		int layout = GlobalData.Instance.CurrentDisplay == ScreenOrientation.Portrait ? 0 : 1;
		var download = (MusicLoadingScene.Gauge)scene.loading.m_DownloadGage[layout];
		var load = (MusicLoadingScene.Gauge)scene.loading.m_MusicLoadGage[layout];
		// The card hands over by loading the Play scene, so reaching that level name ends the
		// wait.
		Pump(() => Application.loadedLevelName == "Play");

		Assert.False(canceled);
		Assert.DoesNotContain(Logs, l => l.type == LogType.Error || l.type == LogType.Exception);
		// the download bar from 0: the image is half the parts, the song data the other half
		Assert.Equal(0f, download.Shown[0]);
		Assert.Contains(0.5f, download.Shown);
		Assert.Contains(1f, download.Shown);
		// the load bar from 0, a step a sound
		Assert.Equal(new[] { 0f, 0.5f, 1f }, load.Shown.Skip(load.Shown.Count - 3));
		Assert.Equal(GlobalEnum.GUIType.GamePlay, GlobalData.Instance.g_LastGUI);
		Assert.True(DownloadData.Instance.Exists(song.music_asset_idx, DownloadData.DATA_TYPE.PackedData));

		Assert.Equal(101, play.GetCurrentMusicData(false).mMusicInfo.music_idx);
		// The expected chart is read straight from the sample pack music_101.unity3d, entry
		// k101.xml. The loaded note data must equal its whole text.
		using (var zip = ZipFile.OpenRead(Path.Combine(Served, "PackedData", "music_101.unity3d")))
		using (var chart = new StreamReader(zip.GetEntry("k101.xml").Open()))
			Assert.Equal(chart.ReadToEnd(), play.GetNoteData());
		Assert.Equal(new[] { "bgm", "key" }, play.GetAudioClipData().Keys);
		// With OptionImage on, the background must be the album image, which is 16 by 24 pixels in
		// the sample downloads.
		Assert.Equal((16, 24), (play.GetBackground().width, play.GetBackground().height));
	}

	[Theory]
	[InlineData("music_999", "k101", StringDataEnum.AlertMsg.DownloadFailed)]
	[InlineData("music_101", "k999", StringDataEnum.AlertMsg.MusicloadFailed)]
	public void AnUnknownKeyShowsTheAlertWhoseButtonCancelsTheLoading(string asset, string musicKey, StringDataEnum.AlertMsg message)
	{
		// The first case uses an asset that is not served, so the download fails. The second uses
		// a served asset with a chart key it lacks, so the music load fails. Each case expects its
		// own alert text.
		var scene = MusicLoadingScene.Open();
		_GetMusicInfobyAlbumIDX song = MusicLoadingScene.Song();
		song.music_asset_idx = asset;
		song.music_key = musicKey;
		bool canceled = false;
		scene.loading.Active(() => canceled = true, song, 1);

		Pump(() => MusicLoadingScene.Alert() != null);
		// the alert takes its buttons when it starts
		Host.Step();
		PopupAlert alert = MusicLoadingScene.Alert();
		Assert.Equal(GlobalData.GetString(message), alert.m_Text1.m_SettedText);
		// A tap on the alert's first button is fed to its input handler. This must call the card's
		// cancel callback and deactivate the card without reaching GamePlay.
		alert.UIButtonObjects[0].OnInput(new POINTER_INFO { evt = POINTER_INFO.INPUT_EVENT.TAP, isTap = true });
		Pump(() => canceled && !scene.loading.gameObject.active);
		Assert.NotEqual(GlobalEnum.GUIType.GamePlay, GlobalData.Instance.g_LastGUI);
	}

	static byte[] Zip(params (string name, byte[] data)[] entries)
	{
		// The archive is built with leaveOpen true, so its disposal writes the zip's closing
		// records while ms stays readable for ToArray.
		var ms = new MemoryStream();
		using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
			foreach (var (name, data) in entries)
				using (var s = zip.CreateEntry(name).Open()) s.Write(data, 0, data.Length);
		return ms.ToArray();
	}

	// 8 kHz, 8-bit mono silence.
	static byte[] Wav(float seconds)
	{
		// One byte per sample at 8000 samples a second; for example, Wav(0.5f) gives n = 4000 and
		// a RIFF size of 36 + 4000 = 4036.
		int n = (int)(8000 * seconds);
		var ms = new MemoryStream();
		var w = new BinaryWriter(ms);
		w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + n); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
		// These are the 16-byte fmt fields: PCM format 1, one channel, 8000 Hz, byte rate 8000,
		// block align 1 and 8 bits. In unsigned 8-bit PCM, 128 is silence.
		w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(8000); w.Write((short)1); w.Write((short)8);
		w.Write(Encoding.ASCII.GetBytes("data")); w.Write(n); w.Write(Enumerable.Repeat((byte)128, n).ToArray());
		return ms.ToArray();
	}

	// A black RGB image.
	static byte[] Png(int width, int height)
	{
		var ms = new MemoryStream();
		// This is the fixed eight-byte signature every PNG starts with.
		ms.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
		// Each chunk is the data length, then type and data, then a CRC over type and data, all
		// big-endian as PNG lays them out.
		void Chunk(string type, byte[] data)
		{
			byte[] body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			ms.Write(BigEndian((uint)data.Length)); ms.Write(body); ms.Write(BigEndian(Crc(body)));
		}
		// IHDR holds width, height, bit depth 8, colour type 2 (truecolour RGB), then zero
		// compression, filter and interlace methods.
		Chunk("IHDR", BigEndian((uint)width).Concat(BigEndian((uint)height)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
		var pixels = new MemoryStream();
		// Each row is one filter byte (0, none) plus three zero bytes per pixel; for example, 4 by
		// 3 gives (1 + 12) * 3 = 39 bytes before zlib compression.
		using (var z = new ZLibStream(pixels, CompressionLevel.Optimal, true)) z.Write(new byte[(1 + 3 * width) * height]);
		Chunk("IDAT", pixels.ToArray());
		Chunk("IEND", new byte[0]);
		return ms.ToArray();
	}

	/// <summary>
	/// Most significant byte first, as PNG lengths and CRCs are stored.
	/// </summary>
	static byte[] BigEndian(uint v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }

	static uint Crc(byte[] data)
	{
		// This is the CRC-32 PNG uses: start at all ones, process each bit with the reflected
		// polynomial 0xEDB88320, then invert.
		uint c = 0xFFFFFFFF;
		foreach (byte b in data)
		{
			c ^= b;
			for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
		}
		return ~c;
	}
}
