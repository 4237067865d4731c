// Stand-in for the Unity engine: audio clips and sources. Nothing is heard; a source keeps its
// play state and clock, and those of its one-shots.
using System.Collections.Generic;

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
		// Each one-shot playing, with how long it has played.
		readonly List<KeyValuePair<AudioClip, float>> oneShots = new List<KeyValuePair<AudioClip, float>>();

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

		public void PlayOneShot(AudioClip oneShot, float volumeScale)
		{
			if (oneShot != null && isActiveAndEnabled) oneShots.Add(new KeyValuePair<AudioClip, float>(oneShot, 0f));
		}

		// The source's own clip while it plays, then its one-shots.
		internal IEnumerable<AudioClip> Playing()
		{
			if (playing) yield return clip;
			foreach (KeyValuePair<AudioClip, float> s in oneShots) yield return s.Key;
		}

		internal override void OnEngineEnable()
		{
			if (playOnAwake) Play();
		}

		internal override void OnEngineDisable()
		{
			playing = false;
			oneShots.Clear();
		}

		// Audio runs on the real clock, whatever the time scale.
		internal override void EngineUpdate()
		{
			for (int i = 0; i < oneShots.Count; i++)
				oneShots[i] = new KeyValuePair<AudioClip, float>(oneShots[i].Key, oneShots[i].Value + Time.unscaledDeltaTime);
			oneShots.RemoveAll(s => s.Value >= s.Key.length);
			if (!playing) return;
			playedFor += Time.unscaledDeltaTime;
			if (!loop && playedFor >= clip.length) playing = false;
		}
	}
}
