/*
 * Receives the ad plugins' reports (the AdPopcorn offer wall opened, closed, an event or reward
 * completed; the ADFresca view closed, an ad received or failed) and hands each to its static
 * handler when one is set. AD sets and clears the handlers.
 */
using UnityEngine;

public class PBN_AD : SOLVETRA_NativeCallbackBase
{
	public delegate void ADEvent();
	public delegate void ADRewardEvent(bool isSuccess, string message);

	public static ADEvent OnOpenAdPopcornEventView;
	public static ADEvent OnClosedAdPopcornEventView;
	public static ADEvent OnAdPopcornEventComplete;
	public static ADRewardEvent OnAdPopcornRewardComplete;

	public static ADEvent OnCloseADFrescaView;
	public static ADEvent OnSuccesseReciveADFresca;
	public static ADEvent OnFailReciveADFresca;

	#region AD Popcorn
	private void TriggerOpenAdPopcornEventView(string msg)
	{
		if (OnOpenAdPopcornEventView != null)
			OnOpenAdPopcornEventView();
	}

	private void TriggerClosedAdPopcornEventView(string msg)
	{
		if (OnClosedAdPopcornEventView != null)
			OnClosedAdPopcornEventView();
	}

	private void TriggerAdPopcornEventComplete(string msg)
	{
		if (OnAdPopcornEventComplete != null)
			OnAdPopcornEventComplete();
	}

	/// <summary>
	/// Field 0 is the success flag, field 1 the plugin's message.
	/// </summary>
	private void TriggerAdPopcornRewardComplete(string msg)
	{
		bool isSuccess = ParseTo<bool>(0, msg, false);
		string message = ParseTo<string>(1, msg, string.Empty);
		LogWrite("TriggerAdPopcornRewardComplete : {0}/{1}", isSuccess, message);

		if (OnAdPopcornRewardComplete != null)
			OnAdPopcornRewardComplete(isSuccess, message);
	}
	#endregion

	#region AD Fresca
	private void TriggerCloseADFrescaView(string msg)
	{
		if (OnCloseADFrescaView != null)
			OnCloseADFrescaView();
	}

	private void TriggerSuccesseReciveADFresca(string msg)
	{
		if (OnSuccesseReciveADFresca != null)
			OnSuccesseReciveADFresca();
	}

	private void TriggerFailReciveADFresca(string msg)
	{
		if (OnFailReciveADFresca != null)
			OnFailReciveADFresca();
	}
	#endregion
}
