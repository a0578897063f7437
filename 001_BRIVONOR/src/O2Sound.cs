using UnityEngine;

public class O2Sound : O2Node
{
	/// <summary>
	/// Play AudioClip.
	/// </summary>
	/// <param name="time">Time.</param>
	/// <param name="clip">Clip.</param>
	/// <param name="fVolume">F volume.</param>
	/// <param name="fPan">F pan.</param>
	/// <param name="bLoop">If set to <c>true</c> b loop.</param>
	public void Play(float time, AudioClip clip, float fVolume,float fPan,bool bLoop)
	{
		if(time < 0)
			time = 0;

		audio.clip = clip;
		audio.loop = bLoop;
		audio.time = time;
		audio.volume = fVolume;
		audio.pan = fPan;
		audio.Play();

		if(bLoop)
			Begin(float.MaxValue);
		else if(clip.length <= time)
			Begin(0.01f);
		else
			Begin(clip.length - time);

	}
	
	protected override void DoAwake ()
	{
		gameObject.AddComponent<AudioSource>();
		audio.panLevel = 0f;
	}
	
	/// <summary>
	/// Set volume.
	/// </summary>
	/// <param name="fVolume">F volume.</param>
	public void SetVolume(float fVolume)
	{
		if( audio ) 
			audio.volume = fVolume;
	}

	/// <summary>
	/// Pause.
	/// </summary>
	public void Pause()
	{
		if( audio ) 
			audio.Pause();
		// The countdown stops with the sound, so a long pause does not time the node out.
		enabled = false;
	}
	
	/// <summary>
	/// Resume.
	/// </summary>
	public void Resume()
	{
		enabled = true;
		if( audio ) 
			audio.Play();
	}
}
