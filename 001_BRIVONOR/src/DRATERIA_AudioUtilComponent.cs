using UnityEngine;
using System.Collections;

/// <summary>
/// Sits on an audio player: fades its volume in (up to PB_Audio's current volume) or out (down
/// to 0, then the player is stopped and handed to ReleaseHandler).
/// </summary>
public class DRATERIA_AudioUtilComponent : UnityBehaviour
{
	public delegate void delegateRelease(GameObject obj);

	public bool IsDestroyAfterStop = false;
	public delegateRelease ReleaseHandler;

	public void FadeAudio(bool fadeIn, float duration)
	{
		StopCoroutine("_Fade");
		StartCoroutine("_Fade", new object[] { fadeIn, duration });
	}

	private IEnumerator _Fade(object[] args)
	{
		bool fadeIn = (bool)args[0];
		float duration = (float)args[1];
		AudioSource source = audio;
		if (source == null) yield break;

		float from = fadeIn ? 0.0f : source.volume;
		float to = fadeIn ? PB_Audio.mCurrentVolume : 0.0f;
		float elapsed = 0.0f;
		source.volume = from;
		while (elapsed < duration)
		{
			yield return null;
			elapsed += Time.deltaTime;
			source.volume = Mathf.Lerp(from, to, elapsed / duration);
		}
		source.volume = to;

		if (!fadeIn)
		{
			source.Stop();
			if (ReleaseHandler != null) ReleaseHandler(gameObject);
		}
	}
}
