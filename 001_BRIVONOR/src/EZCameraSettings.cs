/*
 * Serializable camera entry that tests every layer by default, with an unbounded ray depth.
 */
using System;
using UnityEngine;

[System.Serializable]
public class EZCameraSettings 
{
	public Camera camera;
	public LayerMask mask = ~0;
	public float rayDepth = Mathf.Infinity;
}
