/*
 * Sends Facebook commands to the native plugin through a lazily created singleton, naming each
 * command by ePBNSNS_Facebook_Command. Results come back later through SOLVETRA_Facebook's
 * delegates rather than as return values. The exception is IsAuthorized, which answers at once
 * through RequestBool.
 */
using UnityEngine;

public class SOLVETRA_Facebook_Helper : SOLVETRA_NativeBase
{
	static SOLVETRA_Facebook_Helper _Instance = null;
	public static SOLVETRA_Facebook_Helper Instance {
		get {
			if(_Instance == null)
			{
				_Instance = new SOLVETRA_Facebook_Helper();
			}
			return _Instance;
		}
	}

	#region --- overriding priviate functions

	protected override string GetCommandKey()
	{
		return "PBNSNS_Facebook_Command";
	}
	
	protected override string GetResultKey()
	{
		return "PBNSNS_Facebook_Result";
	}
	
	protected override bool IsValid()
	{
		return true;
	}
	
	#endregion

	/// <summary>
	/// Only the member names travel to the native side, by way of ToString, so renaming one changes
	/// the command string.
	/// </summary>
	private enum		ePBNSNS_Facebook_Command
	{
		Authorize = 0,
		Logout = 1,
		AuthorizeCheck = 2,
		FacebookPublishFeed = 3,
		FacebookPublishScreenCapture = 4		
	}
	
	#region --- Native 송신

	public bool IsAuthorized()
	{
		bool	b = RequestBool(MakeRequest(ePBNSNS_Facebook_Command.AuthorizeCheck.ToString()));
		return b;
	}

	public void Authorize()
	{
		Request(ePBNSNS_Facebook_Command.Authorize.ToString());
	}

	public void Logout()
	{
		Request(MakeRequest(ePBNSNS_Facebook_Command.Logout.ToString()));
	}

	/// <summary>
	/// The three texts are sent in this order: feed, caption, description.
	/// </summary>
	public void PublishFeed(string feedMessage, string captionMessage, string descMessage)
	{
		Request(MakeRequest(ePBNSNS_Facebook_Command.FacebookPublishFeed.ToString(), feedMessage, captionMessage, descMessage));

	}

	/// <summary>
	/// Sends the command with no arguments.
	/// </summary>
	public void PublishWithScreenCapture()
	{
		Request(MakeRequest(ePBNSNS_Facebook_Command.FacebookPublishScreenCapture.ToString()) );
	}
	
	#endregion
}
