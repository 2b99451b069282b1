/*
 * Gives read-only access to a Spine AnimationState through one property.
 */
namespace Spine.Unity
{
// IAnimationStateComponent
	public interface IAnimationStateComponent
	{
		Spine.AnimationState AnimationState { get; }
	}
}
