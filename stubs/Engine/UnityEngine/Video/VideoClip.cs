// Stand-in for UnityEngine.Video.VideoClip: a blank video asset.
namespace UnityEngine.Video
{
	public sealed class VideoClip : Object
	{
	}
}
