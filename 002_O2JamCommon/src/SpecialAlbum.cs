using UnityEngine;

/// <summary>
/// Has only empty Unity callbacks.
/// </summary>
public class SpecialAlbum : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
