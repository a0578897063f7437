/*
 * Exercises the project's download wrapper, colour packing, sound pool, bitmap font text and
 * on-screen debug log, each through frames of the engine host. Downloads finish on a worker
 * thread, so RunUntil steps frames against the wall clock with a time limit; the other tests use
 * the host's own stepping.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

public class FrameworkLibraryTests : EngineTest
{
	// The download runs on a worker thread, so frames are run against the wall clock.
	static bool RunUntil(Func<bool> condition)
	{
		var watch = Stopwatch.StartNew();
		// Steps and sleeps until the condition holds or 10 s pass; the final check returns false
		// on a timeout, so the assertion fails instead of the test hanging.
		while (!condition() && watch.Elapsed.TotalSeconds < 10) { Host.Step(); System.Threading.Thread.Sleep(1); }
		return condition();
	}

	[Fact]
	public void WwwLoadReportsCompletionErrorAndCancel()
	{
		string file = Path.GetTempFileName();
		File.WriteAllBytes(file, new byte[] { 1, 2, 3 });
		var runner = new GameObject("loader").AddComponent<UnityBehaviour>();
		byte[] got = null; float progress = -1;
		// Each request's error callback writes its code under its id; -1 means nothing reported
		// yet.
		var codes = new int[3] { -1, -1, -1 };
		try
		{
			// Id 0 reads the 3-byte temp file through a file URI; completion hands over the bytes
			// and progress ends at 1.
			runner.StartCoroutine(new DRATERIA_WWW(0, new Uri(file).AbsoluteUri, (id, p) => progress = p, (id, www) => got = www.bytes, (id, code, msg) => codes[id] = code).Load());
			Assert.True(RunUntil(() => got != null));
			Assert.Equal(new byte[] { 1, 2, 3 }, got);
			Assert.Equal(1f, progress);

			// The complete handlers write 99, so a missing or cancelled request that completes
			// shows up as the wrong code.
			runner.StartCoroutine(new DRATERIA_WWW(1, new Uri(file + ".missing").AbsoluteUri, null, (id, www) => codes[id] = 99, (id, code, msg) => codes[id] = code).Load());
			var cancelled = new DRATERIA_WWW(2, new Uri(file).AbsoluteUri, null, (id, www) => codes[id] = 99, (id, code, msg) => codes[id] = code);
			// Cancel comes before Load starts, and the request still reports through its error
			// callback as Canceled.
			cancelled.Cancel();
			runner.StartCoroutine(cancelled.Load());
			Assert.True(RunUntil(() => codes[1] >= 0 && codes[2] >= 0));
			Assert.Equal((int)DRATERIA_WWW.ERROR.NormalError, codes[1]);
			Assert.Equal((int)DRATERIA_WWW.ERROR.Canceled, codes[2]);
		}
		finally { File.Delete(file); }
	}

	[Fact]
	public void ColoursPackAsArgb()
	{
		// Channels given as 0 to 255 map onto Unity's 0 to 1 range, 255 becoming 1.
		Assert.Equal(Color.red, DRATERIA_Util.ColorRGB255(255, 0, 0));
		// Packed from high byte to low as alpha, red, green, blue: alpha 1 and red 1 give FF,
		// green 0.5 gives 7F, blue 0 gives 00.
		Assert.Equal(unchecked((int)0xFFFF7F00), DRATERIA_Util.Color2Int(DRATERIA_Util.ColorRGBA(1, 0.5f, 0, 1)));
	}

	[Fact]
	public void SoundPoolPlaysOnFreeNodesAndTakesThemBackWhenTheClipEnds()
	{
		var pool = new GameObject("sounds").AddComponent<O2SoundManager>();
		// The pool starts with 5 free nodes.
		Assert.Equal(5, pool.Freelist.Count);

		var song = AudioClip.Create("song", 44100 * 60, 2, 44100, false, false);
		Assert.True(pool.Play(song, 2f, 0.8f));
		O2Sound main = pool.MainSound;
		Assert.Equal((song, 0.8f, true), (main.audio.clip, main.audio.volume, main.audio.isPlaying));

		// The 22050-sample clip at 44100 Hz lasts 0.5 s; with it and the main song playing, 2 of
		// the 5 nodes are taken.
		pool.Play(AudioClip.Create("hit", 22050, 1, 44100, false, false), 0f);
		Assert.Equal(3, pool.Freelist.Count);
		// After 0.6 s the short clip has ended and its node returns; the 60-second main song keeps
		// its node.
		Host.RunFor(0.6f);
		Assert.Equal(4, pool.Freelist.Count);
		Assert.True(main.gameObject.active);

		// Pause, Resume and SetMainSoundVolume act on the main sound.
		pool.Pause();
		Assert.False(main.audio.isPlaying);
		pool.Resume();
		pool.SetMainSoundVolume(0.3f);
		Assert.Equal((true, 0.3f), (main.audio.isPlaying, main.audio.volume));
	}

	const string FontXml = @"
<?xml version=""1.0""?>
<font>
  <info face=""t"" size=""32""/>
  <common scaleW=""256"" scaleH=""256"" pages=""2""/>
  <chars count=""2"">
    <char id=""65"" x=""0"" y=""0"" width=""16"" height=""32"" xoffset=""0"" yoffset=""0"" xadvance=""16"" page=""0""/>
    <char id=""66"" x=""32"" y=""64"" width=""16"" height=""32"" xoffset=""0"" yoffset=""0"" xadvance=""16"" page=""1""/>
  </chars>
</font>";

	[Fact]
	public void BitmapFontTextBuildsOneQuadPerKnownCharacter()
	{
		var fontObj = new GameObject("font") { active = false };
		var font = fontObj.AddComponent<ExFont>();
		font._font = new TextAsset(FontXml);
		font._materials = new[] { new Material(Shader.Find("page0")), new Material(Shader.Find("page1")) };
		fontObj.active = true;
		Assert.Same(font, ExFont.Instance);
		// Advances are scaled by the font size: 16 pixels at size 32 is 0.5.
		Assert.Equal(0.5f, font._charPresets['A'].xAdvance);

		var textObj = new GameObject("text") { active = false };
		textObj.AddComponent<MeshRenderer>();
		textObj.AddComponent<MeshFilter>();
		var text = textObj.AddComponent<ExText>();
		text._font = font;
		text._text = "AB";
		textObj.active = true;
		Host.Step();

		Mesh mesh = textObj.GetComponent<MeshFilter>().sharedMesh;
		Assert.Equal(font._materials, textObj.GetComponent<MeshRenderer>().sharedMaterials);
		// centred: "AB" is 1.0 wide and 1.0 high, so the first quad starts at (-0.5, 0.5)
		Assert.Equal(new Vector3(-0.5f, 0.5f, 0), mesh.vertices[0]);
		// Vertex 7 is the last corner of the second quad, at the bottom right.
		Assert.Equal(new Vector3(0.5f, -0.5f, 0), mesh.vertices[7]);
		// A sits at the top left of its page, which is uv (0, 1).
		Assert.Equal(new Vector2(0, 1), mesh.uv[0]);
		// A is on page 0 and B on page 1, so each submesh holds one quad as 6 indices.
		Assert.Equal((6, 6), (mesh.GetTriangles(0).Length, mesh.GetTriangles(1).Length));

		text.SetText("B?B");
		mesh = textObj.GetComponent<MeshFilter>().sharedMesh;
		// '?' has no glyph and is skipped: two B quads give 8 vertices, with all 12 indices on
		// page 1 and none on page 0.
		Assert.Equal((8, 0, 12), (mesh.vertexCount, mesh.GetTriangles(0).Length, mesh.GetTriangles(1).Length));
	}

	[Fact]
	public void DebugLogGuiShowsTheLogAfterItsButtonIsPressed()
	{
		new GameObject("log").AddComponent<PB_DebugLogGUI>();
		Host.Step();
		UnityEngine.Debug.Log("first line");
		Host.Step();
		// Logged text stays hidden until the Log button is pressed.
		Assert.DoesNotContain(GUI.Drawn, d => d.Contains("first line"));

		GUI.Press("Log");
		// Two frames after the press the entry is drawn with its log type in brackets.
		Host.RunFrames(2);
		Assert.Contains(GUI.Drawn, d => d.Contains("[Log] first line"));
	}
}
