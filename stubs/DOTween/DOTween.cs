// Stand-in for DOTween (DG.Tweening.DOTween): the static entry of the tween library, with the
// settings, generic tweens, sequences and kills that the game's scripts call.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LogBehaviour
    {
        ErrorsOnly
    }

    // What Init returns, to set the capacity after it.
    public interface IDOTweenInit
    {
        IDOTweenInit SetCapacity(int tweenersCapacity, int sequencesCapacity);
    }

    public static class DOTween
    {
        // Editor-only report in the original; kept as a setting.
        public static bool showUnityEditorReport;
        // In safe mode an exception in a tween's callback or setter is caught and logged, and the
        // other tweens go on.
        internal static bool useSafeMode = true;

        sealed class Settings : IDOTweenInit
        {
            public IDOTweenInit SetCapacity(int tweenersCapacity, int sequencesCapacity)
            {
                TweenManager.SetCapacity(tweenersCapacity + sequencesCapacity);
                return this;
            }
        }

        // Tweens are not pooled here, so recycling has no effect; only errors are ever logged.
        public static IDOTweenInit Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour)
        {
            DOTween.useSafeMode = useSafeMode;
            return new Settings();
        }

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return Tweener.Make(null, getter, setter, endValue, duration, ShortcutExtensions.Lerp);
        }

        public static Tweener To(Func<Color> getter, Action<Color> setter, Color endValue, float duration)
        {
            return Tweener.Make(null, getter, setter, endValue, duration, Color.LerpUnclamped);
        }

        public static Sequence Sequence()
        {
            Sequence s = new Sequence();
            TweenManager.Add(s);
            return s;
        }

        public static int KillAll()
        {
            int n = 0;
            foreach (Tween t in TweenManager.Active())
            {
                t.Kill();
                n++;
            }
            return n;
        }

        // The live tweens with the given id, or null when there is none.
        public static List<Tween> TweensById(object id)
        {
            List<Tween> list = null;
            foreach (Tween t in TweenManager.Active())
            {
                if (t.id != null && Equals(t.id, id))
                {
                    if (list == null)
                    {
                        list = new List<Tween>();
                    }
                    list.Add(t);
                }
            }
            return list;
        }
    }
}
