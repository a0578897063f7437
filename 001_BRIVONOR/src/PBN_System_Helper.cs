/*
 * Sends device and app commands to native code through a lazily created singleton. These cover
 * alerts; version, model, language and identifier queries; push badge and launch flags;
 * orientation; local notifications; logging; and account info. Each command is named by its
 * ePBNCommand member or by a literal string, and is usually wrapped with its arguments by
 * MakeRequest. It is then passed to Request when no reply is needed, or to RequestString or
 * RequestBool when it is. Alerts keep their callback in static fields until PBN_System relays the
 * chosen button to OnAlertResultNotify, and the device language and MAC address are cached once a
 * lookup yields a non-empty value.
 */
using UnityEngine;
using System.Net;

public class PBN_System_Helper : SOLVETRA_NativeBase
{

	#region Command

	protected enum ePBNCommand
	{
		ALERT,
		GETVERSION,
		GETMODEL,
		ShowStatusBar,
		GetOSVersion,
		GetDeviceLanguage,
		GetIdentifier,
		GetBuildNumber,
		GetPushServiceDeviceToken,
		SetPushServiceBadgeCount,
		SetResignActiveDisconnectTime,
		NativeUnityPause,
		IsAppLaunchByPushService,
		ClearAppLaunchByPushService,
		GetMacAddress,
		GetLocation,
		SetOrientation,
		GetOrientation,
		NativeTest,
		AppIdentifier,
		GetDeviceManufacturer,
		ScheduleLocalNotification,
		CancelAllLocalNotifications,
		GetGameVersion,
		GetApplicationIdentifier,
		GetLanguage,
		CustomCenter,
		NativeLog,
		SetVolume,
	}
	#endregion

	#region Singleton
	
	private string mCachedDeviceLanguage = string.Empty;
	/// <summary>
	/// In the Unity editor this starts as the host name, so GetMacAddress returns it without ever
	/// querying native code; on devices it starts empty and is filled on the first call.
	/// </summary>
	private string mCachedMACAddress = (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor) ? Dns.GetHostName() : string.Empty;

	public delegate void AlertResultEventDelegate(int buttonIndex, string eventName, params object[] args);

	static PBN_System_Helper _Instance = null;
	public static string _AlertCallbackEventName = string.Empty;
	public static AlertResultEventDelegate _AlertResultEventHandler;
	/// <summary>
	/// These three statics hold the callback of the one pending alert, so a second Alert sent
	/// before the first is answered overwrites them, and the first handler is never called.
	/// </summary>
	public static object[] _AlertResultEventArgs;
	
	public static PBN_System_Helper Instance
	{
		get
		{
			if (_Instance == null) { _Instance = new PBN_System_Helper(); }
			return _Instance;
		}
	}
	#endregion

	#region Override SOLVETRA_NativeBase Functions Implement
	protected override string GetCommandKey()
	{
		return "PBNSystemCommand";
	}
	protected override string GetResultKey()
	{
		return "PBNSystemResult";
	}
	protected override bool IsValid()
	{
		return true;
	}
	#endregion

	#region Alert
	public void Alert( string message )
	{
		Alert( "Alert", message, null, null, string.Empty, null );
	}
		
	public void Alert( string title, string message )
	{
		Alert ( title, message, null, null, string.Empty, null );
	}
				
	public void Alert ( string title, string message, string[] buttonArray, AlertResultEventDelegate handler )
	{
		Alert ( title, message, buttonArray, handler, string.Empty, null );
	}
	
	public void Alert ( string title, string message, string[] buttonArray, AlertResultEventDelegate handler, string eventName, params object[] args )
	{
		// Fields are joined with '|': title "Quit", message "Sure?" and buttons {"Yes","No"} give
		// "Quit|Sure?|Yes|No", while a null or empty button array sends only "Quit|Sure?".
		string requestMessage = title + '|' + message;
		if (buttonArray != null && buttonArray.Length > 0)
		{
			for(int i=0; i<buttonArray.Length; i++)
			{
				requestMessage = requestMessage + '|' + buttonArray[i];
			}

		}
		Request(MakeRequest(ePBNCommand.ALERT.ToString(), requestMessage));
		_AlertResultEventHandler = handler;
		_AlertCallbackEventName = eventName;
		_AlertResultEventArgs = args;
	}

