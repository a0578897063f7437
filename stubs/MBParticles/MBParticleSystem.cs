// Stands in for the third-party particle effect system whose component plays the menu
// background particles (GUI_Base.PlayParticle / StopParticle) and whose setting codes are in
// 001_BRIVONOR/src/MBEnums.cs. Only what the project names: the component keeps whether it plays
// and draws nothing; the event argument of MBEventHandler carries nothing the project reads.
using UnityEngine;

public partial class MBParticleSystem : MonoBehaviour
{
	bool mPlaying;

	public bool Playing
	{
		get { return mPlaying; }
	}

	public void Play()
	{
		mPlaying = true;
	}

	/// Stops emitting and removes the living particles at once.
	public void Halt()
	{
		mPlaying = false;
	}
}

/// The argument of MBEventHandler.
public partial class MBEvent
{
}
