// Stand-in for the Unity engine: audio clips and sources. Nothing is heard; a source keeps its
// play state and clock.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; private set; }
		float[] samples;

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency, samples = new float[lengthSamples * channels] };
		}

		// Copies the samples from offsetSamples on into data, as many as both hold.
		public bool GetData(float[] data, int offsetSamples)
		{
			System.Array.Copy(samples, offsetSamples, data, 0, System.Math.Min(data.Length, samples.Length - offsetSamples));
			return true;
		}

		public bool SetData(float[] data, int offsetSamples)
		{
			System.Array.Copy(data, 0, samples, offsetSamples, System.Math.Min(data.Length, samples.Length - offsetSamples));
			return true;
		}

	}

	public sealed class AudioSource : Behaviour
	{
		float playedFor;
		bool playing;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1f;
		public bool playOnAwake { get; set; } = true;

		public bool isPlaying { get { return playing; } }

		public void Play()
		{
			if (clip == null) return;
			playing = true;
			playedFor = 0f;
		}

		public void Stop() { playing = false; }

		// A paused source goes on from where it was.
		public void Pause() { playing = false; }
		public void UnPause() { playing = clip != null; }

		public void PlayOneShot(AudioClip oneShot) { PlayOneShot(oneShot, 1f); }

		public void PlayOneShot(AudioClip oneShot, float volumeScale) { }

		internal override void OnEngineEnable()
		{
			if (playOnAwake) Play();
		}

		internal override void OnEngineDisable() { playing = false; }

		// Audio runs on the real clock, whatever the time scale.
		internal override void EngineUpdate()
		{
			if (!playing) return;
			playedFor += Time.unscaledDeltaTime;
			if (!loop && playedFor >= clip.length) playing = false;
		}
	}
}
