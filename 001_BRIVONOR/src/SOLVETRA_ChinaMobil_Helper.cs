/// <summary>
/// Lazily creates one shared instance, gives the base bridge its command and result keys, always
/// reports itself valid, and passes the moreGame request to the inherited Request by name.
/// </summary>
public class SOLVETRA_ChinaMobil_Helper : SOLVETRA_NativeBase
{
	protected enum SOLVETRAChinaMobilCommand
	{
		moreGame
	}

	public SOLVETRA_ChinaMobil_Helper()
	{
	}

	private static SOLVETRA_ChinaMobil_Helper _Instance = null;

	public static SOLVETRA_ChinaMobil_Helper Instance
	{
		get
		{
			if (_Instance == null)
			{
				_Instance = new SOLVETRA_ChinaMobil_Helper();
			}
			return _Instance;
		}
	}

	protected override string GetCommandKey()
	{
		return "SOLVETRAChinaMobilCommand";
	}

	protected override string GetResultKey()
	{
		return "SOLVETRAChinaMobilResult";
	}

	protected override bool IsValid()
	{
		return true;
	}

	public void moreGame()
	{
		// The enum's ToString yields the member name, so the string "moreGame" is sent.
		Request(SOLVETRAChinaMobilCommand.moreGame.ToString());
	}
}
