// Stand-in for UnityEngine.AudioClip: a blank clip whose data loads at once.
namespace UnityEngine
{
	public enum AudioDataLoadState
	{
		Unloaded,
		Loading,
		Loaded,
		Failed
	}

	public sealed class AudioClip : Object
	{
		public AudioDataLoadState loadState { get; private set; }

		public bool LoadAudioData()
		{
			loadState = AudioDataLoadState.Loaded;
			return true;
		}
	}
}
