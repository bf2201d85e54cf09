// Stands in for Unity's audio sources: nothing is heard; a source keeps its mute flag and whether it plays.
namespace UnityEngine
{
	public class AudioBehaviour : Behaviour
	{
	}

	/// <summary>
	/// A sound source. Play starts it (it plays on, as if looping) while it is enabled on an active object.
	/// </summary>
	public class AudioSource : AudioBehaviour
	{
		private bool playing;

		public bool mute { get; set; }

		public bool isPlaying
		{
			get { return playing && isActiveAndEnabled; }
		}

		public void Play()
		{
			playing = isActiveAndEnabled;
		}
	}
}
