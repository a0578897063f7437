/*
 * Exposes a lazily created singleton that sends social-network commands (authorize, logout,
 * authorization check and publishing a feed message) through the SOLVETRA_NativeBase request calls,
 * tagged with the command and result keys returned below.
 */
using UnityEngine;

public class PBN_Weibo_Helper : SOLVETRA_NativeBase
{
	#region SNS Function

	/// <summary>
	/// Each command is sent as its enum member name via ToString, so renaming a member changes the
	/// string the native side receives.
	/// </summary>
	private enum ePBNSNS_Weibo_Command
	{
		Authorize,
		Logout,
		AuthorizeCheck,
		WeiboPublishFeed,
	};

	#endregion


	#region Singleton

	private static PBN_Weibo_Helper _Instance = null;
	public static PBN_Weibo_Helper Instance
	{
		get
		{
			if (_Instance == null) { _Instance = new PBN_Weibo_Helper(); }
			return _Instance;
		}
	}
	#endregion
	#region Override SOLVETRA_NativeBase Functions Implement
	protected override string GetCommandKey()
	{
		return "PBNSNS_Weibo_Command";
	}
	protected override string GetResultKey()
	{
		return "PBNSNS_Weibo_Result";
	}
	protected override bool IsValid()
	{
		return true;
	}
	#endregion

	#region SNS Service Request Functions
	public bool IsAuthorized()
	{
		LogWrite("IsSNSAuthorized");
		return RequestBool(MakeRequest(ePBNSNS_Weibo_Command.AuthorizeCheck.ToString()));
	}
	public void Authorize()
	{
		Request(ePBNSNS_Weibo_Command.Authorize.ToString());
	}
	public void Logout()
	{
		Request(MakeRequest(ePBNSNS_Weibo_Command.Logout.ToString()));
	}
	

	public void WeiboPublishFeed(string feedMessage)
	{
		Request(MakeRequest(ePBNSNS_Weibo_Command.WeiboPublishFeed.ToString(), feedMessage));
	}

    #endregion
}
