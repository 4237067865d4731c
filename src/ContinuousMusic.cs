using UnityEngine;

// The background music. While enableMic is set (the voice step) it pauses whenever the microphone
// listens, so that the recording does not take it in, and goes on when the microphone stops.
[RequireComponent(typeof(AudioSource))]
public class ContinuousMusic : MonoBehaviour
{
	public bool enableMic;

	void Update ()
	{
		AudioSource music = GetComponent<AudioSource> ();
		if (enableMic && Microphone.IsRecording (null)) {
			if (music.isPlaying) {
				music.Pause ();
			}
		} else if (!music.isPlaying) {
			music.UnPause ();
		}
	}
}
