/*
 * Sends Twitter commands to the native plugin through a lazily created singleton, naming each
 * command by ePBNSNS_Twitter_Command. IsAuthorized answers at once via RequestBool, while other
 * results arrive later through SOLVETRA_Twitter.
 */
using UnityEngine;

public class SOLVETRA_Twitter_Helper : SOLVETRA_NativeBase
{
	static SOLVETRA_Twitter_Helper _Instance = null;
	public static SOLVETRA_Twitter_Helper Instance {
		get {
			if(_Instance == null)
			{
				_Instance = new SOLVETRA_Twitter_Helper();
			}
			return _Instance;
		}
	}
	
	#region --- overriding priviate functions
	
	protected override string GetCommandKey()
	{
		return "PBNSNS_Twitter_Command";
	}
	
	protected override string GetResultKey()
	{
		return "PBNSNS_Twitter_Result";
	}
	
	protected override bool IsValid()
	{
		return true;
	}
	
	#endregion
	
	private enum		ePBNSNS_Twitter_Command
	{
		Authorize = 0,
		Logout = 1,
		AuthorizeCheck = 2,
		TwitterPublishFeed = 3
	}
	
	#region --- Native 송신
	
	public bool IsAuthorized()
	{
		LogWrite("IsSNSAuthorized");
		
		return RequestBool(MakeRequest(ePBNSNS_Twitter_Command.AuthorizeCheck.ToString()));
	}
	
	public void Authorize()
	{
		Request(ePBNSNS_Twitter_Command.Authorize.ToString());
	}
	
	/// <summary>
	/// Sends the Logout command with no arguments.
	/// </summary>
	public void LogoffAll()
	{
		Request( MakeRequest(ePBNSNS_Twitter_Command.Logout.ToString()) );
	}
	
	/// <summary>
	/// Callers pass only their own text, because a fixed hashtag and a space are prepended here on
	/// every call.
	/// </summary>
	public void TwitterPublishFeed(string feedMessage)
	{
		// 트위터도 올오버 해쉬태그 걸어야 함.
		Request(MakeRequest(ePBNSNS_Twitter_Command.TwitterPublishFeed.ToString(), "#O2JamU " + feedMessage));
		
	}

	#endregion
}
