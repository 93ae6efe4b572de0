// Stand-ins for UnityEngine.Coroutine and the yield instructions the scripts use
// (YieldInstruction, WaitForSeconds, WaitForEndOfFrame, CustomYieldInstruction), plus the
// scheduler that runs coroutines inside Engine.Frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    // Yielding one runs it as a nested routine: it waits while keepWaiting is true.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;

        // What the routine waits for.
        internal object waitObj;
        internal int waitFrame;
        internal float waitUntil;
        internal bool waitEndOfFrame;
    }

    internal static class Coroutines
    {
        static List<Coroutine> running = new List<Coroutine>();

        internal static void Clear()
        {
            running = new List<Coroutine>();
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            // A null routine gives null here with no message, unlike Unity, whose StartCoroutine
            // throws a NullReferenceException for a null routine.
            if (routine == null)
            {
                return null;
            }
            if (!owner.gameObject.activeInHierarchy || owner.gameObject.isAsset)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine();
            co.owner = owner;
            co.routine = routine;
            co.stack.Push(routine);
            running.Add(co);
            Step(co);
            return co;
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in running)
            {
                if (co.owner == owner && co.routine == routine)
                {
                    co.done = true;
                }
            }
        }

        internal static void Stop(MonoBehaviour owner, Coroutine co)
        {
            if (co != null && co.owner == owner)
            {
                co.done = true;
            }
        }

        // Coroutines end when their object is deactivated or destroyed.
        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in running)
            {
                if (co.owner == owner)
                {
                    co.done = true;
                }
            }
        }

        // Runs the routine until it yields something to wait for, or ends.
        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                if (co.stack.Count == 0)
                {
                    co.done = true;
                    return;
                }
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.done = true;
                    return;
                }
                if (co.done)
                {
                    return;
                }
                if (!more)
                {
                    co.stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator)
                {
                    co.stack.Push((IEnumerator)y);
                    continue;
                }
                co.waitObj = y;
                co.waitFrame = Time.frameCount;
                co.waitEndOfFrame = y is WaitForEndOfFrame;
                if (y is WaitForSeconds)
                {
                    co.waitUntil = Time.time + ((WaitForSeconds)y).seconds;
                }
                return;
            }
        }

        static bool Ready(Coroutine co)
        {
            if (co.waitEndOfFrame || Time.frameCount <= co.waitFrame)
            {
                return false;
            }
            object y = co.waitObj;
            if (y is WaitForSeconds)
            {
                return Time.time >= co.waitUntil;
            }
            if (y is AsyncOperation)
            {
                return ((AsyncOperation)y).isDone;
            }
            if (y is Coroutine)
            {
                return ((Coroutine)y).done;
            }
            return true;
        }

        static void Prune()
        {
            running.RemoveAll(c =>
            {
                if (Alive(c))
                {
                    return false;
                }
                c.done = true;
                return true;
            });
        }

        static bool Alive(Coroutine co)
        {
            return !co.done && co.owner != null && co.owner.gameObject.activeInHierarchy;
        }

        // After Update: routines waiting for a frame, for seconds, or for an operation.
        internal static void RunFrame()
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (Alive(co) && Ready(co))
                {
                    Step(co);
                }
            }
            Prune();
        }

        // End of the frame: routines waiting for WaitForEndOfFrame.
        internal static void RunEndOfFrame()
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (Alive(co) && co.waitEndOfFrame)
                {
                    co.waitEndOfFrame = false;
                    Step(co);
                }
            }
            Prune();
        }
    }
}