	public void OnAlertResultNotify(int buttonIndex) {
		AlertResultEventDelegate handler = _AlertResultEventHandler;
		string eventName = _AlertCallbackEventName;
		object[] args = _AlertResultEventArgs;

		// Clearing before the call means each handler runs at most once, and a later result with no
		// pending alert invokes nothing.
		_AlertResultEventHandler = null;
		_AlertCallbackEventName = string.Empty;
		_AlertResultEventArgs = null;

		if (handler != null)
			handler (buttonIndex, eventName, args);
		
	}
	#endregion

	#region Get Device Model
	public string GetVersion()
	{
		// Outside iPhone and Android players, such as in the editor, the fixed string "99.0.0" is
		// returned without a native request.
		if(Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android)
			return "99.0.0";

		return RequestString(MakeRequest(ePBNCommand.GETVERSION.ToString()));
	}
	
	public string GetOSVersion()
	{
		return RequestString(MakeRequest(ePBNCommand.GetOSVersion.ToString()));
	}
	
	public string GetDeviceLanguage()
	{
		if (mCachedDeviceLanguage.Length <= 0)
		{
			string result = string.Empty;
			if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
			{
				result = RequestString (MakeRequest (ePBNCommand.GetDeviceLanguage.ToString ()));
			}
			
			// Off device, or when the native reply is null or empty, the language falls back to
			// "en"; because that is non-empty, later calls read the cache and never ask native
			// again.
			if (string.IsNullOrEmpty (result))
				result = "en";
			
			mCachedDeviceLanguage = result;
		}
		return mCachedDeviceLanguage;
	}
	
	public string GetIdentifier()
	{
		return RequestString(MakeRequest(ePBNCommand.GetIdentifier.ToString()));
	}
	
	public string GetBuildNumber()
	{
		return RequestString(MakeRequest(ePBNCommand.GetBuildNumber.ToString()));
	}
	
	public string GetModel()
	{
		return RequestString(MakeRequest(ePBNCommand.GETMODEL.ToString()));
	}
	public string SetVolume()
	{
		return RequestString(MakeRequest(ePBNCommand.SetVolume.ToString()));
	}

	#endregion

	#region Command
	
	public void SetResignActiveDisconnectTime (int seconds)
	{
		// Only Android players send this command; on other platforms the call does nothing.
		if(Application.platform == RuntimePlatform.Android)
			Request(MakeRequest(ePBNCommand.SetResignActiveDisconnectTime.ToString(), seconds));
	}
	
	public void NativeUnityPause(bool pause)
	{
		Request(MakeRequest(ePBNCommand.NativeUnityPause.ToString(), pause));
	}
	
	public void ShowStatusBar(bool bShow)
	{
		Request(MakeRequest(ePBNCommand.ShowStatusBar.ToString(), bShow));
	}
	
	public string GetPushServiceDeviceToken()
	{
		return RequestString(MakeRequest(ePBNCommand.GetPushServiceDeviceToken.ToString()));
	}

	public void SetPushServiceBadgeCount(int count)
	{
		Request(MakeRequest(ePBNCommand.SetPushServiceBadgeCount.ToString(), count));
	}
	
	public bool IsAppLaunchByPushService()
	{
		return RequestBool(MakeRequest(ePBNCommand.IsAppLaunchByPushService.ToString()));
	}
	
	public void ClearAppLaunchByPushService()
	{
		Request(MakeRequest(ePBNCommand.ClearAppLaunchByPushService.ToString()));
	}
	
