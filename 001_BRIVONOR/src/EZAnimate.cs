/*
 * Plays transitions kept in a growable array on the object it sits on, and gives an editor ways to
 * edit that array. Play requests made before DoStart runs in play mode are stored in
 * playAnimOnStart and defaultAnim and run later. Until then, bStart blocks playing, stopping and
 * the enable and disable handlers. Only one transition, currentAnim, runs at a time, because
 * PlayAnim always stops the previous one first.
 */
using UnityEngine;

[AddComponentMenu("EZ GUI/Animate")]
public class EZAnimate : UnityBehaviour 
{
	public bool playAnimOnStart = false;
	public bool playAnimOnEnable = false;
	public int defaultAnim = 0;
	
	[HideInInspector]
	public EZTransition[] transitions = new EZTransition[0];
	public GameObject[] subSubjects = new GameObject[0];
	
	private EZTransition currentAnim = null;
	
	/// <summary>
	/// Set by DoStart during play, or by ForceStart; until then PlayAnim only records the request.
	/// </summary>
	private bool bStart = false;
	
	protected override void DoStart()
	{
		if(Application.isPlaying)
		{
			bStart = true;
			
			if(playAnimOnStart == true && defaultAnim < transitions.Length)
				PlayAnim(defaultAnim);
		}
	}
	
	public void PlayAnim(int index)
	{
		// Before start, the request becomes the default so DoStart plays it; e.g. PlayAnim(2) sets
		// defaultAnim to 2, which plays if at least three transitions exist.
		if(bStart == false)
		{
			playAnimOnStart = true;
			defaultAnim = index;
			return;
		}
		
		StopAnim();
		
		if(index >= transitions.Length)
			return;
		
		currentAnim = transitions[index];
		
		// Subjects are bound only on a transition's first play, so subSubjects are added to it
		// once.
		if(currentAnim.MainSubject == null)
		{
			currentAnim.MainSubject = gameObject;
			
			foreach(GameObject subSubject in subSubjects)
				currentAnim.AddSubSubject(subSubject);
		}
		
		currentAnim.Start();
	}
	
	public void PlayAnim(string name)
	{
		// The first transition with a matching name wins.
		for(int i = 0; i < transitions.Length; i++)
		{
			if(transitions[i].name == name)
			{
				PlayAnim(i);
				return;
			}
		}
		
		Debug.LogError("ERROR: Animation \"" + name + "\" not found!");
	}
	
	// stops the current animation
	public void StopAnim()
	{
		if(bStart == false)
			return;
		
		if(currentAnim != null)
		{
			currentAnim.StopSafe();
			currentAnim = null;
		      
			EZAnimator.instance.Stop(gameObject, true);
		}
	}
	
	public string[] GetNames()
	{
		string[] names = new string[transitions.Length];
		
		// Each label puts the index before the name, as "0 - name".
		for(int i = 0; i < transitions.Length; i++)
			names[i] = i.ToString() + " - " + transitions[i].name;
		
		return names;
	}
	
	public EZTransition GetTransition(string name)
	{
		for(int i = 0; i < transitions.Length; i++)
		{
			if(transitions[i].name == name)
				return transitions[i];
		}
		
		return null;
	}
	
	public EZTransition GetTransition(int index)
	{
		if(index < transitions.Length)
			return transitions[index];
		else
			return null;
	}
	
	public int GetIndex(string name)
	{
		for(int i = 0; i < transitions.Length; i++)
		{
			if(transitions[i].name == name)
				return i;
		}
		
		return -1;
	}
	
	public string GetName(int index)
	{
		if(index < transitions.Length)
			return transitions[index].name;
		else
			return string.Empty;
	}
	
	public int Add()
	{
		EZTransition[] _transitions = transitions;
		
		// Arrays have a fixed size, so growing means copying into a new array one longer; with
		// three entries the new one lands at index 3.
		transitions = new EZTransition[_transitions.Length + 1];
		
		for(int i = 0; i < _transitions.Length; i++)
			transitions[i] = _transitions[i];
		
		transitions[transitions.Length - 1] = new EZTransition("none");
		
		return transitions.Length - 1;
	}
	
	public int AddTransition(EZTransition trans)
	{
		EZTransition[] _transitions = transitions;
		
		transitions = new EZTransition[_transitions.Length + 1];
		
		for(int i = 0; i < _transitions.Length; i++)
			transitions[i] = _transitions[i];
		
		transitions[transitions.Length - 1] = trans;
		
		return transitions.Length - 1;
	}
	
	public void Remove(int index)
	{
		if(transitions.Length == 0)
			return;
		
		EZTransition[] _transitions = transitions;
		
		transitions = new EZTransition[_transitions.Length - 1];
		
		// Entries at or after index move down one place; removing 1 from [A,B,C] gives [A,C].
		for(int i = 0; i < transitions.Length; i++)
		{
			if(i >= index)
				transitions[i] = _transitions[i + 1];
			else
				transitions[i] = _transitions[i];
		}
	}
	
	public void Remove(string name)
	{
		int index = GetIndex(name);
		if(index != -1)
			Remove(index);
	}
	
	public void SwapTransition(int index1, int index2)
	{
		EZTransition temp = transitions[index2];
		transitions[index2] = transitions[index1];
		transitions[index1] = temp;
	}
	
	public void SwapElement(int transIndex, int index1, int index2)
	{
		// Types and params are swapped together so each type keeps its parameters at the same
		// index.
		EZAnimation.ANIM_TYPE temp  = transitions[transIndex].animationTypes[index2];
		transitions[transIndex].animationTypes[index2] = transitions[transIndex].animationTypes[index1];
		transitions[transIndex].animationTypes[index1] = temp;
			
		AnimParams temp2  = transitions[transIndex].animParams[index2];
		transitions[transIndex].animParams[index2] = transitions[transIndex].animParams[index1];
		transitions[transIndex].animParams[index1] = temp2;
	}
	
	protected override void DoOnEnable()
	{
		// An enable before start is skipped, because DoStart handles the first play.
		if(bStart == false)
			return;
		
		if(Application.isPlaying == true)
		{
			if(playAnimOnEnable == true && defaultAnim < transitions.Length)
				PlayAnim(defaultAnim);
		}
	}
	
	protected override void DoOnDisable()
	{
		if(bStart == false)
			return;
		
		if(currentAnim != null)
			currentAnim = null;
		
		// The animator is only asked to stop during play and after EZAnimator.Exists returns true.
		if(Application.isPlaying == true && EZAnimator.Exists() == true)
		{
			EZAnimator.instance.Stop(gameObject);
			EZAnimator.instance.Stop(this);
		}
	}
	
	public void ForceStart()
	{
		bStart = true;
	}
}
