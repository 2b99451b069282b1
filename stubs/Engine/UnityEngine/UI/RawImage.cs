// Stand-in for UnityEngine.UI.RawImage: the texture shown and its native size.
namespace UnityEngine.UI
{
	public class RawImage : MaskableGraphic
	{
		public Texture texture { get; set; }

		// Sizes the rect to the texture's pixel size.
		public void SetNativeSize()
		{
			if (texture == null || !(transform is RectTransform rt)) return;
			rt.sizeDelta = new Vector2(texture.width, texture.height);
		}
	}
}
