// Stands in for the UI sprite library (EZ GUI): EZTransition, a named set of animation elements
// (an ANIM_TYPE with its AnimParams each) played together on a main subject and its sub-subjects;
// when every element has ended, the transition's end delegates are called. EZTransitionList holds
// the transitions of a control state.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AnimParams
{
	public EZAnimation.ANIM_MODE mode = EZAnimation.ANIM_MODE.FromTo;
	public EZAnimation.EASING_TYPE easing = EZAnimation.EASING_TYPE.Linear;
	public float duration;
	public float delay;
	public float floatVal;
	public float floatVal2;
	public Vector3 vec;
	public Vector3 vec2;
	public Color color = Color.white;
	public Color color2 = Color.white;
}

[Serializable]
public class EZTransition
{
	public delegate void OnTransitionEndDelegate(EZTransition transition);

	public string name = "";
	public EZAnimation.ANIM_TYPE[] animationTypes = new EZAnimation.ANIM_TYPE[0];
	public AnimParams[] animParams = new AnimParams[0];

	// Play-time state, kept outside the serialized fields so that a copy made by Instantiate starts
	// without subjects, running elements or delegates.
	class State
	{
		public GameObject mainSubject;
		public readonly List<GameObject> subSubjects = new List<GameObject>();
		public readonly List<EZAnimation> running = new List<EZAnimation>();
		public OnTransitionEndDelegate endDelegates;
	}
	static readonly System.Runtime.CompilerServices.ConditionalWeakTable<EZTransition, State> s_states = new System.Runtime.CompilerServices.ConditionalWeakTable<EZTransition, State>();
	State St { get { return s_states.GetValue(this, t => new State()); } }
	List<GameObject> m_subSubjects { get { return St.subSubjects; } }
	List<EZAnimation> m_running { get { return St.running; } }

	public EZTransition() { }
	public EZTransition(string n) { name = n; }

	public GameObject MainSubject
	{
		get { return St.mainSubject; }
		set { St.mainSubject = value; }
	}

	public void AddSubSubject(GameObject go)
	{
		if (go != null && !m_subSubjects.Contains(go)) m_subSubjects.Add(go);
	}

	/// Adds the object and everything under it as sub-subjects.
	public void AddSubSubjectChildrenRecursive(GameObject go)
	{
		if (go == null) return;
		AddSubSubject(go);
		foreach (Transform child in go.transform) AddSubSubjectChildrenRecursive(child.gameObject);
	}

	public AnimParams AddElement(EZAnimation.ANIM_TYPE type)
	{
		var types = new EZAnimation.ANIM_TYPE[animationTypes.Length + 1];
		var parms = new AnimParams[animParams.Length + 1];
		Array.Copy(animationTypes, types, animationTypes.Length);
		Array.Copy(animParams, parms, animParams.Length);
		types[types.Length - 1] = type;
		parms[parms.Length - 1] = new AnimParams();
		animationTypes = types;
		animParams = parms;
		return parms[parms.Length - 1];
	}

	public void AddTransitionEndDelegate(OnTransitionEndDelegate del) { St.endDelegates += del; }
	public void RemoveTransitionEndDelegate(OnTransitionEndDelegate del) { St.endDelegates -= del; }

	/// Plays every element on the main subject and the sub-subjects.
	public void Start()
	{
		StopSafe();
		var subjects = new List<GameObject>();
		if (MainSubject != null) subjects.Add(MainSubject);
		foreach (GameObject go in m_subSubjects) if (go != null && !subjects.Contains(go)) subjects.Add(go);
		int count = Mathf.Min(animationTypes.Length, animParams.Length);
		var started = new List<EZAnimation>();
		for (int i = 0; i < count; i++)
			foreach (GameObject go in subjects)
				started.Add(Play(animationTypes[i], animParams[i] ?? new AnimParams(), go));
		m_running.AddRange(started);
		if (m_running.Count == 0) St.endDelegates?.Invoke(this);
	}

	/// Stops the running elements at their end values without calling the end delegates.
	public void StopSafe()
	{
		foreach (EZAnimation a in m_running.ToArray())
			a.Stop(true);
		m_running.Clear();
	}

	void ElementEnded(EZAnimation anim)
	{
		if (!m_running.Remove(anim)) return;
		if (m_running.Count == 0) St.endDelegates?.Invoke(this);
	}

	EZAnimation Play(EZAnimation.ANIM_TYPE type, AnimParams p, GameObject go)
	{
		EZAnimation.Interpolator interp = EZAnimation.GetInterpolator(p.easing);
		EZAnimation.CompletionDelegate end = ElementEnded;
		switch (type)
		{
			case EZAnimation.ANIM_TYPE.Alpha:
				return AnimateAction.Do(go, null, f => AnimateFadeAlpha.SetAlpha(go, p.floatVal + (p.floatVal2 - p.floatVal) * f, false, true), interp, p.duration, p.delay, end);
			case EZAnimation.ANIM_TYPE.COLOR:
				return FadeSprite.Do(go, p.mode, p.color, p.color2, interp, p.duration, p.delay, null, end);
			case EZAnimation.ANIM_TYPE.Scale:
				return AnimateScale.Do(go, p.mode, p.vec, p.vec2, interp, p.duration, p.delay, null, end);
			case EZAnimation.ANIM_TYPE.WhiteOut:
				{
					// Starts white and fades back (floatVal to floatVal2 of the way) to the colour the
					// renderer had.
					Renderer r = go.GetComponent<Renderer>();
					Color orig = Color.white;
					return AnimateAction.Do(go,
						() => { if (r != null && r.sharedMaterial != null) orig = r.sharedMaterial.color; },
						f =>
						{
							if (r == null || r.sharedMaterial == null) return;
							float k = Mathf.Clamp01(p.floatVal + (p.floatVal2 - p.floatVal) * f);
							r.sharedMaterial.color = Color.white + (orig - Color.white) * k;
						},
						interp, p.duration, p.delay, end);
				}
			default:
				return AnimateAction.Do(go, null, null, interp, p.duration, p.delay, end);
		}
	}
}

[Serializable]
public class EZTransitionList
{
}
