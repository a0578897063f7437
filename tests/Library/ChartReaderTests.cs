/*
 * Builds small chart files byte by byte in a per-test temporary folder and checks what the
 * project's readers recover from them. For .not, Node trees are written depth first by Write after
 * a blank music-info block and are followed by a sound table; for .ojn, WriteOjn lays out a header
 * struct and two note cells, masked by Encode when asked, and each test writes the matching .ojm
 * in either the old layout or the M30 layout. Text fields use EUC-KR throughout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>
/// Chart files made byte by byte here (.not node tree, .ojn with its .ojm beside it), read back
/// through the project's readers.
/// </summary>
public class ChartReaderTests : EngineTest
{
	/// <summary>
	/// A fresh folder name per test instance; the constructor creates it and Dispose deletes it
	/// with its contents.
	/// </summary>
	readonly string m_Dir = Path.Combine(Path.GetTempPath(), "charts-" + Guid.NewGuid().ToString("N"));
	static readonly Encoding EucKr = Encoding.GetEncoding(51949);

	public ChartReaderTests() { Directory.CreateDirectory(m_Dir); }
	public override void Dispose() { Directory.Delete(m_Dir, true); base.Dispose(); }

	// --- .not: node = id, type, payload, child count, children ---
	class Node
	{
		public uint Type; public byte[] Payload = new byte[0]; public List<Node> Children = new List<Node>();
		public Node(uint type, params Node[] children) { Type = type; Children.AddRange(children); }
	}

	/// <summary>
	/// Packs each value as a 4-byte field in the machine's byte order.
	/// </summary>
	static byte[] U32(params uint[] v) { return v.SelectMany(BitConverter.GetBytes).ToArray(); }
	static byte[] F32(params float[] v) { return v.SelectMany(BitConverter.GetBytes).ToArray(); }
	static Node Grid(float at, Node group0, Node group1) { return new Node(2, group0, group1) { Payload = U32(0).Concat(F32(at)).ToArray() }; }
	static Node Group(uint kind, params Node[] notes) { return new Node(1, notes) { Payload = U32(kind) }; }
	static Node Tune(params Node[] grids) { return new Node(3, grids) { Payload = U32(0) }; }
	static Node TypeNode(uint kind, params Node[] tunes) { return new Node(4, tunes) { Payload = U32(kind).Concat(new byte[20]).ToArray() }; }
	/// <summary>
	/// A note payload is type, track, a zero, the count and values of its integer fields, then the
	/// count and values of its float fields.
	/// </summary>
	static Node Note(uint type, uint track, uint[] dw, float[] f)
	{
		return new Node(0) { Payload = U32(type, track, 0, (uint)dw.Length).Concat(U32(dw)).Concat(U32((uint)f.Length)).Concat(F32(f)).ToArray() };
	}

	/// <summary>
	/// Numbers nodes in pre-order with one shared counter. The payload carries no length prefix, so
	/// a node's size comes only from its type's layout above.
	/// </summary>
	static void Write(BinaryWriter w, Node n, ref uint id)
	{
		w.Write(id++); w.Write(n.Type); w.Write(n.Payload); w.Write(n.Children.Count);
		foreach (var c in n.Children) Write(w, c, ref id);
	}

	[Fact]
	public void NotFileReadsBackToLanesAndSoundNames()
	{
		// 7 keys on 7 tracks, 4 beats a tune, 2 tunes.
		var modeInfo = U32(2, 1, 7, 4, 4).Concat(F32(4f)).Concat(U32(1, 0, 0, 2, 3, 3)).Concat(F32(140f)).Concat(U32(7)).ToArray();
		// The mode node's payload is the mode info plus three more values; the first chart type
		// holds two tunes, the first with grids at 0 and 0.5, and the second type holds two empty
		// tunes.
		var mode = new Node(6, new Node(5,
			TypeNode(0, Tune(
					Grid(0f, Group(0, Note(0, 0, new uint[] { 1 }, new float[0])), Group(1, Note(3, 0, new uint[0], new[] { 140f }))),
					Grid(0.5f, Group(0, Note(0, 2, new uint[] { 2 }, new[] { 1f })), Group(1, Note(0, 0, new uint[] { 3, 0, 64, 32 }, new float[0])))),
				Tune()),
			TypeNode(1, Tune(), Tune())))
		{ Payload = modeInfo.Concat(U32(1, 2, 0)).ToArray() };

		string path = Path.Combine(m_Dir, "song.not");
		using (var w = new BinaryWriter(File.Create(path)))
		{
			w.Write(new byte[528]); // MUSICINFO
			uint id = 0;
			Write(w, new Node(7, mode), ref id);
			// Each sound entry is its index, the byte length of its EUC-KR name, then the name;
			// the folder in the first name is dropped on reading.
			var sounds = new[] { (1u, "sound/kick.ogg"), (2u, "드럼.wav"), (3u, "bg.ogg") };
			w.Write(sounds.Length);
			foreach (var (idx, name) in sounds) { var b = EucKr.GetBytes(name); w.Write(idx); w.Write(b.Length); w.Write(b); }
		}

		var reader = new O2NotReader();
		reader.NotFileOpen(path);
		Assert.Equal(new[] { "kick.ogg", "드럼.wav", "bg.ogg" }, reader.SoundInfo.Values);
		// Looking the mode up by index 0 and by the pair (2, 7) must give the same object.
		Assert.Same(reader.GetMode(0), reader.GetMode(2, 7));

		var data = Assert.Single(reader.CreateO2JamData());
		Assert.Equal((7, 2, 2, 4, 4, 3), (data.nKeyCount, data.nDifficuty, data.nNumTune, data.nBeat, data.nNumBeat, data.nGrid));
		// lanes: 0 tempo, 2 key track 0, 4 key track 2 (long note), 2+7+0 background
		Assert.Equal(new[] { 0, 2, 2, 3 }, data.trackInfo.Select(t => t.nType));
		// The tempo note's float 140 becomes the tempo lane's value.
		Assert.Equal(140f, data.trackInfo[0].noteInfo.Single().fData);
		var tap = data.trackInfo[1].noteInfo.Single();
		// The tap note has no floats and reads back with data 1, its sound, and full volume 1.
		Assert.Equal((0, 0f, 0, 1f, 1f), (tap.nTune, tap.fGrid, tap.nType, tap.fData, tap.fVolume));
		// The note on track 2 with float 1 becomes a start (type 2) in tune 0 and an end (type 3)
		// in tune 1, both at grid 0.5 with sound 2.
		Assert.Equal(new[] { (0, 0.5f, 2, 2f), (1, 0.5f, 3, 2f) }, data.trackInfo[2].noteInfo.Select(n => (n.nTune, n.fGrid, n.nType, n.fData)));
		var bg = data.trackInfo[3].noteInfo.Single();
		// The background note's integers 3, 0, 64, 32 come back as sound 3, volume 64/127 and pan
		// 0.5.
		Assert.Equal((3f, 64 / 127f, 0.5f), (bg.fData, bg.fVolume, bg.fPan));
	}

	// --- .ojn / .ojm ---
	static byte[] Name(string s, int size) { var b = new byte[size]; EucKr.GetBytes(s).CopyTo(b, 0); return b; }

	// The "new" form: stored reversed and XOR-masked, the key near the end (the chart format's own
	// encoding, the inverse of O2OjnReader's).
	static byte[] Encode(byte[] plain)
	{
		byte[] key = { 0x5A, 0xA5, 0x3C, 6 };
		int n = plain.Length + 7;
		var t = new byte[n];
		// Byte i is masked with key[0] when i % 6 is 0, key[1] when it is 3 and key[2] otherwise;
		// the fourth key byte is stored but not used for masking.
		for (int i = 0; i < plain.Length; i++) t[i] = (byte)(plain[i] ^ (i % 6 == 0 ? key[0] : i % 6 == 3 ? key[1] : key[2]));
		// The 7 extra bytes are the 4 key bytes at n - 7 and three marker letters at the end;
		// reversing the array puts the marker first.
		key.CopyTo(t, n - 7);
		t[n - 3] = (byte)'w'; t[n - 2] = (byte)'e'; t[n - 1] = (byte)'n';
		return t.Reverse().ToArray();
	}

	string WriteOjn(string name, bool encoded = false)
	{
		var h = new OJNHeader
		{
			szFileExt = Name("ojn", 4), wPlayLevel = new short[3], dwNoteNum = new int[3], dwRNoteNum = new int[3],
			dwCellNum = new int[3], dwNCellNum = new[] { 2, 0, 0 }, szReserve = new byte[19], fBPM = 140f,
			szTitle = Name("곡", 64), szArtist = new byte[32], szEditor = new byte[32], szSound = new byte[32],
			dwPlayTime = new int[3], dwOffset = new int[3],
		};
		// Measuring the serialised header gives the offset where the first chart's cells begin.
		int size = O2Util.StructToByte(h).Length;
		// The first cell is 16 bytes (measure, channel, grid count, two values) and the second 12,
		// so the second and third charts start where the first ends and are empty.
		h.dwOffset = new[] { size, size + 16 + 12, size + 16 + 12 };
		var ms = new MemoryStream();
		using (var w = new BinaryWriter(ms))
		{
			w.Write(O2Util.StructToByte(h));
			w.Write(0); w.Write((short)2); w.Write((short)2); w.Write(1); w.Write(2);	// cell: measure 0, channel 2, two grids
			w.Write(1); w.Write((short)3); w.Write((short)1); w.Write(7);
		}
		string path = Path.Combine(m_Dir, name + ".ojn");
		File.WriteAllBytes(path, encoded ? Encode(ms.ToArray()) : ms.ToArray());
		return path;
	}

	static byte[] Data(int n) { return Enumerable.Range(0, n).Select(i => (byte)(i * 7)).ToArray(); }

	[Fact]
	public void OjnWithOldLayoutOjmReadsEverySoundName()
	{
		string path = WriteOjn("old");
		using (var w = new BinaryWriter(File.Create(Path.ChangeExtension(path, ".ojm"))))
		{
			// header 20 bytes; wave entries: name 32, format 18, 2 padding, size 4 (56), then data;
			// ogg entries: name 32, size 4 (36), then data
			int oggAt = 20 + 56 + 100 + 56 + 40;
			// The waves start at 20 and the oggs at oggAt = 272, just past both wave entries and
			// their data.
			w.Write(Name("OJM", 4)); w.Write((short)2); w.Write((short)2); w.Write(20); w.Write(oggAt); w.Write(0);
			foreach (var (n, size) in new[] { ("kick.wav", 100), ("스네어.wav", 40) })
			{ w.Write(Name(n, 32)); w.Write(new byte[20]); w.Write(size); w.Write(Data(size)); }
			foreach (var (n, size) in new[] { ("bass.ogg", 30), ("lead.ogg", 9) })
			{ w.Write(Name(n, 32)); w.Write(size); w.Write(Data(size)); }
		}

		var reader = new GameObject("ojn").AddComponent<O2OjnReader>();
		reader.OjnFileOpen(path);
		Assert.Equal(140f, reader.m_header.fBPM);
		Assert.Equal("곡", O2Util.EUCKRToUtf8(reader.m_header.szTitle));
		Assert.Equal(new[] { (2, 2, 1), (3, 1, 7) }, reader.m_noteInfo[0].Select(c => ((int)c.channel, (int)c.gridCount, c.date[0])));
		Assert.Empty(reader.m_noteInfo[1]);
		// Wave and ogg entries are numbered separately, each from 0.
		Assert.Equal(new[] { (0, "kick.wav"), (1, "스네어.wav"), (0, "bass.ogg"), (1, "lead.ogg") }, reader.m_lstWavInfo.Select(s => (s.index, s.fileName)));
	}

	[Fact]
	public void EncodedOjnWithM30OjmReadsNotesSoundIdsAndNames()
	{
		string path = WriteOjn("m30", true);
		using (var w = new BinaryWriter(File.Create(Path.ChangeExtension(path, ".ojm"))))
		{
			// header 28 bytes; entries: name 32, size, format, property, id, pcm size (52), then data
			w.Write(Name("M30", 4)); w.Write(0); w.Write(0); w.Write(2); w.Write(28); w.Write(0); w.Write(0);
			foreach (var (n, id, size) in new[] { ("a.ogg", 5, 64), ("b.ogg", 1002, 8) })
			{ w.Write(Name(n, 32)); w.Write(size); w.Write(0); w.Write(0); w.Write(id); w.Write(size); w.Write(Data(size)); }
		}

		var reader = new GameObject("ojn").AddComponent<O2OjnReader>();
		reader.OjnFileOpen(path);
		// The masked .ojn must decode to the same header and cells as the plain one.
		Assert.Equal(140f, reader.m_header.fBPM);
		Assert.Equal(new[] { (2, 2, 1), (3, 1, 7) }, reader.m_noteInfo[0].Select(c => ((int)c.channel, (int)c.gridCount, c.date[0])));
		// Unlike the old layout, each M30 entry's stored id (5 and 1002) becomes its index.
		Assert.Equal(new[] { (5, "a.ogg"), (1002, "b.ogg") }, reader.m_lstWavInfo.Select(s => (s.index, s.fileName)));
	}
}
