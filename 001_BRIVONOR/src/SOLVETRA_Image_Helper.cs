/*
 * Asks the native plugin to load an image and returns at once. The outcome arrives later through
 * SOLVETRA_Image's delegates, which report an id and key that game code can use to tell results
 * apart.
 */
using UnityEngine;

/*
 * 이미지 로드와 관련해서 처리할 수 있도록 코드를 만든다.
 */

public class SOLVETRA_Image_Helper : SOLVETRA_NativeBase
{
	static SOLVETRA_Image_Helper _instance = null;
	public static SOLVETRA_Image_Helper Instance {
		get {
			if (_instance == null) {
				_instance = new SOLVETRA_Image_Helper();
			}
			return _instance;
		}
	}

#region --- SOLVETRA_NativeBase

	protected override string GetCommandKey()
	{
		return "SOLVETRAImageCommand";
	}

	protected override string GetResultKey()
	{
		return "SOLVETRAImageResult";
	}

	protected override bool		IsValid()
	{
		return true;
	}

#endregion

#region --- Native

	/*
	 * 이미지를 로드하히위한 요청
	 */
	public void			ImageLoad(int id, string key, string url, string path)
	{
		// Short form with no rescaling and both sizes 0.
		ImageLoad(id, key, url, path, false, 0, 0);
	}

	/// <summary>
	/// Sends LOADIMAGE with all seven values in this order after the command name.
	/// </summary>
	public void			ImageLoad(int id, string key, string url, string path, bool rescale, int xSize, int ySize)
	{
		Request(
			MakeRequest("LOADIMAGE", id, key, url, path, rescale, xSize, ySize)
			);
	}

#endregion
}
