// Stand-in for UnityEngine.Video.VideoPlayer: holds the clip it is given.
namespace UnityEngine.Video
{
	public sealed class VideoPlayer : Behaviour
	{
		public VideoClip clip { get; set; }
	}
}
