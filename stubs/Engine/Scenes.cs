// Stands in for UnityEngine.SceneManagement.SceneManager and Scene.
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	/// <summary>
	/// Loads the scenes the host registered, at the end of the current frame.
	/// </summary>
	public static class SceneManager
	{
		/// <summary>
		/// The scene loads at the end of the frame; an unknown name is logged at once and nothing happens.
		/// </summary>
		public static void LoadScene(string sceneName)
		{
			Engine.RequestScene(sceneName);
		}

		public static Scene GetActiveScene()
		{
			return new Scene { name = Engine.ActiveScene };
		}
	}
}
