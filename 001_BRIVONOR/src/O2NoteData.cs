/*
 * Holds converted play modes and pairs of sound index and AudioClip as public fields.
 */
using UnityEngine;
using System;

[Serializable]
public class O2Audio
{
	public int			nIdx;
	public AudioClip	m_audio;
}

public class O2NoteData : UnityBehaviour
{
	public O2Mode[]		m_mode;
	public O2Audio[]	m_audio;
}
