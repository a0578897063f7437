/*
 * Receives keyboard messages as strings, parses positional fields out of them, and forwards them
 * to the static show and input delegates that PBN_KeyboardHelper installs and clears.
 */
using UnityEngine;

public class PBN_Keyboard : SOLVETRA_NativeCallbackBase
{
	public delegate void KeyboardShowDelegate(bool bShow, bool isCanceled);
	public delegate void KeyboardInputDelegate(string inputText);

	public static KeyboardShowDelegate OnKeyboardShowEvent;
	public static KeyboardInputDelegate OnKeyboardInputEvent;

    private void TriggerKeyboardShow(string msg)
    {
		bool isShow = ParseTo<bool>(0, msg, false);
		bool isCanceled = ParseTo<bool>(1, msg, false);

		// A hide report resets the helper's open flag, so the next Open call is not blocked by its
		// already-open guard.
		if (isShow == false)
			PBN_KeyboardHelper.Instance.IsOpenKeyboard = false;
		
		if(OnKeyboardShowEvent != null)
            OnKeyboardShowEvent(isShow, isCanceled);
    }
	
	private void TriggerKeyboardInput(string msg)
	{
		string inputText = ParseTo<string>(0, msg, string.Empty);

		if (OnKeyboardInputEvent != null)
			OnKeyboardInputEvent(inputText);
	}
}
