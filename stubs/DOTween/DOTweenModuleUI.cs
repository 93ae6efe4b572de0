// Stand-in for DOTween's UI module: tweens made straight from UI graphics and RectTransforms.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        // Only the alpha moves; the colour's rgb stays free.
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return Tweener.Make(target, () => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration, ShortcutExtensions.Lerp);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return Tweener.Make(target, () => target.color, x => target.color = x, endValue, duration, Color.LerpUnclamped);
        }

        // The end is kept within 0..1.
        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            endValue = Mathf.Clamp(endValue, 0f, 1f);
            return Tweener.Make(target, () => target.fillAmount, x => target.fillAmount = x, endValue, duration, ShortcutExtensions.Lerp);
        }

        /// <summary>
        /// This stub takes no snapping argument, unlike DOTween, whose DOAnchorPos and DOSizeDelta
        /// accept an optional flag that snaps the tweened values to integers.
        /// </summary>
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return Tweener.Make(target, () => target.anchoredPosition, x => target.anchoredPosition = x, endValue, duration, Vector2.LerpUnclamped);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            return Tweener.Make(target, () => target.sizeDelta, x => target.sizeDelta = x, endValue, duration, Vector2.LerpUnclamped);
        }
    }
}
