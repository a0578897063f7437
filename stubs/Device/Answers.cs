// Stand-in for the phone's native side: what it answers on each channel. System facts come from
// this machine (model, OS version, MAC address of a real interface, language); orientation is
// set and read through Screen; the keyboard hands back the text the host types (Device.KeyboardText);
// billing always answers unpaid (failed); Facebook, Twitter and Weibo
// refuse every sign-in and say nobody is signed in; ads never show: an ADFresca ad reports that it
// failed to arrive, the others stay silent; images cannot be fetched (no network on this phone);
// LBS, the loading view, local notifications and the rest are only acknowledged.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using UnityEngine;

public static partial class Device
{
	static string Field(string[] fields, int index) { return index < fields.Length ? fields[index] : string.Empty; }

	// --- system ---
	static string SystemCommand(string resultKey, string[] f)
	{
		switch (f[0])
		{
			case "GETMODEL": return Model();
			case "GetOSVersion": return Environment.OSVersion.Version.ToString();
			case "GetMacAddress": return MacAddress();
			case "GetDeviceLanguage":
			case "GetLanguage": return Language();
			case "GetDeviceManufacturer": return ReadLine("/sys/class/dmi/id/sys_vendor");
			case "GetOrientation": return Screen.orientation.ToString();
			case "SetOrientation":
				ScreenOrientation o;
				if (Enum.TryParse(Field(f, 1), out o)) Screen.orientation = o;
				return "true";
			// This is no market build: the app identifier is the one the editor uses, and there is
			// no package version, so the game keeps its own.
			case "GetApplicationIdentifier": return "Editor";
			case "SetVolume": return "1";	// the media volume, 0..1
			case "IsAppLaunchByPushService": return "false";
			case "ALERT": Later(resultKey, "TriggerAlertResultEvent", "0"); return string.Empty;	// the first button
			default: return string.Empty;	// versions, push token, notifications, log, ...: acknowledged
		}
	}

	static string Model()
	{
		string model = ReadLine("/sys/class/dmi/id/product_name");
		return model.Length > 0 ? model : Environment.MachineName;
	}

	static string ReadLine(string path)
	{
		try { return File.Exists(path) ? File.ReadAllText(path).Trim() : string.Empty; }
		catch (IOException) { return string.Empty; }
		catch (UnauthorizedAccessException) { return string.Empty; }
	}

	/// The address of the first interface that is up and has a real hardware address, as
	/// "02:FC:00:00:00:01"; empty when there is none.
	static string MacAddress()
	{
		foreach (var nic in NetworkInterface.GetAllNetworkInterfaces())
		{
			if (nic.OperationalStatus != OperationalStatus.Up || nic.NetworkInterfaceType == NetworkInterfaceType.Loopback) continue;
			byte[] bytes = nic.GetPhysicalAddress().GetAddressBytes();
			if (bytes.Length != 6 || bytes.All(b => b == 0)) continue;
			return string.Join(":", bytes.Select(b => b.ToString("X2")));
		}
		return string.Empty;
	}

	/// The two-letter code of the user's language; "en" when the machine names none.
	static string Language()
	{
		CultureInfo culture = CultureInfo.CurrentUICulture;
		return culture.Name.Length == 0 ? "en" : culture.TwoLetterISOLanguageName;
	}

	// --- keyboard ---
	class Keyboard { public string text; public int opened; }
	static Keyboard s_Keyboard;
	static string s_KeyboardResult;

	static string KeyboardCommand(string resultKey, string[] f)
	{
		switch (f[0])
		{
			case "OPEN":
				s_Keyboard = new Keyboard { text = Field(f, 1), opened = Time.frameCount };
				s_KeyboardResult = resultKey;
				Later(resultKey, "TriggerKeyboardShow", "true", "false");
				break;
			case "UpdateNew":
				if (s_Keyboard != null) s_Keyboard.text = Field(f, 1);
				break;
			case "CLOSE":
				s_Keyboard = null;
				break;
		}
		return string.Empty;
	}

	// Once the keyboard is up and the host has typed, the text goes back and the keyboard closes.
	static void KeyboardFrame()
	{
		if (s_Keyboard == null || KeyboardText == null || s_Keyboard.opened >= Time.frameCount) return;
		s_Keyboard.text = KeyboardText;
		KeyboardText = null;
		Later(s_KeyboardResult, "TriggerKeyboardInput", s_Keyboard.text);
		Later(s_KeyboardResult, "TriggerKeyboardShow", "false", "false");
		s_Keyboard = null;
	}

	// --- billing ---
	static string BillingCommand(string resultKey, string[] f)
	{
		switch (f[0])
		{
			case "IAPPayment":
				Later(resultKey, "TriggerIAPEvent", "3", Field(f, 1));	// eIAPTransactionFailed
				break;
			case "IAPCheckPurchase":
			case "IAPCheckPayment":
				return "false";	// nothing bought and waiting
		}
		return string.Empty;	// Init, GooglePlayConfirm, IAPPaymentClear, ...: acknowledged
	}

	// --- Facebook, Twitter, Weibo ---
	// Codes as the callback components cast them: response Login 1, Feed 2, PhotoUpload 3 (Facebook);
	// error LoginFailed 1, RequestFailed 3.
	static string SnsCommand(string service, string resultKey, string[] f)
	{
		string trigger = "Trigger" + service + "Response";
		switch (f[0])
		{
			case "AuthorizeCheck": return "false";
			case "Authorize": Later(resultKey, trigger, "1", "1", "sign-in refused"); break;
			case "FacebookPublishFeed":
			case "TwitterPublishFeed":
			case "WeiboPublishFeed": Later(resultKey, trigger, "2", "3", "not signed in"); break;
			case "FacebookPublishScreenCapture": Later(resultKey, trigger, "3", "3", "not signed in"); break;
		}
		return string.Empty;	// Logout: acknowledged
	}

	// --- ads ---
	static string AdCommand(string resultKey, string[] f)
	{
		if ((f[0] == "CreateAD" || f[0] == "ShowAD") && Field(f, 1).Contains("Fresca"))
			Later(resultKey, "TriggerFailReciveADFresca");
		return string.Empty;
	}

	// --- images ---
	static string ImageCommand(string resultKey, string[] f)
	{
		if (f[0] == "LOADIMAGE")
			Later(resultKey, "TriggerImageLoadFailed", Field(f, 1), Field(f, 2), "2", "no network");	// CONNECTION_FAILED
		return string.Empty;
	}
}
