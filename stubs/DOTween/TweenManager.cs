// Stand-in for DOTween's tween manager and its DOTweenComponent: the live tweens, advanced every
// frame by a hidden object that survives scene loads.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal static class TweenManager
    {
        static List<Tween> tweens = new List<Tween>();
        static DOTweenComponent driver;
        static int capacity;

        internal static void SetCapacity(int count)
        {
            capacity = count;
            if (tweens.Capacity < count)
            {
                tweens.Capacity = count;
            }
        }

        // A new tween starts on the next frame. The driver is made with the first tween, and made
        // again, with a new list, once Engine.Reset has destroyed it.
        internal static void Add(Tween t)
        {
            if (driver == null)
            {
                tweens = new List<Tween>(capacity);
                GameObject go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                driver = go.AddComponent<DOTweenComponent>();
            }
            t.createdFrame = Time.frameCount;
            tweens.Add(t);
        }

        // The live tweens, copied so that killing them is safe.
        internal static List<Tween> Active()
        {
            if (driver == null)
            {
                tweens = new List<Tween>(capacity);
            }
            return tweens.FindAll(t => t.active);
        }

        internal static int KillTarget(Object target, bool complete)
        {
            int n = 0;
            foreach (Tween t in Active())
            {
                if (ReferenceEquals(t.target, target))
                {
                    t.Kill(complete);
                    n++;
                }
            }
            return n;
        }

        // One frame: every tween made before this frame moves by the scaled or unscaled delta.
        internal static void Update()
        {
            List<Tween> list = tweens;
            int frame = Time.frameCount;
            int count = list.Count;
            for (int i = 0; i < count; i++)
            {
                Tween t = list[i];
                if (t.createdFrame < frame)
                {
                    t.Advance(t.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
                }
            }
            list.RemoveAll(t => !t.active);
        }
    }

    internal sealed class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            TweenManager.Update();
        }
    }
}
