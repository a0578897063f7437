/*
 * Forwards a location-service result to OnLBSEvent, but only when running on Android. The
 * forwarded value is field 0 of the message, or an empty string when that field is absent.
 */
using UnityEngine;

public class SOLVETRA_LBS : SOLVETRA_NativeCallbackBase
{
	public delegate void	LBSReturnCode(string msg);

	public static LBSReturnCode OnLBSEvent;

#region --- Trigger

	private void TriggerLBSResult(string msg)
	{

		if (Application.platform == RuntimePlatform.Android)
		{
			string	param		= ParseTo<string>(0, msg, string.Empty);
			if(OnLBSEvent != null)
			{
				OnLBSEvent(param);
			}
		}
	}
#endregion
}
