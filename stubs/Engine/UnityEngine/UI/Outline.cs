// Stand-in for UnityEngine.UI.Outline: a shadow drawn on all four sides.
namespace UnityEngine.UI
{
	public class Outline : Shadow
	{
	}
}
