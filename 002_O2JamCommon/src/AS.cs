/// <summary>
/// Account states. account_flag starts at ACCOUNT_FLAG_NEW (NetworkData's default); entering
/// home turns a new account into ACCOUNT_FLAG_ADULT.
/// </summary>
public class AS
{
	public enum ACCOUNT_FLAG
	{
		ACCOUNT_FLAG_NEW = 1,
		ACCOUNT_FLAG_ADULT = 2,
	}
}
