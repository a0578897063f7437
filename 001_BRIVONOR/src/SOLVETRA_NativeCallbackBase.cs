/*
 * Base of the components that receive the phone's native answers. The native side calls their
 * private Trigger* methods by name with one message string whose fields are joined with
 * SOLVETRA_NativeBase.SEPARATOR; ParseTo reads one field by position as an int, long, bool or
 * string, and gives the fallback when the field is missing or does not parse.
 */
using System;
using System.Globalization;
using UnityEngine;

public class SOLVETRA_NativeCallbackBase : MonoBehaviour
{
	protected T ParseTo<T>(int index, string msg, T fallback)
	{
		if (msg == null || index < 0)
			return fallback;

		string[] fields = msg.Split(SOLVETRA_NativeBase.SEPARATOR);
		if (index >= fields.Length)
			return fallback;

		string field = fields[index];
		object value = null;
		if (typeof(T) == typeof(string))
		{
			value = field;
		}
		else if (typeof(T) == typeof(int))
		{
			int n;
			if (int.TryParse(field, NumberStyles.Integer, CultureInfo.InvariantCulture, out n))
				value = n;
		}
		else if (typeof(T) == typeof(long))
		{
			long n;
			if (long.TryParse(field, NumberStyles.Integer, CultureInfo.InvariantCulture, out n))
				value = n;
		}
		else if (typeof(T) == typeof(bool))
		{
			// "true"/"false" in any case, or a number where 0 is false.
			bool b;
			long n;
			if (bool.TryParse(field, out b))
				value = b;
			else if (long.TryParse(field, NumberStyles.Integer, CultureInfo.InvariantCulture, out n))
				value = n != 0;
		}

		return (value == null) ? fallback : (T)value;
	}

	protected void LogWrite(string format, params object[] args)
	{
		string text = (args == null || args.Length == 0) ? format : string.Format(format, args);
		Debug.Log("[" + GetType().Name + "] " + text);
	}
}
