/*
 * Delivers Weibo results to game code through static delegates, in the same shape as the Twitter
 * bridge. Response packets give a response code, an error code and a message by position, which
 * are cast to eWeiboResponse and eWeiboError. State-change notices ignore their argument. The
 * static auth and post result methods forward a bool to their handler when one is set.
 */
using UnityEngine;

public class SOLVETRA_Weibo : SOLVETRA_NativeCallbackBase
{
	#region -- SNS_Weibo extend SOLVETRA_NativeCallbackBase

	public delegate void WeiboResponseDelegate(eWeiboResponse response, eWeiboError error, string errMsg);

	public static WeiboResponseDelegate OnWeiboResponseHandler = null;

	/// <summary>
	/// Numbered implicitly from 0, which is the value cast from the packet's first field.
	/// </summary>
	public enum eWeiboResponse{
        None,
        Login,
		Feed,
        Logout,
	}

	/// <summary>
	/// Cast from the packet's second field, so member order must match the incoming error codes.
	/// </summary>
	public enum eWeiboError{
		None,
		LoginFailed,
		Cancelled,
		RequestFailed,
		WithErrorMessage,
	}

	private void TriggerWeiboResponse(string msg)
	{
		int response = ParseTo<int>(0, msg, 0);
		int error = ParseTo<int>(1, msg, 0);
		string errMsg = ParseTo<string>(2, msg, string.Empty);

		if(OnWeiboResponseHandler != null)
		{
			OnWeiboResponseHandler((eWeiboResponse) response, (eWeiboError) error, errMsg);
		}
	}
	#endregion -- TriggerWeiboResponse

	#region -- Token update
	public delegate void UpdateWeiboStateDelegate();
	public static UpdateWeiboStateDelegate UpdateWeiboStateHandler;

	/// <summary>
	/// args is not read; the call only notifies UpdateWeiboStateHandler.
	/// </summary>
	private void TriggerUpdateWeiboState(string args)
	{
		if(UpdateWeiboStateHandler != null){
			UpdateWeiboStateHandler();
		}
	}
	#endregion -- Token update

	public static WeiboAuthResult weiboAuthResultHandle;
	public delegate void WeiboAuthResult(bool result);

	/// <summary>
	/// Forwards the bool unchanged, or does nothing when no handler is set.
	/// </summary>
	public static void TriggerWeiboAuthResult(bool result)
	{
		if (weiboAuthResultHandle != null)
			weiboAuthResultHandle(result);
	}

	public static WeiboPostResult weiboPostResultHandle;
	public delegate void WeiboPostResult(bool result);

	public static void TriggerWeiboPostResult(bool result)
	{
		if (weiboPostResultHandle != null)
			weiboPostResultHandle(result);
	}

	public static void TriggerWeiboAuthError(string error)
	{
	}
	
	public static void TriggerWeiboPostError(string error)
	{
	}
}
