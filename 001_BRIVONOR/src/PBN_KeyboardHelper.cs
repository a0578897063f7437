/*
 * Opens, closes and updates the native on-screen keyboard through a singleton. It tracks in
 * mIsOpenKeyboard whether a keyboard is up, so repeated Open or Close calls send nothing.
 * PBN_Keyboard clears that flag when the keyboard reports it was hidden.
 */
using UnityEngine;

public class PBN_KeyboardHelper : SOLVETRA_NativeBase
{

	#region Keyboard
	
	protected enum ePBNKeyboardCommand
	{
		OPEN,
		CLOSE,
		UpdateNew
	}
	
	#endregion
	
	bool mIsOpenKeyboard = false;

	#region Singleton
	
	private static PBN_KeyboardHelper _Instance = null;
	public static PBN_KeyboardHelper Instance
	{
		get
		{
			if (_Instance == null) { _Instance = new PBN_KeyboardHelper(); }
			return _Instance;
		}
	}
	#endregion
	#region Override SOLVETRA_NativeBase Functions Implement
	protected override string GetCommandKey()
	{
		return "PBNKeyboardCommand";
	}
	protected override string GetResultKey()
	{
		return "PBNKeyboardResult";
	}
	protected override bool IsValid()
	{
		return true;
	}
	#endregion
	#region Keyboard

	public bool IsOpenKeyboard
	{
		set { mIsOpenKeyboard = value; }
		get { return mIsOpenKeyboard; }
	}
	
	public void Open(string defText, bool bLabelVisible=false, bool bPassword=false)
	{
		// Open while already open is ignored, including its new default text; UpdateNewText is the
		// way to change the text of an open keyboard.
		if (mIsOpenKeyboard == true)
			return;
		
		Debug.Log("************ [Unity] Open : " + defText );
		Request(MakeRequest(ePBNKeyboardCommand.OPEN.ToString(), defText, bLabelVisible, bPassword));
		mIsOpenKeyboard = true;
	}
	
	public void Close()
	{
		if (mIsOpenKeyboard == false)
			return;

		Request(MakeRequest(ePBNKeyboardCommand.CLOSE.ToString()));
		
		// Clearing the delegates here means handlers set through SetInputDelegate last only until
		// Close and must be set again before the next Open.
		PBN_Keyboard.OnKeyboardShowEvent = null;
		PBN_Keyboard.OnKeyboardInputEvent = null;
		
		mIsOpenKeyboard = false;
	}
	
	public void UpdateNewText(string text)
	{
		Debug.Log("************ [Unity] UpdateNewText : " + text );
		if (mIsOpenKeyboard == true)
			Request(MakeRequest(ePBNKeyboardCommand.UpdateNew.ToString(), text));
	}
	
	public void SetInputDelegate( PBN_Keyboard.KeyboardShowDelegate showHandler, PBN_Keyboard.KeyboardInputDelegate inputHandler )
	{
		PBN_Keyboard.OnKeyboardShowEvent = showHandler;
		PBN_Keyboard.OnKeyboardInputEvent = inputHandler;
	}
	
	#endregion
	
}
