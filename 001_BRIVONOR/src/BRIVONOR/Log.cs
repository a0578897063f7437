/*
 * Holds static logging hooks: the host assigns _Log and, optionally, _LogError, and any write is
 * silently dropped while the matching hook is null. Errors fall back to _Log with an "Error : "
 * prefix when no error hook is set.
 */
namespace BRIVONOR
{
	public class Log
	{
		public delegate void _LogDelegate(string strLog);

		public static _LogDelegate _Log = null;
		public static _LogDelegate _LogError;

		public static void Write(string strLog)
		{
			if (_Log == null) return;

			_Log(strLog);
		}

		public static void Write(string strLog, params object[] args)
		{
			if (_Log == null) return;

			_Log(string.Format(strLog, args));
		}

		public static void WriteError(string strLog)
		{
			if (_LogError != null)
			{
				_LogError(strLog);
			}
			else if (_Log != null)
			{
				_Log("Error : " + strLog);
			}
		}

		public static void WriteError(string strLog, params object[] args)
		{
			if (_LogError != null)
			{
				_LogError(string.Format(strLog, args));
			}
			else if (_Log != null)
			{
				_Log("Error : " + string.Format(strLog, args));
			}
		}
	}
}
