// Stands in for UnityEngine.Debug: every line goes to Engine.Log.
using System.Globalization;
using UnityEngine.StandIn;

namespace UnityEngine
{
	/// <summary>
	/// The console.
	/// </summary>
	public static class Debug
	{
		public static void Log(object message)
		{
			Engine.Write(message == null ? "Null" : message.ToString());
		}

		/// <summary>
		/// Warnings and errors become plain lines, without Unity's separate log types.
		/// </summary>
		public static void LogWarning(object message)
		{
			Log(message);
		}

		public static void LogError(object message)
		{
			Log(message);
		}

		public static void LogFormat(string format, params object[] args)
		{
			Log(string.Format(CultureInfo.InvariantCulture, format, args));
		}

		public static void LogErrorFormat(string format, params object[] args)
		{
			LogFormat(format, args);
		}
	}
}
