using UnityEngine;

/// <summary>
/// An object EZCamera rescales itself: EZCamera asks its size and tells it the camera's scale
/// through UpdateScale instead of scaling its transform.
/// </summary>
public class EZCustomObject : UnityBehaviour
{
	public virtual Vector2 GetSize()
	{
		return Vector2.zero;
	}

	public virtual void UpdateScale(float cameraScale, float perspectiveScale)
	{
	}
}
