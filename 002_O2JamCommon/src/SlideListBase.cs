using UnityEngine;

/// <summary>
/// Needs a UISlideList on the same object. The class itself adds no behaviour.
/// </summary>
[RequireComponent(typeof(UISlideList))]
public class SlideListBase : UnityEngine.MonoBehaviour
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