	public string GetMacAddress()
	{
		// An empty native reply is cached as empty, so the next call queries native again until it
		// gets a value.
		if (string.IsNullOrEmpty (mCachedMACAddress))
		{
			mCachedMACAddress = RequestString(MakeRequest(ePBNCommand.GetMacAddress.ToString()));
			return mCachedMACAddress;
		}
		return mCachedMACAddress;
	}
	
	public string GetLocation()
	{
		return RequestString(MakeRequest(ePBNCommand.GetLocation.ToString()));
	}

	public bool SetOrientation(ScreenOrientation orientation)
	{
		// Any value other than LandscapeLeft takes the portrait branch, while the request still
		// names the value that was passed in.
		if(orientation == ScreenOrientation.LandscapeLeft)
		{
			Screen.orientation = ScreenOrientation.LandscapeLeft;
			// The native side is told only if the screen already reports the new layout: on a
			// 1920x1080 screen, width 1920 equals the larger side, so landscape is confirmed, but
			// a screen still at 1080x1920 fails the check and the method returns false.
			if(Screen.orientation == ScreenOrientation.LandscapeLeft && Screen.width == Mathf.Max(Screen.width, Screen.height))
			{
				Request(MakeRequest(ePBNCommand.SetOrientation.ToString(), orientation.ToString()));
				return true;
			}
		}
		else
		{
			Screen.orientation = ScreenOrientation.Portrait;
			// Portrait is confirmed when the width is the smaller side, for example 1080 on a
			// 1080x1920 screen.
			if(Screen.orientation == ScreenOrientation.Portrait && Screen.width == Mathf.Min(Screen.width, Screen.height))
			{
				Request(MakeRequest(ePBNCommand.SetOrientation.ToString(), orientation.ToString()));
				return true;
			}
		}
		return false;
	}
	
	public string GetOrientation()
	{
		return RequestString(MakeRequest(ePBNCommand.GetOrientation.ToString()));
	}
	
	public void NativeTest()
	{
		Request(MakeRequest(ePBNCommand.NativeTest.ToString()));
	}
	
	public void NativeLog(string msg)
	{
		Request(MakeRequest(ePBNCommand.NativeLog.ToString(), msg));
	}
	
	public void AppIdentifier(string appIdentifer)
	{
		Request(MakeRequest(ePBNCommand.AppIdentifier.ToString(), appIdentifer));
	}
	
	public string GetDeviceManufacturer()
	{
		return RequestString(ePBNCommand.GetDeviceManufacturer.ToString());
	}
	
	public void ScheduleLocalNotification(double afterSomeSeconds, string alertBody, PBN_System.ENotificationType type)
	{
		// All three arguments are sent as strings: the seconds through double.ToString, the body
		// as given, and the type as its number, so NotificationEndTime becomes "1".
		Request(MakeRequest(ePBNCommand.ScheduleLocalNotification.ToString(), afterSomeSeconds.ToString(), alertBody, ((int)type).ToString()));
	}
	
	public void CancelAllLocalNotifications()
	{
		Request(ePBNCommand.CancelAllLocalNotifications.ToString());
	}
	
	public string GetGameVersion()
	{
		return RequestString(ePBNCommand.GetGameVersion.ToString());
	}

	public string GetApplicationIdentifier()
	{
		return RequestString(ePBNCommand.GetApplicationIdentifier.ToString());
	}

	public string GetLanguage()
	{
		return RequestString(ePBNCommand.GetLanguage.ToString());
	}

	public void OnCustomCenter()
	{
		Request (ePBNCommand.CustomCenter.ToString ());
	}

	public void MarketLogin()
	{
		Request("MarketLogin");
	}

	public void SetAccessTokenInfo(string access_token, string expires_in, string refresh_token, string scope)
	{
		// The four token fields are passed in this fixed order under the literal command name
		// SetAccessTokenInfo.
		Request(MakeRequest("SetAccessTokenInfo", access_token, expires_in, refresh_token, scope));
	}

	public void SetUserInfo(string id, string name, string avatar, string sex, string area)
	{
		Request(MakeRequest("SetUserInfo", id, name, avatar, sex, area));
	}

	#endregion
}
