/*
 * Serializable pairing of a load-scene enum value with a scene name.
 */
using UnityEngine;

[System.Serializable]
public class SceneInfo
{
	public GlobalEnum.LoadScene SceneType;
	public string SceneName = string.Empty;
}
