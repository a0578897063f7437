/*
 * On Start, begins a coroutine that plays the assigned clip once per second without end.
 */
using UnityEngine;
using System.Collections;

public class CameraTestScene1 : MonoBehaviour {

    public AudioClip clip;

    void PlayLoopSound(AudioClip name, float delay)
    {
        StartCoroutine(LoopSound(name, delay));
    }

    void StopLoopSound()
    {
        // Stops every coroutine on this behaviour, not only the sound loop.
        StopAllCoroutines();
    }

    public IEnumerator LoopSound(AudioClip name, float delay)
    {
        while (true)
        {
            PB_Audio.PlayOneShotSound(name);
            yield return new WaitForSeconds(delay);
        }
    }

    void Start()
    {
        PlayLoopSound(clip, 1f);
    }

}
