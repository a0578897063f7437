/*
 * Shows and hides the phone's own loading view (a native spinner over the game) through a lazily
 * created singleton. Used where no game screen is there to block input with its own indicator.
 */
public class SOLVETRA_NativeViewHelper : SOLVETRA_NativeBase
{
	private enum eNativeViewCommand
	{
		ShowLoadingView,
		HideLoadingView,
	}

	private static SOLVETRA_NativeViewHelper _Instance = null;
	public static SOLVETRA_NativeViewHelper Instance
	{
		get
		{
			if (_Instance == null) { _Instance = new SOLVETRA_NativeViewHelper(); }
			return _Instance;
		}
	}

	protected override string GetCommandKey()
	{
		return "SOLVETRANativeViewCommand";
	}

	protected override string GetResultKey()
	{
		return "SOLVETRANativeViewResult";
	}

	protected override bool IsValid()
	{
		return true;
	}

	public void ShowLoadingView()
	{
		Request(eNativeViewCommand.ShowLoadingView.ToString());
	}

	public void HideLoadingView()
	{
		Request(eNativeViewCommand.HideLoadingView.ToString());
	}
}
