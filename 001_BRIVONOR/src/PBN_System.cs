/*
 * Receives system messages as strings from the native side and turns them into typed calls: app
 * show and terminate states, memory warnings, network updates, push notifications, alert button
 * choices, orientation changes, device keys, and boolean or market-logon results. Each Trigger
 * method parses positional fields with ParseTo, which is given a fallback value, then invokes a
 * static handler if one is set. Alert results are not broadcast; they are routed to
 * PBN_System_Helper, which holds the pending alert callback.
 */
using UnityEngine;

public class PBN_System : SOLVETRA_NativeCallbackBase
{
	public delegate void ApplicationShowDelegate(EApplicationShowType showType);
	public delegate void ApplicationTerminateDelegate(int status);
	public delegate void NetworkUpdateDelegate();

	public delegate void DidReceiveMemoryWarningEvent (int warningLevel);
	public delegate void DidReceiveRemoteNotification(string message, string notificationKey, string notificationValue);
	public delegate void PressedDeviceKey(string key);
	public delegate void BooleanResult(bool _result);
	public delegate void MarketLogon(string _data);
	

	public enum ENotificationType
	{
		NotificationLimitTime,
		NotificationEndTime,
	}

	public enum EOSMemoryWarningLevel
	{
		/// <summary>
		/// Any is -1 and Normal is 0, and the following levels count upward from 1, matching the
		/// integers parsed in TriggerDidReceiveMemoryWarningEvent.
		/// </summary>
		OSMemoryNotificationLevelAny = -1,
		OSMemoryNotificationLevelNormal = 0,
		OSMemoryNotificationLevelWarning,
		OSMemoryNotificationLevelUrgent,
		OSMemoryNotificationLevelCritical,
	}


	/// <summary>
	/// Member order fixes the integer each state maps to, from 0 for will-enter-foreground to 3 for
	/// did-enter-background, as cast in TriggerApplicationShowEvent.
	/// </summary>
	public enum EApplicationShowType
	{
		applicationWillEnterForeground,
		applicationDidBecomeActive,
		applicationWillResignActive,
		applicationDidEnterBackground
	}

	public delegate void DidDeviceOrientationChanged (string orientation);

	public static PressedDeviceKey OnPressedDeviceKey;
	public static BooleanResult BooleanResultHandler;
	public static MarketLogon delegateMarketLogon;
	
	public static event NetworkUpdateDelegate OnNetworkUpdateEvent;
	/// <summary>
	/// This is a plain delegate field, not an event, so assigning it replaces every earlier
	/// subscriber, and any code can invoke it or set it to null.
	/// </summary>
	public static ApplicationShowDelegate OnApplicationShowEvent = null;
	public static event ApplicationTerminateDelegate OnApplicationTerminateEvent;
	public static event DidReceiveMemoryWarningEvent OnDidReceiveMemoryWarningEvent;
	public static event DidReceiveRemoteNotification OnDidReceiveRemoteNotificationEvent;
	public static event DidDeviceOrientationChanged OnDidDeviceOrientationChanged;
	#region Application
	private void TriggerApplicationShowEvent(string msg)
	{
		int triggerType = ParseTo(0, msg, 0);
		// The enum cast does not validate: the fallback 0 becomes applicationWillEnterForeground,
		// and an out-of-range number such as 7 becomes an enum value with no named member.
		EApplicationShowType showType = (EApplicationShowType)triggerType;
		LogWrite("TriggerApplicationShowEvent:{0}", showType);
		if (OnApplicationShowEvent != null)
			OnApplicationShowEvent(showType);
	}

	private void TriggerApplicationTerminate(string msg)
	{
		int status = ParseTo(0, msg, 0);
		LogWrite("TriggerApplicationTerminate:{0}", status);

		if (OnApplicationTerminateEvent != null)
			OnApplicationTerminateEvent(status);
	}

	private void TriggerDidReceiveMemoryWarningEvent(string msg)
	{
		int warningLevel = ParseTo(0, msg, 0);
		EOSMemoryWarningLevel level = (EOSMemoryWarningLevel)warningLevel;
		LogWrite("TriggerDidReceiveMemoryWarningEvent : {0}/{1}" , level.ToString(), warningLevel);

		// Handlers receive the raw parsed integer rather than the enum, so Any arrives as -1.
		if(OnDidReceiveMemoryWarningEvent != null)
			OnDidReceiveMemoryWarningEvent(warningLevel);
	}
	#endregion

	#region Network Event
	private void TriggerNetworkUpdate(string msg)
	{
		if (OnNetworkUpdateEvent != null)
			OnNetworkUpdateEvent();
	}
	#endregion

	#region Push Notification
	private void TriggerDidRegisterForRemoteNotificationsWithDeviceToken(string msg)
	{
		string deviceToken = ParseTo<string>(0, msg, string.Empty);
		LogWrite("TriggerDidRegisterForRemoteNotificationsWithDeviceToken:{0}", deviceToken);
	}

	private void TriggerDidFailToRegisterForRemoteNotificationsWithError(string msg)
	{
		string error = ParseTo<string>(0, msg, string.Empty);
		LogWrite("TriggerDidFailToRegisterForRemoteNotificationsWithError:{0}", error);
	}

	private void TriggerDidReceiveRemoteNotification(string msg)
	{
		// Fields 0, 1 and 2 are the message, key and value, and each has an empty string as its
		// fallback.
		string message = ParseTo(0, msg, string.Empty);
		string notificationKey = ParseTo(1, msg, string.Empty);
		string notificationValue = ParseTo(2, msg, string.Empty);

		if (OnDidReceiveRemoteNotificationEvent != null)
			OnDidReceiveRemoteNotificationEvent(message, notificationKey, notificationValue);

		LogWrite("TriggerDidReceiveRemoteNotification:msg:{0} key:{1} value:{2}", message, notificationKey, notificationValue);
	}
	#endregion

	#region Alert
	// Alert Event Call
	private void TriggerAlertResultEvent(string msg)
	{
		int buttonIndex = ParseTo<int>(0, msg, 0);
		// Passes the pressed button index to the helper, which clears the handler stored by the
		// last Alert and then calls it.
		PBN_System_Helper.Instance.OnAlertResultNotify (buttonIndex);
	}
	#endregion

	#region Rotation
	private void TriggerDeviceOrientationChanged (string orientation)
	{
		// A null orientation returns before both the handlers and the log line run.
		if (orientation == null)
			return;

		if(OnDidDeviceOrientationChanged != null)
			OnDidDeviceOrientationChanged (orientation);

		Debug.Log ("TriggerDeviceOrientationChanged : " + orientation);
	}
	#endregion


	#region Key

	private void TriggerDeviceKeyPressed(string key)
	{
		Debug.Log ("**** TriggerDeviceKeyPressed key value : " + key);
		if (OnPressedDeviceKey != null)
            OnPressedDeviceKey(key);
    }
	#endregion


	#region Result Message
	private void TriggerBooleanResultHandler(string key)
    {
		// The first field of the message is read as a bool, with false as the fallback.
		if (BooleanResultHandler != null)
			BooleanResultHandler (ParseTo<bool>(0, key, false));
    }
    #endregion
	
	private void TriggerMarketLogonHandler(string _data)
	{
		if(delegateMarketLogon != null)
			delegateMarketLogon (_data);
	}
}
