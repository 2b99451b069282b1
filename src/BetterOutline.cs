using UnityEngine.UI;

/// <summary>
/// Outline of a text, drawn like Outline; the colour is effectColor.
/// </summary>
public class BetterOutline : Outline
{
}
