/*
 * Drives the project's slide list, counting numeric label and button highlight effect through
 * whole frames of the engine host, asserting positions, active flags and callback order. The
 * slide-list tests build a camera and a row of pages, feed the list press, drag and release events
 * made by Pointer, then run the host long enough for the list to settle. The camera scale is
 * static and shared, so the one test that raises it relies on Dispose to put it back to 1 for the
 * tests that follow.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The project's UI helpers on the UI library stand-in, driven frame by frame.
/// </summary>
public class UIHelperTests : EngineTest
{
	/// <summary>
	/// Only x varies: origPos is where the press began and devicePos is where the pointer is now,
	/// so each event carries the whole drag toX - fromX at a fixed y of 240.
	/// </summary>
	static POINTER_INFO Pointer(POINTER_INFO.INPUT_EVENT evt, float fromX, float toX)
	{
		return new POINTER_INFO { evt = evt, origPos = new Vector3(fromX, 240f, 0f), devicePos = new Vector3(toX, 240f, 0f) };
	}

	[Fact]
	public void SlideListMovesToTheNextPageOnADragAndReportsTheNewSelection()
	{
		var cameraObject = new GameObject("Main Camera") { tag = "MainCamera" };
		var camera = cameraObject.AddComponent<Camera>();
		camera.orthographic = true;
		// An orthographic size of half the screen height makes one world unit one pixel, so the
		// page offsets asserted below read directly in pixels.
		camera.orthographicSize = Screen.height * 0.5f;

		// The layout is scaled by the camera scale (here 2: 400 becomes 800-pixel pages).
		EZCamera.m_CameraScale = 2f;
		var list = new GameObject("pages").AddComponent<UISlideList>();
		list.orientation = UISlideList.ORIENTATION.HORIZONTAL;
		list.viewableArea = new Vector2(400f, 300f);
		var pages = new GameObject[3];
		for (int i = 0; i < pages.Length; i++)
		{
			pages[i] = new GameObject("page" + i);
			pages[i].AddComponent<UIListItem>();
		}
		list.sceneObjects = pages;
		var changes = new List<(int from, int to)>();
		list.OnChangeSelected = (from, to) => changes.Add((from, to));

		Host.Step();
		Assert.Equal(0, list.GetSelectedIndex());
		Assert.True(pages[0].active);
		Assert.False(pages[1].active);

		// A drag of 180 pixels to the left moves the page with the finger, then a flick on release.
		list.OnInput(Pointer(POINTER_INFO.INPUT_EVENT.PRESS, 600f, 600f));
		// Two drags in a row: the page follows the latest devicePos measured from the press, 420 -
		// 600 = -180, not the -330 that summing both steps would give.
		list.OnInput(Pointer(POINTER_INFO.INPUT_EVENT.DRAG, 600f, 450f));
		list.OnInput(Pointer(POINTER_INFO.INPUT_EVENT.DRAG, 600f, 420f));
		Assert.Equal(-180f, pages[0].transform.localPosition.x, 3);
		// No selection change is reported while the pointer is still down.
		Assert.Empty(changes);
		// Release at 380 makes the drag 220 pixels, under half of an 800-pixel page, yet the
		// selection still moves to page 1; half a second of frames lets the slide finish.
		list.OnInput(Pointer(POINTER_INFO.INPUT_EVENT.RELEASE, 600f, 380f));
		Host.RunFor(0.5f);

		Assert.Equal(new[] { (0, 1) }, changes);
		Assert.Equal(1, list.GetSelectedIndex());
		Assert.True(pages[1].active);
		Assert.False(pages[0].active);
		Assert.Equal(0f, pages[1].transform.localPosition.x, 3);
	}

	/// <summary>
	/// Shared setup for the later slide-list tests: count pages, each with a list item, handed to
	/// the list, laid out 300 pixels apart as the asserted offsets show.
	/// </summary>
	static GameObject[] SlidePages(UISlideList list, int count)
	{
		// Pointer positions are clamped to the screen, which an earlier test may have turned.
		Screen.SetResolution(960, 640, true);
		var camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		camera.orthographic = true;
		list.viewableArea = new Vector2(300f, 200f);
		var pages = new GameObject[count];
		for (int i = 0; i < pages.Length; i++)
		{
			pages[i] = new GameObject("page" + i);
			pages[i].AddComponent<UIListItem>();
		}
		list.sceneObjects = pages;
		return pages;
	}

	[Fact]
	public void SlideListShowsThePagesInViewWhileADragGoesPastTheNextPage()
	{
		var list = new GameObject("pages").AddComponent<UISlideList>();
		var pages = SlidePages(list, 4);
		Host.Step();

		// 480 pixels to the left is 1.6 pages: page 1 shows on the left, page 2 on the right.
		list.OnInput(Pointer(POINTER_INFO.INPUT_EVENT.PRESS, 700f, 700f));
		// Pages sit 300 apart, so page 1 rests at 300 - 480 = -180 and page 2 at 600 - 480 = 120;
		// page 0 at -480 is out of view and switched off.
		list.OnInput(Pointer(POINTER_INFO.INPUT_EVENT.DRAG, 700f, 220f));
		Assert.Equal(-180f, pages[1].transform.localPosition.x, 3);
		Assert.Equal(120f, pages[2].transform.localPosition.x, 3);
		Assert.True(pages[1].active);
		Assert.True(pages[2].active);
		Assert.False(pages[0].active);
	}

	[Fact]
	public void SlideListWithLoopCycleWrapsFromTheFirstPageToTheLast()
	{
		var list = new GameObject("pages").AddComponent<UISlideList>();
		var pages = SlidePages(list, 3);
		list.loopCycle = true;
		var changes = new List<(int from, int to)>();
		list.OnChangeSelected = (from, to) => changes.Add((from, to));
		Host.Step();

		// 90 pixels to the right on the first page brings the last page in on its left.
		list.OnInput(Pointer(POINTER_INFO.INPUT_EVENT.PRESS, 400f, 400f));
		// With loopCycle the page before page 0 is the last one: page 0 moves to +90 and page 2,
		// one page to its left, to 90 - 300 = -210.
		list.OnInput(Pointer(POINTER_INFO.INPUT_EVENT.DRAG, 400f, 490f));
		Assert.True(pages[2].active);
		Assert.Equal(-210f, pages[2].transform.localPosition.x, 3);
		Assert.Equal(90f, pages[0].transform.localPosition.x, 3);
		// Release at +120 is under half of a 300-pixel page, yet the selection goes from 0 to 2
		// and page 2 ends centred at 0.
		list.OnInput(Pointer(POINTER_INFO.INPUT_EVENT.RELEASE, 400f, 520f));
		Host.RunFor(0.5f);

		Assert.Equal(new[] { (0, 2) }, changes);
		Assert.Equal(2, list.GetSelectedIndex());
		Assert.Equal(0f, pages[2].transform.localPosition.x, 3);
		Assert.False(pages[0].active);
	}

	/// <summary>
	/// Runs after each test in this class and undoes the static camera scale before the base reset.
	/// </summary>
	public override void Dispose()
	{
		EZCamera.m_CameraScale = 1f;
		base.Dispose();
	}

	[Fact]
	public void NumericCountsUpToItsNewValueOverItsDelayAndThenCallsItsEndHandler()
	{
		var numeric = new GameObject("score").AddComponent<UINumeric>();
		numeric.delayTime = 0.5f;
		int ended = 0;
		numeric.OnEndedCountValue = () => ended++;
		Host.Step();
		Assert.Equal("0", numeric.Text);

		numeric.Value = 1000;
		var shown = new List<int>();
		var clock = Stopwatch.StartNew();
		// Frames are stepped against the wall clock, 15 ms apart, until the end handler fires; the
		// 5-second cap ends the loop if it never does.
		while (ended == 0 && clock.Elapsed.TotalSeconds < 5)
		{
			Thread.Sleep(15);
			Host.Step();
			shown.Add(int.Parse(numeric.Text));
		}

		Assert.Equal(1, ended);
		// The count must take close to its 0.5-second delay; the floor sits 0.05 s under it.
		Assert.True(clock.Elapsed.TotalSeconds >= 0.45);
		Assert.Equal("1000", numeric.Text);
		// At least one in-between value must appear, and the values shown may never go down.
		Assert.Contains(shown, v => v > 0 && v < 1000);
		for (int i = 1; i < shown.Count; i++) Assert.True(shown[i] >= shown[i - 1]);
		// Three more frames show the end handler fires only once.
		Host.RunFrames(3);
		Assert.Equal(1, ended);
	}

	[Fact]
	public void ButtonHighlightCallsItsHandlerWithTrueThenFalseAsTheFramesPass()
	{
		var button = new GameObject("button");
		button.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Sprite"));
		button.AddComponent<EZAnimate>();
		var effect = button.AddComponent<EZButtonEffect>();
		Host.Step();

		var calls = new List<bool>();
		var scales = new List<float>();
		object[] passed = null;
		// The handler records the flag and the button's x scale at each call, so the scale at
		// begin (1.05) and at end (1.0) can be checked.
		effect.BeginHighlight((isBeginEnd, param) =>
		{
			calls.Add(isBeginEnd);
			scales.Add(button.transform.localScale.x);
			passed = param;
		}, "buy");
		// One frame is not enough for the begin call; it arrives within 0.12 s and the end call
		// within the next 0.12 s.
		Host.Step();
		Assert.Empty(calls);

		Host.RunFor(0.12f);
		Assert.Equal(new[] { true }, calls);

		Host.RunFor(0.12f);
		Assert.Equal(new[] { true, false }, calls);
		Assert.Equal(1.05f, scales[0], 3);
		Assert.Equal(1f, scales[1], 3);
		Assert.Equal(1f, button.transform.localScale.x, 3);
		// The trailing "buy" reaches the handler inside its object array.
		Assert.Equal(new object[] { "buy" }, passed);
	}
}
