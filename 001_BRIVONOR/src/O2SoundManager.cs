using UnityEngine;

public class O2SoundManager : O2Pool<O2SoundManager, O2Sound>
{
	private O2Sound m_mainSound = null;
    
	public O2Sound MainSound
	{
		get {return m_mainSound;}
	}

	protected void LateUpdate()
	{
		try
		{
			DoLateUpdate();
		}
		catch (System.Exception exp)
		{
			HandleException(exp);
		}
	}
	
	protected override void DoLateUpdate ()
	{
		if(m_mainSound != null)
		{
			if(m_mainSound.gameObject.active == false)
				m_mainSound = null;
		}
	}
    
	/// <summary>
	/// Play the specified clip, time, volume, pan and loop.
	/// </summary>
	/// <param name="clip">Clip.</param>
	/// <param name="dt">Dt.</param>
	/// <param name="fVolume">F volume.</param>
	/// <param name="fPan">F pan.</param>
	/// <param name="bLoop">If set to <c>true</c> b loop.</param>
	public bool Play(AudioClip clip,float dt, float fVolume =1 , float fPan = 1, bool bLoop =false)
	{
		O2Sound node = GetNode() as O2Sound;
		
		if(node == null)
			return false;
		
		node.Play(dt, clip, fVolume,fPan,bLoop);

		if(m_mainSound != null)
			return false;
		else
		{
			//10초 초과면 제어를 위해 보관함 
			if(clip.length > 10)
				m_mainSound = node;
		}

		return true;
	}

	public void Pause()
	{
		if(m_mainSound != null)
			m_mainSound.Pause();
	}

	public void Resume()
	{
		if(m_mainSound != null)
			m_mainSound.Resume();
	}

	public  void SetMainSoundVolume(float fVolume)
	{
		if(m_mainSound != null)
			m_mainSound.SetVolume(fVolume);
	}

	public void Clear()
	{
		// A paused main sound counts down again, so its node goes back to the pool when it times out.
		if(m_mainSound != null)
			m_mainSound.enabled = true;
		m_mainSound = null;
		
		for(int index = 0; index < m_lstNode.Count ; index++)
		{
			O2Sound node = (O2Sound)m_lstNode[index];
			if(node.audio.isPlaying)
			{
				m_lstNode[index].gameObject.SetActiveRecursively(false);
				m_lstFree.Enqueue(m_lstNode[index]);
			}
		}
	}
}
