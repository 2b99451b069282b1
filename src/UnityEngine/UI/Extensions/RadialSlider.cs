/*
 * A gradient scope, Global or Local, and four gradient directions, each enum numbered from 0.
 */
namespace UnityEngine.UI.Extensions
{
	public enum GradientMode
	{
		Global,
		Local,
	}

	public enum GradientDir
	{
		Vertical,
		Horizontal,
		DiagonalLeftToRight,
		DiagonalRightToLeft
	}
}
