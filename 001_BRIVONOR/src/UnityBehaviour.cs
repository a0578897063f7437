using UnityEngine;
using System;

/// <summary>
/// Base of the project's behaviours. The engine's messages (Awake, Start, OnEnable, OnDisable,
/// OnDestroy) are passed on to the overridable Do* methods, and an exception thrown in one is
/// handed to HandleException so that the frame goes on. Update and LateUpdate are not taken here:
/// a subclass that needs them writes Update()/LateUpdate() calling DoUpdate()/DoLateUpdate().
/// </summary>
public class UnityBehaviour : MonoBehaviour
{
	/// <summary>
	/// Cleared to hold back the Update bodies of the screens that check it.
	/// </summary>
	public static bool MonoBehaviourUpdateAllow = true;

	public static void HandleException(Exception e)
	{
		Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
	}

	protected virtual void DoAwake() { }
	protected virtual void DoStart() { }
	protected virtual void DoUpdate() { }
	protected virtual void DoLateUpdate() { }
	protected virtual void DoOnEnable() { }
	protected virtual void DoOnDisable() { }
	protected virtual void DoOnDestroy() { }

	private void Awake()
	{
		try { DoAwake(); }
		catch (Exception e) { HandleException(e); }
	}

	private void Start()
	{
		try { DoStart(); }
		catch (Exception e) { HandleException(e); }
	}

	private void OnEnable()
	{
		try { DoOnEnable(); }
		catch (Exception e) { HandleException(e); }
	}

	private void OnDisable()
	{
		try { DoOnDisable(); }
		catch (Exception e) { HandleException(e); }
	}

	private void OnDestroy()
	{
		try { DoOnDestroy(); }
		catch (Exception e) { HandleException(e); }
	}
}
