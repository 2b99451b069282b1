using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Vertical colour gradient over the graphic it sits on (a text or an image): topColor at the top
/// edge blending into bottomColor at the bottom.
/// </summary>
public class TextGradient : BaseMeshEffect
{
	public Color topColor = Color.white;
	public Color bottomColor = Color.white;
}
