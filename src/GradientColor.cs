using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Vertical two-colour gradient over a text: firstColor at the top, m_SecondColor at the bottom.
/// </summary>
public class GradientColor : BaseMeshEffect
{
	public Color firstColor = Color.white;
	public Color m_SecondColor = Color.white;
}
