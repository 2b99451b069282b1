/*
 * Pairs a SkeletonDataAsset with a Skeleton through two read-only properties.
 */
namespace Spine.Unity
{
	public interface ISkeletonComponent
	{
		SkeletonDataAsset SkeletonDataAsset { get; }
		Skeleton Skeleton { get; }
	}
}
