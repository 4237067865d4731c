// Stand-in for the Unity engine: particle systems, lights, the old GUITexture and WWWForm. They
// keep only the state that scripts set and read.
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		bool playing;

		public bool loop { get; set; } = true;
		public bool isPlaying { get { return playing; } }

		public void Play() { playing = true; }
		public void Stop() { playing = false; }
	}

	public sealed class Light : Behaviour
	{
		public float range { get; set; } = 10f;
	}

	public sealed class GUITexture : Behaviour { }

	public sealed class WWWForm { }
}
