/*
 * Base of the command senders (*_Helper) that talk to the phone's native side. A helper names its
 * channel with GetCommandKey and the object that receives the native side's later answers with
 * GetResultKey (the callback component sits on a GameObject of that name). A request is the
 * command name followed by its arguments, joined with SEPARATOR, the same separator the callback
 * components split on. Request sends and forgets; RequestString and RequestBool return the native
 * side's immediate answer. A helper that reports itself not valid sends nothing.
 */
using System;
using System.Text;
using UnityEngine;

public abstract class SOLVETRA_NativeBase
{
	/// <summary>
	/// Separates the fields of a request and of a result, in both directions.
	/// </summary>
	public const char SEPARATOR = '|';

	protected abstract string GetCommandKey();
	protected abstract string GetResultKey();
	protected abstract bool IsValid();

	/// <summary>
	/// "cmd" alone, or "cmd|a|b|..." with strings as they are, numbers in invariant form, bools as
	/// true/false, null as an empty field and each element of a string[] as its own field.
	/// </summary>
	protected string MakeRequest(string cmd, params object[] args)
	{
		StringBuilder request = new StringBuilder(cmd);
		if (args != null)
		{
			for (int i = 0; i < args.Length; i++)
			{
				string[] array = args[i] as string[];
				if (array != null)
				{
					for (int j = 0; j < array.Length; j++)
						request.Append(SEPARATOR).Append(array[j]);
				}
				else
				{
					request.Append(SEPARATOR).Append(ToField(args[i]));
				}
			}
		}
		return request.ToString();
	}

	static string ToField(object arg)
	{
		if (arg == null)
			return string.Empty;
		if (arg is bool)
			return ((bool)arg) ? "true" : "false";
		IFormattable formattable = arg as IFormattable;
		if (formattable != null)
			return formattable.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
		return arg.ToString();
	}

	protected void Request(string request)
	{
		Send(request);
	}

	protected string RequestString(string request)
	{
		string result = Send(request);
		return (result == null) ? string.Empty : result;
	}

	/// <summary>
	/// "true" or "1" is true; anything else, an empty answer included, is false.
	/// </summary>
	protected bool RequestBool(string request)
	{
		string result = Send(request);
		return result != null && (result.Equals("true", StringComparison.OrdinalIgnoreCase) || result == "1");
	}

	string Send(string request)
	{
		if (IsValid() == false)
			return string.Empty;

		return Device.Request(GetCommandKey(), GetResultKey(), request);
	}

	protected void LogWrite(string format, params object[] args)
	{
		string text = (args == null || args.Length == 0) ? format : string.Format(format, args);
		Debug.Log("[" + GetType().Name + "] " + text);
	}
}
