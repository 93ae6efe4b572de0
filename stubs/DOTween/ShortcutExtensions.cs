// Stand-in for DOTween's ShortcutExtensions: tweens made straight from a Transform, Material or
// Light, and DOKill on any component.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Tweener.Make(target, () => target.position, x => target.position = x, endValue, duration, Vector3.LerpUnclamped);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Tweener.Make(target, () => target.localPosition, x => target.localPosition = x, endValue, duration, Vector3.LerpUnclamped);
        }

        // Only y moves; x and z stay free for others to change meanwhile.
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Tweener.Make(target, () => target.localPosition.y, y =>
            {
                Vector3 p = target.localPosition;
                p.y = y;
                target.localPosition = p;
            }, endValue, duration, Lerp);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Tweener.Make(target, () => target.localScale, x => target.localScale = x, endValue, duration, Vector3.LerpUnclamped);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return Tweener.MakeRotation(target, () => target.rotation, x => target.rotation = x, () => endValue, duration);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return Tweener.MakeRotation(target, () => target.localRotation, x => target.localRotation = x, () => endValue, duration);
        }

        // Turns the forward axis towards a world point, taken where the target is when it starts.
        public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration)
        {
            return Tweener.MakeRotation(target, () => target.rotation, x => target.rotation = x,
                () => Quaternion.LookRotation(towards - target.position).eulerAngles, duration);
        }

        public static Tweener DOColor(this Material target, Color endValue, float duration)
        {
            return Tweener.Make(target, () => target.color, x => target.color = x, endValue, duration, Color.LerpUnclamped);
        }

        public static Tweener DOFade(this Material target, float endValue, float duration)
        {
            return Tweener.Make(target, () => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration, Lerp);
        }

        public static Tweener DOOffset(this Material target, Vector2 endValue, float duration)
        {
            return Tweener.Make(target, () => target.mainTextureOffset, x => target.mainTextureOffset = x, endValue, duration, Vector2.LerpUnclamped);
        }

        public static Tweener DOColor(this Light target, Color endValue, float duration)
        {
            return Tweener.Make(target, () => target.color, x => target.color = x, endValue, duration, Color.LerpUnclamped);
        }

        public static Tweener DOIntensity(this Light target, float endValue, float duration)
        {
            return Tweener.Make(target, () => target.intensity, x => target.intensity = x, endValue, duration, Lerp);
        }

        // Kills the tweens made on this component (not those on its transform or other parts).
        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenManager.KillTarget(target, complete);
        }

        internal static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * t;
        }
    }
}
