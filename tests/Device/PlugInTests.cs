using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using UnityEngine;
using Xunit;

/// <summary>
/// The plug-in wrappers through their bases and the device stand-in. The callback components sit
/// on objects named by their helper's result key, as the device answers there.
/// </summary>
public class PlugInTests : EngineTest
{
	/// <summary>
	/// These delegates are static and outlive the test instance. Clearing them keeps a handler that
	/// captured one test's lists from firing during a later test.
	/// </summary>
	public override void Dispose()
	{
		SOLVETRA_IAP.delegateOnAllPurchaseCompleted = null;
		SOLVETRA_IAP.OnIAPEvent = null;
		SOLVETRA_Facebook.OnFacebookResponseHandler = null;
		base.Dispose();
	}

	[Fact]
	public void SystemHelperGivesThisMachinesModelAndMacAddress()
	{
		// The expected model is the DMI product name when that file exists and is not blank, and
		// otherwise the machine name. GetModel must give exactly that string.
		string dmi = "/sys/class/dmi/id/product_name";
		string model = File.Exists(dmi) ? File.ReadAllText(dmi).Trim() : "";
		Assert.Equal(model.Length > 0 ? model : Environment.MachineName, PBN_System_Helper.Instance.GetModel());

		// Each interface's address is written as uppercase two-digit hex pairs joined by colons.
		// The helper's answer must have six such pairs and equal one of them.
		var macs = NetworkInterface.GetAllNetworkInterfaces()
			.Select(n => string.Join(":", n.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2"))));
		string mac = PBN_System_Helper.Instance.GetMacAddress();
		Assert.Matches("^([0-9A-F]{2}:){5}[0-9A-F]{2}$", mac);
		Assert.Contains(mac, macs);
	}

	[Fact]
	public void TypedTextReachesTheKeyboardInputHandler()
	{
		new GameObject("PBNKeyboardResult").AddComponent<PBN_Keyboard>();
		string input = null;
		var shows = new List<(bool show, bool canceled)>();
		// The first delegate gets a (show, canceled) pair at each visibility change; the second
		// gets the entered text.
		PBN_KeyboardHelper.Instance.SetInputDelegate((show, canceled) => shows.Add((show, canceled)), text => input = text);

		PBN_KeyboardHelper.Instance.Open("My Album");
		// The device's text is set after Open, so the handler must receive "Night Songs" rather
		// than the initial "My Album".
		Device.KeyboardText = "Night Songs";
		Host.RunFrames(4);

		Assert.Equal("Night Songs", input);
		// After the frames, exactly one open (true, false) and one close that was not canceled
		// (false, false) are expected, in that order, and the keyboard reports closed.
		Assert.Equal(new[] { (true, false), (false, false) }, shows);
		Assert.False(PBN_KeyboardHelper.Instance.IsOpenKeyboard);
	}

	[Fact]
	public void PaymentEndsUnpaidAndPurchaseCompletedDoesNotRun()
	{
		new GameObject("PBNIAPResult").AddComponent<SOLVETRA_IAP>();
		bool completed = false;
		var events = new List<(int index, string product)>();
		SOLVETRA_IAP.delegateOnAllPurchaseCompleted += () => completed = true;
		SOLVETRA_IAP.OnIAPEvent = (index, product) => events.Add((index, product));

		SOLVETRA_IAP_Helper.Instance.IAPRequestPayment("gem_100", 7, 0);
		Host.RunFrames(3);

		Assert.Equal(new[] { ((int)SOLVETRA_IAP.eInAppPurchaseEvent.eIAPTransactionFailed, "gem_100") }, events);
		Assert.False(completed);
		Assert.False(SOLVETRA_IAP_Helper.Instance.IAPCheckPurchase());
	}

	[Fact]
	public void FacebookSignInComesBackRefused()
	{
		new GameObject("PBNSNS_Facebook_Result").AddComponent<SOLVETRA_Facebook>();
		var responses = new List<(SOLVETRA_Facebook.eFacebookResponse, SOLVETRA_Facebook.eFacebookError)>();
		SOLVETRA_Facebook.OnFacebookResponseHandler = (response, error, message) => responses.Add((response, error));

		SOLVETRA_Facebook_Helper.Instance.Authorize();
		Host.RunFrames(2);

		// One Login response carrying LoginFailed, and no other response, is expected;
		// authorization stays false.
		Assert.Equal(new[] { (SOLVETRA_Facebook.eFacebookResponse.Login, SOLVETRA_Facebook.eFacebookError.LoginFailed) }, responses);
		Assert.False(SOLVETRA_Facebook_Helper.Instance.IsAuthorized());
	}

	[Fact]
	public void FrescaAdNeverShowsAndItsCloseHandlerRunsOnce()
	{
		new GameObject("PBNADResult").AddComponent<PBN_AD>();
		new GameObject("AD").AddComponent<AD>();
		NetworkData data = NetworkData.Instance;
		// NetworkData.Instance is shared, so its ad switches are saved here and restored in
		// finally even when an assertion fails.
		bool fresca = data.ADFresca, popcorn = data.ADPopcorn;
		(data.ADFresca, data.ADPopcorn) = (true, false);
		try
		{
			// The home's settings start the ads; the result's retry shows one and goes on when it closes.
			AD.GetInstance().Init();
			Host.RunFrames(3);
			int closed = 0;
			AD.OnCloseAdFresca = () => closed++;
			PBN_AD_Helper.Instance.ShowAD(PBN_AD_Helper.eType.FrescaOnePopCPortrait);
			Host.RunFrames(3);

			// The close handler ran exactly once, and the field was null afterwards, so a later
			// close would not reach it.
			Assert.Equal(1, closed);
			Assert.Null(AD.OnCloseAdFresca);
		}
		finally
		{
			(data.ADFresca, data.ADPopcorn) = (fresca, popcorn);
		}
	}
}
