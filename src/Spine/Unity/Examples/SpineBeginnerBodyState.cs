/*
 * Three body states: Idle 0, which is the default, Running 1 and Jumping 2.
 */
namespace Spine.Unity.Examples
{
	public enum SpineBeginnerBodyState
	{
		Idle,
		Running,
		Jumping,
	}
}
