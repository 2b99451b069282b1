// Stand-in for UnityEngine.UI.MaskableGraphic: the base of Image, Text and RawImage.
namespace UnityEngine.UI
{
	public abstract class MaskableGraphic : Graphic
	{
	}
}
