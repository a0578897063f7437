// Stand-in for the phone's native side that the PBN_/SOLVETRA_ plug-in wrappers talk to: its
// entry point and its way back. SOLVETRA_NativeBase hands every request here with its helper's
// command key (the channel) and result key (the name of the GameObject whose callback component
// receives the later answers). Get-style requests are answered at once by the return value;
// results the phone delivers later are sent as a message (method name, one string whose fields
// are joined with '|') to that GameObject on a later frame, as the phone's UnitySendMessage does.
// The host (example program, tests) plays the user at the phone through the statics below.
// Host.Reset() clears what is pending and the host's settings, since it destroys the object that
// carries the deliveries.
using System.Collections.Generic;
using UnityEngine;

public static partial class Device
{
	/// Separates the fields of requests and results (the same as SOLVETRA_NativeBase.SEPARATOR).
	public const char Separator = '|';

	/// The text the user types into the on-screen keyboard. When it is set and the keyboard is
	/// open, it is handed back as the keyboard's input and the keyboard closes; then it is cleared.
	public static string KeyboardText;

	class Pending { public string target; public string method; public string message; public int frame; }

	static readonly List<Pending> s_Pending = new List<Pending>();
	static GameObject s_Carrier;

	/// Called by the wrappers' base for every request; returns the answer ("" when there is none).
	public static string Request(string commandKey, string resultKey, string request)
	{
		string[] fields = (request ?? string.Empty).Split(Separator);
		string answer;
		switch (commandKey)
		{
			case "PBNSystemCommand": answer = SystemCommand(resultKey, fields); break;
			case "PBNKeyboardCommand": answer = KeyboardCommand(resultKey, fields); break;
			case "PBNIAPCommand": answer = BillingCommand(resultKey, fields); break;
			case "PBNSNS_Facebook_Command": answer = SnsCommand("Facebook", resultKey, fields); break;
			case "PBNSNS_Twitter_Command": answer = SnsCommand("Twitter", resultKey, fields); break;
			case "PBNSNS_Weibo_Command": answer = SnsCommand("Weibo", resultKey, fields); break;
			case "PBNADCommand": answer = AdCommand(resultKey, fields); break;
			case "SOLVETRAImageCommand": answer = ImageCommand(resultKey, fields); break;
			default: answer = string.Empty; break;	// LBS, loading view, China Mobile: acknowledged
		}
		return answer ?? string.Empty;
	}

	/// Sends method(message) to the GameObject named target on a later frame.
	static void Later(string target, string method, params string[] fields)
	{
		s_Pending.Add(new Pending { target = target, method = method, message = string.Join(Separator.ToString(), fields), frame = Time.frameCount });
		if (s_Carrier == null)
		{
			s_Carrier = new GameObject("Device (native side)");
			s_Carrier.AddComponent<Carrier>();
			Object.DontDestroyOnLoad(s_Carrier);
		}
	}

	static void Deliver()
	{
		foreach (var p in s_Pending.ToArray())
		{
			if (p.frame >= Time.frameCount) continue;
			s_Pending.Remove(p);
			GameObject receiver = GameObject.Find(p.target);
			if (receiver != null)
				receiver.SendMessage(p.method, p.message, SendMessageOptions.DontRequireReceiver);
			else
				Debug.Log("[Device] no object '" + p.target + "' for " + p.method);
		}
		KeyboardFrame();
	}

	static void Forget()
	{
		s_Pending.Clear();
		s_Carrier = null;
		s_Keyboard = null;
		KeyboardText = null;
	}

	/// Carries the deliveries on the frame loop.
	class Carrier : MonoBehaviour
	{
		void Update() { Deliver(); }
		void OnDestroy() { if (ReferenceEquals(s_Carrier, gameObject)) Forget(); }
	}
}
