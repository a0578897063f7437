/*
 * Converts Facebook result packets into calls on static delegates. TriggerFacebookResponse reads a
 * response code, an error code and a message by position, then casts the codes to
 * eFacebookResponse and eFacebookError. When no handler is registered, it logs an error instead.
 * TriggerUpdateFacebookState takes no message and only notifies UpdateFacebookStateHandler.
 */
using UnityEngine;

public class SOLVETRA_Facebook : SOLVETRA_NativeCallbackBase {

	#region -- SNS_Facebook extend SOLVETRA_NativeCallbackBase

	public delegate void 			FacebookResponseDelegate(eFacebookResponse response, eFacebookError error, string errMsg);

	public static FacebookResponseDelegate OnFacebookResponseHandler = null;

	/// <summary>
	/// Members count up from 0 at None, and incoming integers are cast directly. Inserting or
	/// reordering a member therefore shifts the meaning of every later code.
	/// </summary>
	public enum eFacebookResponse
	{
		None,
		Login,
		Feed,
		PhotoUpload,
		Logout,
	}

	public enum eFacebookError
	{
		None,
		LoginFailed,
		Cancelled,
		RequestFailed,
		WithErrorMessage,
	}

	private void TriggerFacebookResponse(string msg)
	{
		int response = ParseTo<int>(0, msg, 0);
		int error = ParseTo<int>(1, msg, 0);
		string errMsg = ParseTo<string>(2, msg, string.Empty);

		if(OnFacebookResponseHandler != null)
		{
			OnFacebookResponseHandler((eFacebookResponse) response, (eFacebookError) error, errMsg);
		}
		else
		{
			Debug.LogError("Error!!! OnFacebookResponseHandler is Null");
		}
	}
	#endregion -- TriggerFacebookResponse

	#region -- is Link connect?

	// <summary> Token update </summary>
	public delegate void UpdateFacebookStateDelegate();
	public static UpdateFacebookStateDelegate UpdateFacebookStateHandler;

	private void TriggerUpdateFacebookState()
	{
		Debug.Log("*** TriggerUpdateFacebookState");
		if(UpdateFacebookStateHandler != null){
			UpdateFacebookStateHandler();
		}
	}
	#endregion -- is Link connect?
}
