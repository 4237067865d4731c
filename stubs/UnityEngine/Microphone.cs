// Stand-in for the Unity engine: the microphone. The device hears silence: a recording is a clip
// whose write position moves with the real clock, from Start until End or the clip's end.
namespace UnityEngine
{
	public static class Microphone
	{
		static AudioClip recording;
		static float startedAt;
		static int rate;
		static int samples;
		static bool looping;

		// Every device name, null included, means the one microphone.
		public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
		{
			rate = frequency;
			samples = lengthSec * frequency;
			looping = loop;
			startedAt = Time.unscaledTime;
			recording = AudioClip.Create("Microphone", samples, 1, frequency, false);
			return recording;
		}

		public static void End(string deviceName) { recording = null; }

		public static bool IsRecording(string deviceName)
		{
			if (recording != null && !looping && Recorded() >= samples) recording = null;
			return recording != null;
		}

		// The sample that the recording writes next; 0 when not recording.
		public static int GetPosition(string deviceName)
		{
			if (!IsRecording(deviceName)) return 0;
			return looping ? Recorded() % samples : Recorded();
		}

		static int Recorded() { return (int)((Time.unscaledTime - startedAt) * rate); }
	}
}
