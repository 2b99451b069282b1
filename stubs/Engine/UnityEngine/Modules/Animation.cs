// Stand-in for UnityEngine.Animation (legacy): a clip played by name lasts one simulated second, then stops.
namespace UnityEngine
{
	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}

	public sealed class Animation : Behaviour
	{
		// Non-Unity: how long any clip plays, in scaled seconds (clips are blank).
		public const float ClipSeconds = 1f;

		string playing;
		float endsAt;

		public bool isPlaying => playing != null && Time.time < endsAt;

		public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);

		// Every clip shares one layer, so both modes stop the clip that played before.
		public bool Play(string animation, PlayMode mode)
		{
			playing = animation;
			endsAt = Time.time + ClipSeconds;
			return true;
		}

		public void Stop() => playing = null;
	}
}
