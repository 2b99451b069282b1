// Stand-in for UnityEngine.ParticleSystem: plays from Play until Stop; no particles are made.
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		// None of the module's settings are read or written.
		public struct MainModule
		{
		}

		public bool isPlaying { get; private set; }

		public MainModule main => new MainModule();

		public void Play() => isPlaying = true;

		public void Stop() => isPlaying = false;
	}
}
