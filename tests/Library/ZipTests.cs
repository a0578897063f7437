/*
 * Builds zip archives in memory with SharpZipLib and unpacks them through DRATERIA_ZIP, checking
 * the per-entry callback, the output and ignore filters, and how the coroutine form reports
 * failures. Decompress hands each entry to a callback as a path and a byte array; DecompressAsync
 * runs as a behaviour's coroutine for a fixed ten frames while error and complete calls are
 * counted.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;
using Xunit;

public class ZipTests : EngineTest
{
	static byte[] MakeZip(string password, params (string name, byte[] data)[] entries)
	{
		var ms = new MemoryStream();
		// Disposing the zip stream finishes the archive, and MemoryStream.ToArray still works
		// after the stream is closed. A null password leaves the entries unencrypted.
		using (var zip = new ZipOutputStream(ms) { Password = password })
		{
			foreach (var (name, data) in entries)
			{
				zip.PutNextEntry(new ZipEntry(name));
				zip.Write(data, 0, data.Length);
			}
		}
		return ms.ToArray();
	}

	[Fact]
	public void DecompressHandsOverEveryEntryWhole()
	{
		// 3 MiB (3 << 20) of patterned bytes, so the entry has to arrive whole rather than in
		// pieces.
		var large = Enumerable.Range(0, 3 << 20).Select(i => (byte)(i * 31 >> 7 ^ i >> 13)).ToArray();
		var small = Encoding.UTF8.GetBytes("<chart/>");
		var got = new Dictionary<string, byte[]>();
		int count = 0; bool done = false;

		var zip = new DRATERIA_ZIP(7, MakeZip("pass", ("music/song.bin", large), ("song.xml", small)));
		zip.SetPassword("pass");
		string outDir = Path.Combine(Path.GetTempPath(), "zip-" + System.Guid.NewGuid().ToString("N"));
		zip.SetOutputPath(outDir, new[] { "*.xml" });
		try
		{
			// The count callback gets the number of entries, 2, and done is set by the time
			// Decompress returns.
			Assert.True(zip.Decompress((id, n) => count = n, (id, path, bytes, dir) => got[path] = bytes, id => done = true));

			Assert.True(done);
			Assert.Equal(2, count);
			// An entry outside the output filter is keyed by its file name alone, without its
			// music/ folder.
			Assert.Equal(large, got["song.bin"]);
			// an entry the output filter names is also written under the output folder
			string written = Path.Combine(outDir, "song.xml");
			Assert.Equal(small, got[written]);
			Assert.Equal(small, File.ReadAllBytes(written));
		}
		finally { if (Directory.Exists(outDir)) Directory.Delete(outDir, true); }
	}

	[Fact]
	public void DecompressSkipsTheEntriesTheIgnoreFiltersName()
	{
		var got = new Dictionary<string, byte[]>();
		var zip = new DRATERIA_ZIP(8, MakeZip(null, ("song.bin", new byte[] { 1, 2 }), ("song.xml", new byte[] { 3 })));
		string outDir = Path.Combine(Path.GetTempPath(), "zip-" + System.Guid.NewGuid().ToString("N"));
		zip.SetOutputPath(outDir);
		zip.SetIgnoreFilter(new[] { "*.bin" });
		try
		{
			Assert.True(zip.Decompress(null, (id, path, bytes, dir) => got[Path.GetFileName(path)] = bytes, null));

			// An ignored entry still reaches the callback, with null bytes, and is not written.
			Assert.Null(got["song.bin"]);
			Assert.False(File.Exists(Path.Combine(outDir, "song.bin")));
			Assert.Equal(new byte[] { 3 }, got["song.xml"]);
		}
		finally { if (Directory.Exists(outDir)) Directory.Delete(outDir, true); }
	}

	// The async unpack ends with exactly one error or complete call; a failure gives the error.
	static (int errors, int completes) DecompressAsync(DRATERIA_ZIP zip)
	{
		int errors = 0, completes = 0;
		var runner = new GameObject("unzip").AddComponent<UnityBehaviour>();
		runner.StartCoroutine(zip.DecompressAsync(null, null, null, id => completes++, (id, msg) => errors++));
		Host.RunFrames(10);
		return (errors, completes);
	}

	[Fact]
	public void DecompressAsyncReportsAMissingFileAsAnError()
	{
		string missing = Path.Combine(Path.GetTempPath(), "zip-" + System.Guid.NewGuid().ToString("N") + ".zip");
		Assert.Equal((1, 0), DecompressAsync(new DRATERIA_ZIP(1, missing)));
	}

	[Fact]
	public void DecompressAsyncReportsACorruptEntryAsAnError()
	{
		byte[] data = MakeZip(null, ("song.xml", Encoding.UTF8.GetBytes("<chart/>")));
		// the entry's first deflate block header, past the local header, name and extra field,
		// turned to the reserved block type
		data[30 + data[26] + data[28]] = 0x07;
		Assert.Equal((1, 0), DecompressAsync(new DRATERIA_ZIP(2, data)));
	}

	[Fact]
	public void DecompressAsyncUnpacksAnEmptyFileAndGoesOn()
	{
		// An empty entry must not stop the unpack: no error and one complete call.
		Assert.Equal((0, 1), DecompressAsync(new DRATERIA_ZIP(3, MakeZip(null, ("empty.txt", new byte[0]), ("song.xml", new byte[] { 3 })))));
	}
}
