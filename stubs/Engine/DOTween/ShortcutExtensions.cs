// Stand-in for DOTween's shortcut extensions (ShortcutExtensions and DOTweenModuleUI) on Transform, RectTransform, Image, RawImage and Component.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            Tweener.Create(target, () => target.localScale, x => target.localScale = x, endValue, duration, Lerp.Vector3);

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOScaleY(this Transform target, float endValue, float duration) =>
            Tweener.Create(target, () => target.localScale.y, y => { Vector3 s = target.localScale; s.y = y; target.localScale = s; }, endValue, duration, Lerp.Float);

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Rotate(target, () => target.eulerAngles, x => target.eulerAngles = x, endValue, duration, mode);

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Rotate(target, () => target.localEulerAngles, x => target.localEulerAngles = x, endValue, duration, mode);

        // Fast turns each axis the short way (at most 180 degrees); FastBeyond360 goes to the given angles.
        static Tweener Rotate(Transform target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration, RotateMode mode)
        {
            if (mode == RotateMode.FastBeyond360)
                return Tweener.Create(target, getter, setter, endValue, duration, Lerp.Vector3);
            return Tweener.Create(target, getter, setter, endValue, duration, (a, b, f) =>
                Lerp.Vector3(a, new Vector3(a.x + DeltaAngle(a.x, b.x), a.y + DeltaAngle(a.y, b.y), a.z + DeltaAngle(a.z, b.z)), f));
        }

        static float DeltaAngle(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            if (d <= -180f) d += 360f;
            return d;
        }

        /// <summary>
        /// snapping is ignored by every shortcut in this stub that takes it. DOTween rounds the
        /// tweened values to whole numbers when it is true.
        /// </summary>
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            Tweener.Create(target, () => target.localPosition, x => target.localPosition = x, endValue, duration, Lerp.Vector3);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            Tweener.Create(target, () => target.localPosition.y, y => { Vector3 p = target.localPosition; p.y = y; target.localPosition = p; }, endValue, duration, Lerp.Float);

        // One tween over the whole jump: a straight move to endValue, lifted by a parabola of height jumpPower per jump.
        public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            if (numJumps < 1) numJumps = 1;
            Tweener move = Tweener.Create(target, () => target.localPosition, x => target.localPosition = x, endValue, duration, (a, b, f) =>
            {
                Vector3 p = Lerp.Vector3(a, b, f);
                float j = f * numJumps;
                j -= (int)j;
                if (f >= 1f) j = 0f;
                p.y += jumpPower * 4f * j * (1f - j);
                return p;
            });
            Sequence s = DOTween.Sequence().Append(move);
            s.target = target;
            return s;
        }

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) =>
            Tweener.Create(target, () => target.anchoredPosition, x => target.anchoredPosition = x, endValue, duration, Lerp.Vector2);

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false) =>
            Tweener.Create(target, () => target.anchoredPosition.x, x => { Vector2 p = target.anchoredPosition; p.x = x; target.anchoredPosition = p; }, endValue, duration, Lerp.Float);

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false) =>
            Tweener.Create(target, () => target.anchoredPosition.y, y => { Vector2 p = target.anchoredPosition; p.y = y; target.anchoredPosition = p; }, endValue, duration, Lerp.Float);

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) =>
            Tweener.Create(target, () => target.sizeDelta, x => target.sizeDelta = x, endValue, duration, Lerp.Vector2);

        // Shakes around the start position with `vibrato` swings a second, fading out when asked, and ends where it began.
        public static Tweener DOShakeAnchorPos(this RectTransform target, float duration, Vector2 strength, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true) =>
            Tweener.Create(target, () => target.anchoredPosition, x => target.anchoredPosition = x, Vector2.zero, duration, (a, _, f) =>
            {
                if (f >= 1f) return a;
                // randomness is ignored: each swing runs along the strength vector and back, and
                // fadeOut shrinks it linearly. DOTween gives every shake a random direction within
                // randomness degrees.
                float swing = (float)System.Math.Sin(f * duration * vibrato * 2.0 * System.Math.PI) * (fadeOut ? 1f - f : 1f);
                return new Vector2(a.x + strength.x * swing, a.y + strength.y * swing);
            });

        public static Tweener DOColor(this Image target, Color endValue, float duration) =>
            Tweener.Create(target, () => target.color, x => target.color = x, endValue, duration, Lerp.Color);

        public static Tweener DOColor(this RawImage target, Color endValue, float duration) =>
            Tweener.Create(target, () => target.color, x => target.color = x, endValue, duration, Lerp.Color);
    }
}
