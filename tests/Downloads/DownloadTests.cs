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
/// program), with the cache folder in a fresh persistent data path; and the song list of
/// NowPlayData.
/// </summary>
public class DownloadTests : EngineTest
{
	static readonly string Served = Path.Combine(AppContext.BaseDirectory, "Downloads");
	readonly string persistent = Path.Combine(Path.GetTempPath(), "dl-tests-" + Guid.NewGuid().ToString("N"));
	readonly List<string> served = new List<string>();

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
		Directory.CreateDirectory(Path.Combine(Served, type.ToString()));
		served.Add(Path.Combine(Served, type.ToString(), file));
		File.WriteAllBytes(served[served.Count - 1], data);
	}

	[Fact]
	public void AnImageKeyCompletesWithItsTextureAndBytesThenComesFromTheCacheAndAnUnknownKeyFails()
	{
		string key = "album_" + Guid.NewGuid().ToString("N");
		byte[] png = Png(4, 3);
		Serve(DownloadData.DATA_TYPE.Thumbnail, key + ".png", png);

		var done = new List<(int id, Texture2D tex, byte[] bytes)>();
		var failed = new List<(int id, string key, int code)>();
		DownloadData.delegateComplete complete = (id, k, type, tex, path, bytes) => done.Add((id, tex, bytes));
		DownloadData.delegateError error = (id, k, type, code, msg) => failed.Add((id, k, code));

		int first = DownloadData.Instance.LoadImage(key, DownloadData.DATA_TYPE.Thumbnail, null, complete, error);
		Assert.Empty(done);
		Pump(() => done.Count == 1);
		Assert.Equal(first, done[0].id);
		Assert.Equal((4, 3), (done[0].tex.width, done[0].tex.height));
		Assert.Equal(png, done[0].bytes);
		Assert.True(BRIVONOR.Singleton<DownloadData>.Instance.Exists(key, DownloadData.DATA_TYPE.Thumbnail));

		File.Delete(Path.Combine(Served, "Thumbnail", key + ".png"));
		ImageCache.Instance.ClearBytesCache();
		int second = DownloadData.Instance.LoadImage(key, DownloadData.DATA_TYPE.Thumbnail, null, complete, error);
		Pump(() => done.Count == 2);
		Assert.Equal(second, done[1].id);
		Assert.Equal(png, done[1].bytes);

		int unknown = DownloadData.Instance.LoadImage("no_such_" + key, DownloadData.DATA_TYPE.Thumbnail, null, complete, error);
		Pump(() => failed.Count == 1);
		Assert.Equal((unknown, "no_such_" + key), (failed[0].id, failed[0].key));
		Assert.NotEqual(0, failed[0].code);
		Assert.Equal(2, done.Count);
	}

	[Fact]
	public void PackedDataLoadsIntoANowPlayDataWithTheChartAndItsSounds()
	{
		string key = "music_" + Guid.NewGuid().ToString("N"), musicKey = "k101";
		var jam = new JamXML
		{
			fVersion = 1f,
			modeInfo = new[] { new O2Mode { nKeyCount = 7, nNumTune = 1, trackInfo = new O2Track[0] } },
			audioInfo = new[] { new O2AudioXML { nIdx = 1, strFileName = "bgm" }, new O2AudioXML { nIdx = 2, strFileName = "key01" } },
		};
		var xml = new StringWriter();
		new XmlSerializer(typeof(JamXML)).Serialize(xml, jam);
		Serve(DownloadData.DATA_TYPE.PackedData, key + ".unity3d", Zip((musicKey + ".xml", Encoding.UTF8.GetBytes(xml.ToString())),
			("bgm.wav", Wav(2f)), ("key01.wav", Wav(0.5f))));

		byte[] pack = null;
		DownloadData.Instance.LoadData(key, DownloadData.DATA_TYPE.PackedData, null, (id, k, type, tex, path, bytes) => pack = bytes, null);
		Pump(() => pack != null);

		var loaded = new List<NowPlayData>();
		DownloadData.Instance.LoadAssetBundle(key, musicKey, pack, null, (id, k, data) => loaded.Add(data), null);
		DownloadData.Instance.LoadAssetBundle(key, musicKey, null, (id, k, data) => loaded.Add(data), null);
		Pump(() => loaded.Count == 2);

		foreach (var data in loaded)
		{
			Assert.Equal(xml.ToString(), data.GetNoteData());
			// what NoteManager.LoadNoteData reads from it
			var chart = (JamXML)DRATERIA_XML.DeserializeObjectFromString(string.Empty, data.GetNoteData(), typeof(JamXML));
			Assert.Equal(chart.audioInfo.Select(a => a.strFileName), data.GetAudioClipData().Keys);
			Assert.Equal(new[] { 2f, 0.5f }, data.GetAudioClipData().Values.Select(c => (float)Math.Round(c.length, 2)));
		}
	}

	[Fact]
	public void AnAlbumsSongsAreWalkedInOrder()
	{
		var songs = new[] { "A", "B", "C" }.Select(t => new _GetMusicInfobyAlbumIDX { title = t }).ToList();
		var play = new NowPlayData();
		play.is_album_play = true;
		play.AddPlayMusic(0);
		play.SavePlayData(songs, 0, 7);

		var titles = new List<string> { play.GetCurrentMusicData(false).mMusicInfo.title };
		while (play.HasNextMusic())
			titles.Add(play.GetNextMusic().mMusicInfo.title);

		Assert.Equal(new[] { "A", "B", "C" }, titles);
		Assert.Equal("C", play.GetCurrentMusicData().mMusicInfo.title);
		Assert.Equal(new[] { 0, 1, 2 }, play.GetPlayedMusicIndexWithOrder());
		Assert.Equal(7, play.album_idx);
	}

	static byte[] Zip(params (string name, byte[] data)[] entries)
	{
		var ms = new MemoryStream();
		using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
			foreach (var (name, data) in entries)
				using (var s = zip.CreateEntry(name).Open()) s.Write(data, 0, data.Length);
		return ms.ToArray();
	}

	// 8 kHz, 8-bit mono silence.
	static byte[] Wav(float seconds)
	{
		int n = (int)(8000 * seconds);
		var ms = new MemoryStream();
		var w = new BinaryWriter(ms);
		w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + n); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
		w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(8000); w.Write((short)1); w.Write((short)8);
		w.Write(Encoding.ASCII.GetBytes("data")); w.Write(n); w.Write(Enumerable.Repeat((byte)128, n).ToArray());
		return ms.ToArray();
	}

	// A black RGB image.
	static byte[] Png(int width, int height)
	{
		var ms = new MemoryStream();
		ms.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
		void Chunk(string type, byte[] data)
		{
			byte[] body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			ms.Write(BigEndian((uint)data.Length)); ms.Write(body); ms.Write(BigEndian(Crc(body)));
		}
		Chunk("IHDR", BigEndian((uint)width).Concat(BigEndian((uint)height)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
		var pixels = new MemoryStream();
		using (var z = new ZLibStream(pixels, CompressionLevel.Optimal, true)) z.Write(new byte[(1 + 3 * width) * height]);
		Chunk("IDAT", pixels.ToArray());
		Chunk("IEND", new byte[0]);
		return ms.ToArray();
	}

	static byte[] BigEndian(uint v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }

	static uint Crc(byte[] data)
	{
		uint c = 0xFFFFFFFF;
		foreach (byte b in data)
		{
			c ^= b;
			for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
		}
		return ~c;
	}
}
