// Stand-in for the game engine (UnityEngine): AssetBundle, read from a plain zip container. An
// entry's file name without its extension is the asset's name: text entries load as TextAsset,
// sound entries as blank AudioClips that keep only their length (read from a WAV header; 0 for
// other sound formats). Nothing is decrypted or decompressed beyond the zip itself.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public partial class AssetBundle : Object
	{
		static readonly string[] TextExt = { ".txt", ".xml", ".bytes", ".json", ".csv" };
		static readonly string[] AudioExt = { ".wav", ".ogg", ".mp3" };

		readonly Dictionary<string, (string ext, byte[] data)> m_Entries = new Dictionary<string, (string, byte[])>();
		readonly List<Object> m_Loaded = new List<Object>();

		/// Reads the container at once; an unreadable one logs an error and gives no bundle.
		public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
		{
			var request = new AssetBundleCreateRequest { m_Done = true, progress = 1f };
			try
			{
				var bundle = new AssetBundle();
				using (var zip = new ZipArchive(new MemoryStream(binary ?? new byte[0]), ZipArchiveMode.Read))
				{
					foreach (var entry in zip.Entries)
					{
						if (entry.FullName.EndsWith("/")) continue;
						using (var s = entry.Open())
						using (var m = new MemoryStream())
						{
							s.CopyTo(m);
							bundle.m_Entries[Path.GetFileNameWithoutExtension(entry.Name)] = (Path.GetExtension(entry.Name).ToLowerInvariant(), m.ToArray());
						}
					}
				}
				request.assetBundle = bundle;
			}
			catch (InvalidDataException e)
			{
				Debug.LogError("AssetBundle: can't read the data: " + e.Message);
			}
			return request;
		}

		/// The asset of this name (with or without its file extension) if it is of the type asked.
		public Object Load(string name, Type type)
		{
			if (name == null || !m_Entries.TryGetValue(Path.GetFileNameWithoutExtension(name), out var e)) return null;
			Object asset = null;
			if (Array.IndexOf(TextExt, e.ext) >= 0) asset = new TextAsset(e.data);
			else if (Array.IndexOf(AudioExt, e.ext) >= 0) asset = new AudioClip { length = WavLength(e.data) };
			if (asset == null || !type.IsInstanceOfType(asset)) return null;
			asset.name = Path.GetFileNameWithoutExtension(name);
			m_Loaded.Add(asset);
			return asset;
		}

		/// Drops the container; with true, the assets loaded from it are destroyed too.
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects) foreach (var o in m_Loaded) DestroyImmediate(o);
			m_Loaded.Clear();
			m_Entries.Clear();
		}

		// Length in seconds from the "fmt " byte rate and the "data" chunk size.
		static float WavLength(byte[] d)
		{
			if (d.Length < 12 || Encoding.ASCII.GetString(d, 0, 4) != "RIFF" || Encoding.ASCII.GetString(d, 8, 4) != "WAVE") return 0f;
			int byteRate = 0;
			for (int i = 12; i + 8 <= d.Length; )
			{
				string id = Encoding.ASCII.GetString(d, i, 4);
				int size = BitConverter.ToInt32(d, i + 4);
				if (id == "fmt " && i + 20 <= d.Length) byteRate = BitConverter.ToInt32(d, i + 16);
				if (id == "data") return byteRate == 0 ? 0f : (float)Math.Min(size, d.Length - i - 8) / byteRate;
				i += 8 + size + (size & 1);
			}
			return 0f;
		}
	}

	public partial class AssetBundleCreateRequest : AsyncOperation
	{
		public AssetBundle assetBundle { get; internal set; }
	}
}
