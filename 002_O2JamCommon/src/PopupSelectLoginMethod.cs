/*
 * Declares a login-method popup that adds nothing to PopupBase.
 */
using UnityEngine;

public class PopupSelectLoginMethod : PopupBase 
{
	
}
