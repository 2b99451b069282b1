/*
 * Seven color channels, R, G, B, A, Hue, Saturation and Value, numbered 0 to 6.
 */
namespace UnityEngine.UI.Extensions.ColorPicker
{
    public enum ColorValues
    {
        R,
        G,
        B,
        A,
        Hue,
        Saturation,
        Value
    }
}
