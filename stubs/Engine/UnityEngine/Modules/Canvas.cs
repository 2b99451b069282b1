// Stand-in for UnityEngine.Canvas: nothing is drawn, so forcing an update does nothing.
namespace UnityEngine
{
	public sealed class Canvas : Behaviour
	{
		public static void ForceUpdateCanvases() { }
	}
}
