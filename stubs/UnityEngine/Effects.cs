// Stand-in for the Unity engine: particle systems and lights. They keep only the state that scripts
// set.
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		public bool loop { get; set; } = true;
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public sealed class Light : Behaviour
	{
		public float range { get; set; } = 10f;
	}
}
