// Stand-in for DOTween's static DOTween class: makes sequences and getter/setter tweens, kills tweens by target.
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            Tweener.Create(null, getter, setter, endValue, duration, Lerp.Float);

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) =>
            Tweener.Create(null, getter, setter, endValue, duration, Lerp.Color);

        public static int Kill(object targetOrId, bool complete = false) => TweenManager.Kill(targetOrId, complete);
    }

    /// <summary>
    /// These plain linear blends are all the easing there is. In DOTween, tweens default to the
    /// OutQuad curve instead.
    /// </summary>
    internal static class Lerp
    {
        internal static float Float(float a, float b, float f) => a + (b - a) * f;

        internal static Vector2 Vector2(Vector2 a, Vector2 b, float f) => new Vector2(Float(a.x, b.x, f), Float(a.y, b.y, f));

        internal static Vector3 Vector3(Vector3 a, Vector3 b, float f) => new Vector3(Float(a.x, b.x, f), Float(a.y, b.y, f), Float(a.z, b.z, f));

        internal static Color Color(Color a, Color b, float f) => new Color(Float(a.r, b.r, f), Float(a.g, b.g, f), Float(a.b, b.b, f), Float(a.a, b.a, f));
    }
}
