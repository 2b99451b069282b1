// Stand-in for UnityEngine.UI.Shadow: the effect's colour.
namespace UnityEngine.UI
{
	public class Shadow : BaseMeshEffect
	{
		public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
	}
}
