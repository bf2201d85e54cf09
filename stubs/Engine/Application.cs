// Stands in for UnityEngine.Application and UnityEngine.Screen.
using UnityEngine.StandIn;

namespace UnityEngine
{
	/// <summary>
	/// The running application, as the host's settings describe it.
	/// </summary>
	public static class Application
	{
		public static string persistentDataPath
		{
			get { return Engine.PersistentDataPath; }
		}

		public static SystemLanguage systemLanguage
		{
			get { return Engine.SystemLanguage; }
		}

		public static RuntimePlatform platform
		{
			get { return Engine.Platform; }
		}

		public static string identifier
		{
			get { return Engine.Identifier; }
		}

		/// <summary>
		/// Logs "OpenURL: url"; nothing is opened.
		/// </summary>
		public static void OpenURL(string url)
		{
			Engine.Write("OpenURL: " + url);
		}

		/// <summary>
		/// Asks the host to stop.
		/// </summary>
		public static void Quit()
		{
			Engine.QuitRequested = true;
		}
	}

	/// <summary>
	/// A 1280 x 720 screen.
	/// </summary>
	public static class Screen
	{
		public static int width
		{
			get { return 1280; }
		}

		public static int height
		{
			get { return 720; }
		}

		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
	}
}
