/*
 * Declares the keyboard options struct and the input state and input source codes that other input
 * code shares.
 */
using UnityEngine;

public struct KEYBOARD_INFO
{
	public TouchScreenKeyboardType type;
	public bool autoCorrect;
	public bool multiline;
	public bool secure;
	public bool alert;
	public int insert;	
}

public enum eINPUTSTATE
{
	STATE_NONE		= 0,
	STATE_DOWN		= 1,
	STATE_PRESS		= 2,
	STATE_UP		= 3,
}

public enum eINPUTTYPE
{
	TYPE_KEYBOARD	= 0,
	TYPE_TOUCH		= 1,
}
