/*
 * Exposes a Skeleton, a LateUpdate method and three UpdateBonesDelegate events whose handlers
 * receive an ISkeletonAnimation.
 */
namespace Spine.Unity
{
// ISkeletonAnimation
	public interface ISkeletonAnimation
	{
#region UpdateBonesDelegate
		event UpdateBonesDelegate UpdateLocal;
		event UpdateBonesDelegate UpdateWorld;
		event UpdateBonesDelegate UpdateComplete;
#endregion
		void LateUpdate ();
		Spine.Skeleton Skeleton { get; }
	}
}
