// Stand-in for Unity's AudioSource, written from how the game calls it: plays nothing, holds the clip it was told to play.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;

		public void Play () { }
		public void Stop () { }
		public void PlayOneShot (AudioClip clip) { }
	}
}
