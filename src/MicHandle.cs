using UnityEngine;

public enum VoiceStates
{
	idle,
	playing
}

// The princess's ear: while enableRecording is set the microphone records, and when it is cleared
// (or the recording is full) the recording plays back through this object's AudioSource. state
// is playing while it plays back. Disabling the component ends both.
[RequireComponent(typeof(AudioSource))]
public class MicHandle : MonoBehaviour
{
	public int maxSeconds = 10;
	public int frequency = 44100;
	public bool enableRecording;
	public VoiceStates state = VoiceStates.idle;
	bool recording;

	void Update ()
	{
		AudioSource voice = GetComponent<AudioSource> ();
		if (enableRecording && !recording) {
			voice.Stop ();
			voice.clip = Microphone.Start (null, false, maxSeconds, frequency);
			recording = true;
		} else if (recording && (!enableRecording || !Microphone.IsRecording (null))) {
			// A full recording ends by itself and plays back whole.
			int samples = Microphone.IsRecording (null) ? Microphone.GetPosition (null) : maxSeconds * frequency;
			Microphone.End (null);
			recording = false;
			enableRecording = false;
			float[] data = new float[samples];
			voice.clip.GetData (data, 0);
			voice.clip = AudioClip.Create ("Voice", samples, 1, frequency, false);
			voice.clip.SetData (data, 0);
			voice.Play ();
		}
		state = voice.isPlaying ? VoiceStates.playing : VoiceStates.idle;
	}

	void OnDisable ()
	{
		if (recording) {
			Microphone.End (null);
			recording = false;
		}
		GetComponent<AudioSource> ().Stop ();
		state = VoiceStates.idle;
	}
}
