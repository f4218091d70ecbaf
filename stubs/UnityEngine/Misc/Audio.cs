// Stand-in for Unity's AudioSource and AudioClip (engine not present): holds values, plays nothing.
// AudioSource records what it was asked to play in PlayedClips; a clip counts as playing until its
// length has passed on Time.time (forever when looping).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		internal AudioClip() { }

		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip
			{
				name = name,
				length = frequency == 0 ? 0f : (float)lengthSamples / frequency,
			};
		}
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;

		/// <summary>Host record: every clip Play or PlayOneShot was asked to play, in order.</summary>
		public readonly List<AudioClip> PlayedClips = new List<AudioClip>();

		bool started;
		float startTime;

		public bool isPlaying
		{
			get
			{
				if (!started || clip == null) return false;
				if (loop) return true;
				return Time.time - startTime < clip.length;
			}
		}

		public void Play()
		{
			PlayedClips.Add(clip);
			started = true;
			startTime = Time.time;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale) => PlayedClips.Add(clip);

		public void Stop() { started = false; }
	}
}
