/*
 * Turns image-load results into callbacks that hand over a ready Texture2D or an error. A success
 * packet carries id, key and the image as base64 text, which is decoded to bytes and passed to
 * BytesImage.Load. An empty payload or a null texture is reported through the failure delegate
 * with code 1. A failure packet is passed through with its own code and message.
 */
using UnityEngine;
using System;

/*
 * 이미지 로드와 관련해서 처리할 수 있도록 코드를 만든다.
 */
public class SOLVETRA_Image : SOLVETRA_NativeCallbackBase
{
	/// <summary>
	/// Code 1, NO_IMAGE, is the code this class itself uses for empty or unloadable image data.
	/// </summary>
	public enum		ERROR_CODE
	{
		UNKNOWN = 0,
		NO_IMAGE = 1,
		CONNECTION_FAILED = 2,
	}

	public delegate void	delegateImageLoadComplete(int id, string key, Texture2D texture);
	public static delegateImageLoadComplete	OnImageLoadCompleteEvent;

	public delegate void	delegateImageLoadFailed(int id, string key, int error, string error_msg);
	public static delegateImageLoadFailed	OnImageLoadFailedEvent;

#region --- Trigger

	private void		TriggerImageLoadComplete(string msg)
	{
		int				id = ParseTo<int>(0, msg, 0);
		string			key = ParseTo<string>(1, msg, string.Empty);
		string			value = ParseTo<string>(2, msg, string.Empty);
		if (string.IsNullOrEmpty(value)) {
			if (OnImageLoadFailedEvent != null) {
				OnImageLoadFailedEvent(id, key, 1, "Empty image data!");
			}
			return;
		}

		// Convert.FromBase64String throws FormatException on text that is not valid base64, and
		// nothing here catches it.
		byte[] binary = Convert.FromBase64String(value);
        Texture2D texture = BytesImage.Load(binary);
		if (texture != null) {

			if (OnImageLoadCompleteEvent != null) {
				OnImageLoadCompleteEvent(id, key, texture);
			}

		} else {

			if (OnImageLoadFailedEvent != null) {
				OnImageLoadFailedEvent(id, key, 1, "Invalid image!");
			}
		}
	}

	private void		TriggerImageLoadFailed(string msg)
	{
		int				id = ParseTo<int>(0, msg, 0);
		string			key = ParseTo<string>(1, msg, string.Empty);
		int				error_code = ParseTo<int>(2, msg, 0);
		string			error_message = ParseTo<string>(3, msg, string.Empty);

		if (OnImageLoadFailedEvent != null) {
			OnImageLoadFailedEvent(id, key, error_code, error_message);
		}
	}

#endregion
}
