/*
 * Sends advertising commands to the native ad plugins through a lazily created singleton: create,
 * show and close an ad of one eType, the SCM ad after a result, the pop icon at home, and the
 * orientation the ad views follow. Each command is named by its ePBNADCommand member and carries
 * the eType member name, so the numbers of eType never leave the game. What the ad views report
 * back arrives later through PBN_AD's static callbacks.
 */
using UnityEngine;

public class PBN_AD_Helper : SOLVETRA_NativeBase
{
	/// <summary>
	/// The ad placements. Sent by member name, so renaming a member changes the string the native
	/// side receives.
	/// </summary>
	public enum eType
	{
		STORE,
		Popcorn,
		FrescaGamePlay,
		PopcornGamePlay,
		InmobiPreset,
		FrescaOnePopCPortrait,
		ADFresca,
		ADPopcorn,
		eTStore,
		POP_ICON,
		BANNER,
	}

	private enum ePBNADCommand
	{
		CreateAD,
		ShowAD,
		CloseAD,
		ShowSCM,
		HideSCM,
		ShowPopiconAtHome,
		SetOrientation,
	}

	#region Singleton

	private static PBN_AD_Helper _Instance = null;
	public static PBN_AD_Helper Instance
	{
		get
		{
			if (_Instance == null) { _Instance = new PBN_AD_Helper(); }
			return _Instance;
		}
	}
	#endregion

	#region Override SOLVETRA_NativeBase Functions Implement
	protected override string GetCommandKey()
	{
		return "PBNADCommand";
	}
	protected override string GetResultKey()
	{
		return "PBNADResult";
	}
	protected override bool IsValid()
	{
		return true;
	}
	#endregion

	#region AD
	public void CreateAD(eType type)
	{
		Request(MakeRequest(ePBNADCommand.CreateAD.ToString(), type.ToString()));
	}

	public void ShowAD(eType type)
	{
		Request(MakeRequest(ePBNADCommand.ShowAD.ToString(), type.ToString()));
	}

	public void CloseAD(eType type)
	{
		Request(MakeRequest(ePBNADCommand.CloseAD.ToString(), type.ToString()));
	}

	/// <summary>
	/// The grade of the finished play goes along as its number.
	/// </summary>
	public void ShowSCM(byte grade)
	{
		Request(MakeRequest(ePBNADCommand.ShowSCM.ToString(), (int)grade));
	}

	public void HideSCM()
	{
		Request(MakeRequest(ePBNADCommand.HideSCM.ToString()));
	}

	public void ShowPopiconAtHome()
	{
		Request(MakeRequest(ePBNADCommand.ShowPopiconAtHome.ToString()));
	}

	public void SetOrientation(ScreenOrientation orientation)
	{
		Request(MakeRequest(ePBNADCommand.SetOrientation.ToString(), orientation.ToString()));
	}
	#endregion
}
