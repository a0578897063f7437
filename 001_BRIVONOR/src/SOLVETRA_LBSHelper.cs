/*
 * Sends location-service commands to the native plugin through a lazily created singleton. The
 * commands cover game start and end, the leaderboard and the agreement popup. Every command is
 * guarded by a platform check, so outside Android, including the editor, each call does nothing.
 */
using UnityEngine;

public class SOLVETRA_LBSHelper : SOLVETRA_NativeBase {
	
	static SOLVETRA_LBSHelper _Instance = null;
	public static SOLVETRA_LBSHelper Instance {
		get {
			if(_Instance == null)
			{
				_Instance = new SOLVETRA_LBSHelper();
			}
			return _Instance;
		}
	}

	#region --- extern region 상속받은 pure virtual func
	
	protected override string GetCommandKey()
	{
		return "PBNLBSCommand";
	}
	
	protected override string GetResultKey()
	{
		return "PBNLBSResult";
	}
	
	protected override bool IsValid()
	{
		return true;
	}
	
	#endregion
	
	#region --- Native call for custom
	
	/// <summary>
	/// onGameStart and onGameEnd carry no arguments, and the command strings are sent exactly as
	/// written.
	/// </summary>
	public void GameStart()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			Debug.Log("SOLVETRA_LBS - public void GameStart()");
			Request(MakeRequest("onGameStart"));
		}
	}

	public void GameEnd()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			Debug.Log("public void GameEnd()");
			Request(MakeRequest("onGameEnd"));
		}
	}

	/// <summary>
	/// The uuid is sent as the only argument after the command name.
	/// </summary>
	public void ShowLeaderBoard(string uuid )
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			Debug.Log("public void ShowLeaderBoard()");
			Request(MakeRequest("showLeaderBoard", uuid));
		}
	}

	public void ShowAgreementPopup()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			Debug.Log("public void ShowAgreementPopup()");
			Request(MakeRequest("ShowAgreementPopup"));
		}
	}

	#endregion
}
