// Stands in for the UI sprite library (EZ GUI): EZAnimation and its kinds (AnimatePosition,
// AnimateScale, AnimateRotation, FadeSprite, and the project's additions AnimateScreenInOut and
// AnimateFadeAlpha), run by EZAnimator on the frame loop. An animation waits its delay, calls its
// start delegate, moves its subject over its duration through the easing curve, leaves the
// subject at the end value and then calls its end delegate.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class EZAnimation
{
	public enum ANIM_TYPE
	{
		/// Local scale from vec to vec2.
		Scale,
		/// Alpha of the subject's sprite or text (project addition).
		Alpha, ALPHA = Alpha,
		/// Colour of the subject's sprite or text (project addition).
		COLOR,
		/// A white flash that fades back to the original colour (project addition).
		WhiteOut,
		/// A timed step of a transition sequence that changes nothing itself (project addition).
		EZTransitionSeq,
	}

	public enum ANIM_MODE
	{
		/// With one value: by that amount from the current value.
		By,
		/// With one value: from it to the current value.
		From,
		FromTo,
		/// With one value: from the current value to it.
		To,
		TO_FROM,
	}

	public enum EASING_TYPE
	{
		Linear, LINEAR = Linear, Linear_NoSpeedXml,
		None,
		Instant,
		Ease,
		QuadEaseIn, QuadratIn = QuadEaseIn, Quadratic_In = QuadEaseIn,
		QuadEaseInOut,
		CubicEaseInOut,
		QuartEaseOut,
		QuintInOut,
		easeOutQuint,
		ExponentialIn,
		ExponentialOut,
		InOutExpo,
		CircInOut,
		BackEaseOut,
		Back_InOut,
		BounceOut,
		ElasticOut,
		Elastic_OutEnd,
		Spring,
	}

	public delegate void CompletionDelegate(EZAnimation anim);

	/// Value at time t of a move from start by delta over duration.
	public delegate float Interpolator(float time, float start, float delta, float duration);

	public static Interpolator GetInterpolator(EASING_TYPE type)
	{
		Func<float, float> f = Curve(type);
		return (t, b, c, d) => b + c * (d <= 0f ? 1f : f(Mathf.Clamp01(t / d)));
	}

	// Eased progress for a progress p in 0..1.
	static Func<float, float> Curve(EASING_TYPE type)
	{
		switch (type)
		{
			case EASING_TYPE.Instant: return p => 1f;
			case EASING_TYPE.Ease: return p => 0.5f - 0.5f * Mathf.Cos(p * Mathf.PI);
			case EASING_TYPE.QuadEaseIn: return p => p * p;
			case EASING_TYPE.QuadEaseInOut: return p => p < 0.5f ? 2f * p * p : 1f - 2f * (1f - p) * (1f - p);
			case EASING_TYPE.CubicEaseInOut: return p => p < 0.5f ? 4f * p * p * p : 1f - 4f * Pow(1f - p, 3);
			case EASING_TYPE.QuartEaseOut: return p => 1f - Pow(1f - p, 4);
			case EASING_TYPE.QuintInOut: return p => p < 0.5f ? 16f * Pow(p, 5) : 1f - 16f * Pow(1f - p, 5);
			case EASING_TYPE.easeOutQuint: return p => 1f - Pow(1f - p, 5);
			case EASING_TYPE.ExponentialIn: return p => p <= 0f ? 0f : Mathf.Pow(2f, 10f * (p - 1f));
			case EASING_TYPE.ExponentialOut: return p => p >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * p);
			case EASING_TYPE.InOutExpo:
				return p => p <= 0f ? 0f : p >= 1f ? 1f : p < 0.5f ? 0.5f * Mathf.Pow(2f, 20f * p - 10f) : 1f - 0.5f * Mathf.Pow(2f, -20f * p + 10f);
			case EASING_TYPE.CircInOut:
				return p => p < 0.5f ? 0.5f * (1f - Mathf.Sqrt(1f - 4f * p * p)) : 0.5f * (Mathf.Sqrt(1f - Pow(2f * p - 2f, 2)) + 1f);
			case EASING_TYPE.BackEaseOut: return p => 1f + 2.70158f * Pow(p - 1f, 3) + 1.70158f * Pow(p - 1f, 2);
			case EASING_TYPE.Back_InOut:
				return p => p < 0.5f ? Pow(2f * p, 2) * (3.5949095f * 2f * p - 2.5949095f) / 2f : (Pow(2f * p - 2f, 2) * (3.5949095f * (2f * p - 2f) + 2.5949095f) + 2f) / 2f;
			case EASING_TYPE.BounceOut: return Bounce;
			case EASING_TYPE.ElasticOut:
			case EASING_TYPE.Elastic_OutEnd:
				return p => p <= 0f ? 0f : p >= 1f ? 1f : Mathf.Pow(2f, -10f * p) * Mathf.Sin((p * 10f - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;
			case EASING_TYPE.Spring:
				return p => (Mathf.Sin(p * Mathf.PI * (0.2f + 2.5f * p * p * p)) * Mathf.Pow(1f - p, 2.2f) + p) * (1f + 1.2f * (1f - p));
			default: return p => p;
		}
	}

	static float Pow(float x, int n) { float r = 1f; for (int i = 0; i < n; i++) r *= x; return r; }

	static float Bounce(float p)
	{
		if (p < 1f / 2.75f) return 7.5625f * p * p;
		if (p < 2f / 2.75f) { p -= 1.5f / 2.75f; return 7.5625f * p * p + 0.75f; }
		if (p < 2.5f / 2.75f) { p -= 2.25f / 2.75f; return 7.5625f * p * p + 0.9375f; }
		p -= 2.625f / 2.75f;
		return 7.5625f * p * p + 0.984375f;
	}

	// --- one running animation ---

	protected object subject;
	protected float duration;
	protected float delay;
	protected Interpolator interpolator;
	protected CompletionDelegate startDelegate;
	protected CompletionDelegate completedDelegate;
	protected float elapsed;
	protected bool started;
	protected bool running;

	internal bool Running { get { return running; } }

	public object GetSubject() { return subject; }

	protected GameObject SubjectObject { get { return subject as GameObject ?? (subject as Component)?.gameObject; } }

	/// Captures the start value and shows it.
	protected abstract void Begin();

	/// Shows the value at eased progress f (0 = start, 1 = end).
	protected abstract void Apply(float f);

	protected void Run(object subj, Interpolator interp, float dur, float del, CompletionDelegate startDel, CompletionDelegate endDel)
	{
		subject = subj;
		interpolator = interp ?? GetInterpolator(EASING_TYPE.Linear);
		duration = Mathf.Max(0f, dur);
		delay = Mathf.Max(0f, del);
		startDelegate = startDel;
		completedDelegate = endDel;
		running = true;
		EZAnimator.instance.Add(this);
		if (delay <= 0f) StartNow();
	}

	void StartNow()
	{
		started = true;
		Begin();
		Apply(interpolator(0f, 0f, 1f, duration));
		startDelegate?.Invoke(this);
	}

	bool SubjectGone()
	{
		if (subject is UnityEngine.Object o) return o == null;
		return subject == null;
	}

	// Advances by dt; false once the animation is over (its end delegate is then due).
	internal bool Step(float dt)
	{
		if (!running) return false;
		if (SubjectGone()) { running = false; return false; }
		elapsed += dt;
		if (!started)
		{
			if (elapsed < delay - 1e-5f) return true;
			StartNow();
		}
		float t = elapsed - delay;
		if (t >= duration - 1e-5f)
		{
			Apply(1f);
			running = false;
			return false;
		}
		Apply(interpolator(t, 0f, 1f, duration));
		return true;
	}

	internal void CallEnd()
	{
		if (SubjectGone()) return;
		completedDelegate?.Invoke(this);
	}

	/// Stops where it is; with end, jumps to the end value first. No delegate is called.
	internal void Stop(bool end)
	{
		if (!running) return;
		if (end && !SubjectGone())
		{
			if (!started) { started = true; Begin(); }
			Apply(1f);
		}
		running = false;
	}

	protected static Vector3 Lerp(Vector3 a, Vector3 b, float f) { return a + (b - a) * f; }
	protected static Color Lerp(Color a, Color b, float f) { return a + (b - a) * f; }
}

/// Moves an object's local position.
public class AnimatePosition : EZAnimation
{
	EZAnimation.ANIM_MODE m_mode;
	Vector3 m_begin, m_dest, m_vec;
	bool m_single;

	/// One value: by it (By), to it (To) or from it (From) relative to the current position.
	public static AnimatePosition Do(GameObject sub, ANIM_MODE mode, Vector3 vec, Interpolator interp, float dur, float delay, CompletionDelegate startDel, CompletionDelegate endDel)
	{
		var a = new AnimatePosition { m_mode = mode, m_vec = vec, m_single = true };
		a.Run(sub, interp, dur, delay, startDel, endDel);
		return a;
	}

	/// From begin to dest; each flag multiplies that coordinate by the camera scale
	/// (EZCamera.CameraScale) first, for values given in layout pixels.
	public static AnimatePosition Do(GameObject sub, ANIM_MODE mode, Vector3 begin, Vector3 dest, bool scaleBeginX, bool scaleBeginY, bool scaleDestX, bool scaleDestY,
		Interpolator interp, float dur, float delay = 0f, CompletionDelegate startDel = null, CompletionDelegate endDel = null)
	{
		float s = EZCamera.CameraScale;
		if (scaleBeginX) begin.x *= s;
		if (scaleBeginY) begin.y *= s;
		if (scaleDestX) dest.x *= s;
		if (scaleDestY) dest.y *= s;
		var a = new AnimatePosition { m_mode = mode, m_begin = begin, m_dest = dest };
		a.Run(sub, interp, dur, delay, startDel, endDel);
		return a;
	}

	protected override void Begin()
	{
		if (!m_single) return;
		Vector3 cur = SubjectObject.transform.localPosition;
		switch (m_mode)
		{
			case ANIM_MODE.By: m_begin = cur; m_dest = cur + m_vec; break;
			case ANIM_MODE.From: m_begin = m_vec; m_dest = cur; break;
			default: m_begin = cur; m_dest = m_vec; break;
		}
	}

	protected override void Apply(float f) { SubjectObject.transform.localPosition = Lerp(m_begin, m_dest, f); }
}

/// Changes an object's local scale from begin to dest.
public class AnimateScale : EZAnimation
{
	Vector3 m_begin, m_dest;

	public static AnimateScale Do(GameObject sub, ANIM_MODE mode, Vector3 begin, Vector3 dest, Interpolator interp, float dur, float delay = 0f, CompletionDelegate startDel = null, CompletionDelegate endDel = null)
	{
		var a = new AnimateScale { m_begin = begin, m_dest = dest };
		a.Run(sub, interp, dur, delay, startDel, endDel);
		return a;
	}

	protected override void Begin() { }
	protected override void Apply(float f) { SubjectObject.transform.localScale = Lerp(m_begin, m_dest, f); }
}

/// Turns an object's local Euler angles from begin to dest (a whole turn is a whole turn).
public class AnimateRotation : EZAnimation
{
	Vector3 m_begin, m_dest;

	public static AnimateRotation Do(GameObject sub, ANIM_MODE mode, Vector3 begin, Vector3 dest, Interpolator interp, float dur, float delay = 0f, CompletionDelegate startDel = null, CompletionDelegate endDel = null)
	{
		var a = new AnimateRotation { m_begin = begin, m_dest = dest };
		a.Run(sub, interp, dur, delay, startDel, endDel);
		return a;
	}

	protected override void Begin() { }
	protected override void Apply(float f) { SubjectObject.transform.localRotation = Quaternion.Euler(Lerp(m_begin, m_dest, f)); }
}

/// Slides an object onto or off the screen (project addition): by dir x contentSize from
/// basePos (world position); in, it comes from there to basePos, out, it goes from basePos there.
public class AnimateScreenInOut : EZAnimation
{
	Vector3 m_begin, m_dest;

	public static AnimateScreenInOut Do(GameObject sub, float dirX, float dirY, bool bIn, Vector3 basePos, Vector3 contentSize, Interpolator interp, float dur,
		float delay = 0f, CompletionDelegate startDel = null, CompletionDelegate endDel = null)
	{
		Vector3 away = basePos + new Vector3(dirX * contentSize.x, dirY * contentSize.y, 0f);
		var a = new AnimateScreenInOut { m_begin = bIn ? away : basePos, m_dest = bIn ? basePos : away };
		a.Run(sub, interp, dur, delay, startDel, endDel);
		return a;
	}

	protected override void Begin() { }
	protected override void Apply(float f) { SubjectObject.transform.position = Lerp(m_begin, m_dest, f); }
}

/// Fades the alpha of the sprites and texts on an object and under it (project addition), from
/// one alpha to another; includeInactive takes in the ones under inactive children too.
public class AnimateFadeAlpha : EZAnimation
{
	float m_from, m_to;
	bool m_includeInactive;

	public static AnimateFadeAlpha Do(GameObject sub, ANIM_MODE mode, float from, float to, bool includeInactive, Interpolator interp, float dur, float delay,
		CompletionDelegate startDel = null, CompletionDelegate endDel = null)
	{
		var a = new AnimateFadeAlpha { m_from = from, m_to = to, m_includeInactive = includeInactive };
		a.Run(sub, interp, dur, delay, startDel, endDel);
		return a;
	}

	protected override void Begin() { }

	protected override void Apply(float f)
	{
		SetAlpha(SubjectObject, m_from + (m_to - m_from) * f, true, m_includeInactive);
	}

	/// Sets the alpha of the sprites and texts on obj (and under it, when recursive). The
	/// project's own texts take it through their SetFadeAlpha(float).
	internal static void SetAlpha(GameObject obj, float alpha, bool recursive, bool includeInactive)
	{
		if (!includeInactive && !obj.activeSelf) return;
		foreach (SpriteRoot s in obj.GetComponents<SpriteRoot>()) { Color c = s.color; c.a = alpha; s.SetColor(c); }
		foreach (SpriteText t in obj.GetComponents<SpriteText>()) { Color c = t.color; c.a = alpha; t.SetColor(c); }
		obj.SendMessage("SetFadeAlpha", alpha, SendMessageOptions.DontRequireReceiver);
		if (!recursive) return;
		foreach (Transform child in obj.transform) SetAlpha(child.gameObject, alpha, true, includeInactive);
	}
}

/// Changes the colour of the sprite or sprite text on an object from one colour to another.
public class FadeSprite : EZAnimation
{
	Color m_begin, m_dest;

	public static FadeSprite Do(GameObject sub, ANIM_MODE mode, Color begin, Color dest, Interpolator interp, float dur, float delay = 0f, CompletionDelegate startDel = null, CompletionDelegate endDel = null)
	{
		var a = new FadeSprite { m_begin = begin, m_dest = dest };
		a.Run(sub, interp, dur, delay, startDel, endDel);
		return a;
	}

	protected override void Begin() { }

	protected override void Apply(float f)
	{
		Color c = Lerp(m_begin, m_dest, f);
		GameObject obj = SubjectObject;
		foreach (SpriteRoot s in obj.GetComponents<SpriteRoot>()) s.SetColor(c);
		foreach (SpriteText t in obj.GetComponents<SpriteText>()) t.SetColor(c);
	}
}

/// A transition element that runs an action over time (WhiteOut, the timed sequence step).
internal class AnimateAction : EZAnimation
{
	Action m_begin;
	Action<float> m_apply;

	public static AnimateAction Do(GameObject sub, Action begin, Action<float> apply, Interpolator interp, float dur, float delay, CompletionDelegate endDel)
	{
		var a = new AnimateAction { m_begin = begin, m_apply = apply };
		a.Run(sub, interp, dur, delay, null, endDel);
		return a;
	}

	protected override void Begin() { m_begin?.Invoke(); }
	protected override void Apply(float f) { m_apply?.Invoke(f); }
}

/// Runs the animations on the frame loop.
public class EZAnimator : MonoBehaviour
{
	static EZAnimator s_instance;
	readonly List<EZAnimation> m_anims = new List<EZAnimation>();

	public static bool Exists() { return s_instance != null; }

	public static EZAnimator instance
	{
		get
		{
			if (s_instance == null)
			{
				var go = new GameObject("EZAnimator");
				DontDestroyOnLoad(go);
				s_instance = go.AddComponent<EZAnimator>();
			}
			return s_instance;
		}
	}

	internal void Add(EZAnimation anim) { m_anims.Add(anim); }

	/// Stops the animations of a subject (a GameObject or a component) where they are.
	public void Stop(object subject) { Stop(subject, false); }

	/// Stops the animations of a subject; with end, each first jumps to its end value.
	public void Stop(object subject, bool end)
	{
		foreach (EZAnimation a in m_anims.ToArray())
			if (a.Running && Equals(a.GetSubject(), subject))
			{
				a.Stop(end);
				m_anims.Remove(a);
			}
	}

	void Update()
	{
		foreach (EZAnimation a in m_anims.ToArray())
		{
			if (!m_anims.Contains(a)) continue;
			if (!a.Running) { m_anims.Remove(a); continue; }
			if (!a.Step(Time.deltaTime))
			{
				m_anims.Remove(a);
				a.CallEnd();
			}
		}
	}
}
