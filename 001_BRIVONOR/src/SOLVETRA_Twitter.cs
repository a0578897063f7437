/*
 * Delivers Twitter results to game code through static delegates. Instance methods parse
 * positional packets. One kind is a response code, an error code and a message cast to
 * eTwitterResponse and eTwitterError. The other is a state-change notice whose argument is
 * ignored. Static methods take already-typed values: auth and post results go to
 * twitterAuthResultHandle and twitterPostResultHandle, while auth and post errors are only logged.
 * Each delegate call is skipped silently when nothing is registered.
 */
using UnityEngine;

public class SOLVETRA_Twitter : SOLVETRA_NativeCallbackBase
{
	#region -- SNS_Twitter extend SOLVETRA_NativeCallbackBase

	public delegate void TwitterResponseDelegate(eTwitterResponse response, eTwitterError error, string errMsg);

	public static TwitterResponseDelegate OnTwitterResponseHandler = null;

	/// <summary>
	/// Incoming integers are cast by position from 0, so reordering members changes what each code
	/// means.
	/// </summary>
	public enum eTwitterResponse{
		None,
		Login,
		Feed,
		Logout,
	}

	public enum eTwitterError{
		None,
		LoginFailed,
		Cancelled,
		RequestFailed,
		WithErrorMessage,
	}

	private void TriggerTwitterResponse(string msg)
	{
		int response = ParseTo<int>(0, msg, 0);
		int error = ParseTo<int>(1, msg, 0);
		string errMsg = ParseTo<string>(2, msg, string.Empty);

		if(OnTwitterResponseHandler != null)
		{
			OnTwitterResponseHandler((eTwitterResponse) response, (eTwitterError) error, errMsg);
		}
	}
	#endregion -- TriggerTwitterResponse

	#region -- is Link connect?

	// <summary> Token update </summary>
	public delegate void UpdateTwitterStateDelegate();
	public static UpdateTwitterStateDelegate UpdateTwitterStateHandler;

	/// <summary>
	/// args is not read; the call only notifies UpdateTwitterStateHandler.
	/// </summary>
	private void TriggerUpdateTwitterState(string args)
	{
		Debug.Log("*** TriggerUpdateTwitterState");
		if(UpdateTwitterStateHandler != null){
			UpdateTwitterStateHandler();
		}
	}
	#endregion -- is Link connect?



	// Auth
	public static TwitterAuthResult twitterAuthResultHandle;
	public delegate void TwitterAuthResult(bool result);

    /// <summary>
    /// Takes a bool that has already been typed, with no packet parsing.
    /// </summary>
    public static void TriggerTwitterAuthResult(bool result)
    {
        if (twitterAuthResultHandle != null)
            twitterAuthResultHandle(result);
    }

	// Post
	public static TwitterPostResult twitterPostResultHandle;
	public delegate void TwitterPostResult(bool result);

	public static void TriggerTwitterPostResult(bool result)
	{
		if (twitterPostResultHandle != null)
			twitterPostResultHandle(result);
	}

    /// <summary>
    /// The error is written to the log only, and no delegate is told.
    /// </summary>
    public static void TriggerTwitterAuthError(string error)
    {
        Debug.Log("twitterAuthError : " + error);
    }

    public static void TriggerTwitterPostError(string error)
    {
        Debug.Log("twitterPostError : " + error);
    }
}
