// Stand-in for UnityEngine.UI.Image: the sprite shown, its fill amount and native size.
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		float m_FillAmount = 1f;

		public Sprite sprite { get; set; }

		public float fillAmount
		{
			get => m_FillAmount;
			set => m_FillAmount = Mathf.Clamp01(value);
		}

		// Sizes the rect to the sprite's pixel size.
		public void SetNativeSize()
		{
			if (sprite == null || !(transform is RectTransform rt)) return;
			rt.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
		}
	}
}
