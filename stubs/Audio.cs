// Stands in for Unity's audio sources: nothing is heard; a source keeps its mute flag.
namespace UnityEngine
{
	public class AudioBehaviour : Behaviour
	{
	}

	/// <summary>
	/// A sound source. Play starts it; nothing is heard.
	/// </summary>
	public class AudioSource : AudioBehaviour
	{
		public bool mute { get; set; }

		public void Play()
		{
		}
	}
}
