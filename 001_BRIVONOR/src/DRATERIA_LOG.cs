/*
 * Every log call writes its text to the Unity console at its level and, only while LOG_TO_FILE is
 * set, appends it as a line to log.txt in the documents folder, stamped with local time and a D, W
 * or E level letter.
 */
using UnityEngine;
using System;
using System.IO;

/// <summary>
/// Log helpers: Debug.Log with a level, and with LOG_TO_FILE also a line in log.txt under the
/// documents folder.
/// </summary>
public static class DRATERIA_LOG
{
	public static bool LOG_TO_FILE = false;

	public static void LogDebug(string format, params object[] args)
	{
		string text = Format(format, args);
		Debug.Log(text);
		WriteFile("D", text);
	}

	public static void LogWarning(string format, params object[] args)
	{
		string text = Format(format, args);
		Debug.LogWarning(text);
		WriteFile("W", text);
	}

	public static void LogError(string format, params object[] args)
	{
		string text = Format(format, args);
		Debug.LogError(text);
		WriteFile("E", text);
	}

	static string Format(string format, object[] args)
	{
		// With no arguments the format string is used as is, so braces in a plain message never
		// reach string.Format.
		return (args == null || args.Length == 0) ? format : string.Format(format, args);
	}

	static void WriteFile(string level, string text)
	{
		if (!LOG_TO_FILE) return;
		try
		{
			File.AppendAllText(DRATERIA_Text.GetDocumentsFilePath("log.txt"), string.Format("[{0:yyyy-MM-dd HH:mm:ss}][{1}] {2}\n", DateTime.Now, level, text));
		}
		catch (Exception e)
		{
			// A failed write becomes a console warning instead of an exception in the caller.
			Debug.LogWarning("DRATERIA_LOG : " + e.Message);
		}
	}
}
