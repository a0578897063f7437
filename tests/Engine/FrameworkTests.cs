/*
 * Checks the call order of the project's behaviour base class and the reuse rules of its game
 * object pool. A Probe writes each Do hook into one static list that tests clear first; the
 * lifecycle test follows Awake and OnEnable at creation, Start and Update across frames, then the
 * deferred teardown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class FrameworkTests : EngineTest
{
	class Probe : UnityBehaviour
	{
		/// <summary>
		/// Static so calls from every probe land in one ordered list.
		/// </summary>
		public static List<string> Calls = new List<string>();
		public bool ThrowInStart;
		protected override void DoAwake() { Calls.Add(name + ".Awake"); }
		protected override void DoOnEnable() { Calls.Add(name + ".OnEnable"); }
		protected override void DoStart()
		{
			Calls.Add(name + ".Start");
			if (ThrowInStart) throw new InvalidOperationException("boom in " + name);
		}
		protected override void DoUpdate() { Calls.Add(name + ".Update"); }
		protected void Update() { DoUpdate(); }
		protected override void DoOnDisable() { Calls.Add(name + ".OnDisable"); }
		protected override void DoOnDestroy() { Calls.Add(name + ".OnDestroy"); }
	}

	[Fact]
	public void DoOverridesFollowTheEngineOrderAndAnExceptionDoesNotStopTheFrame()
	{
		Probe.Calls.Clear();
		var bad = new GameObject("bad").AddComponent<Probe>();
		bad.ThrowInStart = true;
		new GameObject("good").AddComponent<Probe>();
		// Awake and OnEnable run inside AddComponent, before any frame.
		Assert.Equal(new[] { "bad.Awake", "bad.OnEnable", "good.Awake", "good.OnEnable" }, Probe.Calls);

		Host.RunFrames(2);
		// GetRange(4, 6) skips the four creation calls; the exception from bad.Start is logged as
		// an error while good still starts and both update in each frame.
		Assert.Equal(new[] { "bad.Start", "good.Start", "bad.Update", "good.Update", "bad.Update", "good.Update" }, Probe.Calls.GetRange(4, 6));
		Assert.Contains(Logs, l => l.type == LogType.Error && l.text.Contains("boom in bad"));

		Probe.Calls.Clear();
		// OnDisable comes first and the inactive object gets no Update; the Destroy takes effect
		// only after the frame's updates, so good.Update precedes bad.OnDestroy.
		bad.gameObject.active = false;
		UnityEngine.Object.Destroy(bad.gameObject);
		Host.Step();
		Assert.Equal(new[] { "bad.OnDisable", "good.Update", "bad.OnDestroy" }, Probe.Calls);
		Assert.True(bad == null);
	}

	[Fact]
	public void GameObjectPoolHandsOutTakesBackAndReuses()
	{
		var prefab = new GameObject("item");
		int made = 0;
		// The factory counts each instance it makes from the prefab.
		var pool = new DRATERIA_GameObjectPool(prefab, p => { made++; return (GameObject)UnityEngine.Object.Instantiate(p); });
		pool.Add();
		Assert.Equal(1, pool.GetSize());

		// The object made by Add is handed out first, so only the second POP makes a new one,
		// bringing made to 2.
		GameObject a = pool.POP(), b = pool.POP();
		Assert.Equal(2, made);
		Assert.True(a.active && b.active);
		Assert.Equal(0, pool.GetSize());

		// A released object is deactivated and is the next one handed out, with no new instance.
		pool.Release(a);
		Assert.False(a.active);
		Assert.Same(a, pool.POP());
		Assert.Equal(2, made);

		// Destroy removes every object the pool made, including those still handed out, by the
		// next frame; the prefab is left alone.
		pool.Destroy();
		Host.Step();
		Assert.True(a == null && b == null);
		Assert.False(prefab == null);
	}
}
