// Stand-in for DOTween's Tween, Tweener and Sequence: a tween waits out its delay, then runs
// over its duration on scaled time (unscaled after SetUpdate(true)) and fires its callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        // Matched by DOTween.TweensById.
        public object id;
        // DOKill on this object kills the tween; once it is destroyed the tween stops silently.
        internal UnityEngine.Object target;
        internal float delay;
        internal float duration;
        internal Ease ease = Ease.OutQuad;
        internal bool isIndependentUpdate;
        internal TweenCallback onStart;
        internal TweenCallback onUpdate;
        internal TweenCallback onComplete;
        internal bool active = true;
        internal bool isPlaying = true;
        internal int createdFrame;
        bool started;
        // Doubles, so that thirty steps of 1/30 s make a full second.
        double elapsedDelay;
        double elapsed;

        // Reads the start values from the target, when the delay is over.
        internal virtual void Startup()
        {
        }

        // Brings the target to the given point: elapsed seconds, or the end when complete.
        internal abstract void Apply(float elapsedTime, bool complete);

        // One frame of dt seconds of this tween's clock.
        internal void Advance(float dt)
        {
            if (!active || !isPlaying)
            {
                return;
            }
            if (elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay)
                {
                    return;
                }
                dt = (float)(elapsedDelay - delay);
            }
            elapsed = Math.Min(elapsed + dt, duration);
            Step(elapsed >= duration);
        }

        // Goes to the end at once, as Kill(true) does.
        internal void Complete()
        {
            if (active)
            {
                elapsed = duration;
                Step(true);
            }
        }

        void Step(bool complete)
        {
            if (!ReferenceEquals(target, null) && target == null)
            {
                active = false;
                return;
            }
            try
            {
                if (!started)
                {
                    started = true;
                    Startup();
                    Call(onStart);
                    if (!active)
                    {
                        return;
                    }
                }
                Apply((float)elapsed, complete);
            }
            catch (Exception e) when (DOTween.useSafeMode)
            {
                active = false;
                Debug.LogError("DOTween: a tween was stopped by an error: " + e);
                return;
            }
            if (!active)
            {
                return;
            }
            Call(onUpdate);
            if (complete && active)
            {
                active = false;
                Call(onComplete);
            }
        }

        internal static void Call(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            if (!DOTween.useSafeMode)
            {
                callback();
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogError("DOTween: an error in a tween callback: " + e);
            }
        }
    }

    // A tween of one value from where the target is when it starts to an end value.
    public class Tweener : Tween
    {
        Action startup;
        Action<float> apply;

        internal override void Startup()
        {
            startup();
        }

        internal override void Apply(float elapsedTime, bool complete)
        {
            apply(complete ? 1f : EaseCurve.Evaluate(ease, duration > 0f ? elapsedTime / duration : 1f));
        }

        internal static Tweener Make<T>(UnityEngine.Object target, Func<T> getter, Action<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp)
        {
            T start = default(T);
            Tweener t = new Tweener();
            t.target = target;
            t.duration = duration;
            t.startup = () => start = getter();
            t.apply = k => setter(k >= 1f ? endValue : lerp(start, endValue, k));
            TweenManager.Add(t);
            return t;
        }

        // A rotation tween in euler angles, each axis the short way round; the end is worked out
        // when the tween starts.
        internal static Tweener MakeRotation(UnityEngine.Object target, Func<Quaternion> getter, Action<Quaternion> setter,
            Func<Vector3> endEuler, float duration)
        {
            Vector3 start = Vector3.zero;
            Vector3 change = Vector3.zero;
            Tweener t = new Tweener();
            t.target = target;
            t.duration = duration;
            t.startup = () =>
            {
                start = getter().eulerAngles;
                Vector3 end = endEuler();
                change = new Vector3(ShortWay(end.x - start.x), ShortWay(end.y - start.y), ShortWay(end.z - start.z));
            };
            t.apply = k => setter(Quaternion.Euler(start + change * k));
            TweenManager.Add(t);
            return t;
        }

        static float ShortWay(float delta)
        {
            delta %= 360f;
            if (delta > 180f)
            {
                delta -= 360f;
            }
            else if (delta < -180f)
            {
                delta += 360f;
            }
            return delta;
        }
    }

    // A timeline of intervals and callbacks.
    public sealed class Sequence : Tween
    {
        readonly List<KeyValuePair<float, TweenCallback>> callbacks = new List<KeyValuePair<float, TweenCallback>>();
        int fired;

        internal Sequence()
        {
        }

        internal void AddInterval(float interval)
        {
            duration += interval;
        }

        internal void AddCallback(TweenCallback callback)
        {
            callbacks.Add(new KeyValuePair<float, TweenCallback>(duration, callback));
        }

        internal override void Apply(float elapsedTime, bool complete)
        {
            while (active && fired < callbacks.Count && (complete || callbacks[fired].Key <= elapsedTime))
            {
                Call(callbacks[fired++].Value);
            }
        }
    }
}
