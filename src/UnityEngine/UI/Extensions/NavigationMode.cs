/*
 * Two navigation modes: Auto 0, which is the default, and Manual 1.
 */
namespace UnityEngine.UI.Extensions
{
	public enum NavigationMode
	{
		Auto,
		Manual,
	}
}
