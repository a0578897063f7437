/*
 * Receives the game's own native notices. The native player reports that a piece of music it was
 * playing has finished; the name of the music is field 0 of the message and goes to
 * OnMusicDidFinishPlaying when a handler is set.
 */
using UnityEngine;

public class PBN_O2JamU : SOLVETRA_NativeCallbackBase
{
	public delegate void MusicDidFinishPlaying(string music);

	public static MusicDidFinishPlaying OnMusicDidFinishPlaying;

	private void TriggerMusicDidFinishPlaying(string msg)
	{
		string music = ParseTo<string>(0, msg, string.Empty);
		LogWrite("TriggerMusicDidFinishPlaying : {0}", music);

		if (OnMusicDidFinishPlaying != null)
			OnMusicDidFinishPlaying(music);
	}
}
