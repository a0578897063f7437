using UnityEngine;
using System.Globalization;
using System.IO;
using System.Text;

/// <summary>
/// Text helpers: numbers with thousands commas, prices, paths in the documents folder.
/// </summary>
public static class DRATERIA_Text
{
	public static string ConvertNumberTo3DigitComma(this int value)
	{
		return value.ToString("#,##0", CultureInfo.InvariantCulture);
	}

	public static string ConvertNumberTo3DigitComma(float value)
	{
		return value.ToString("#,##0.##", CultureInfo.InvariantCulture);
	}

	public static string ConvertCurrency(float price)
	{
		return price.ToString("C", CultureInfo.CreateSpecificCulture("en-US").NumberFormat);
	}

	/// <summary>
	/// Path of a file in the application's documents folder (persistentDataPath).
	/// </summary>
	public static string GetDocumentsFilePath(string fileName)
	{
		return Path.Combine(Application.persistentDataPath, fileName);
	}

	public static byte[] StringToUTF8ByteArray(string text)
	{
		return new UTF8Encoding().GetBytes(text);
	}
}
