// Stand-ins for UnityEngine.Animator, RuntimeAnimatorController, AnimationClip, AnimationEvent,
// AnimatorStateInfo, AnimatorClipInfo and AnimatorTransitionInfo. A state is a clip of the
// controller, played by its name; its time runs with scaled frames; a state that ends holds its
// last pose unless the clip loops; events at their time call the named method on the object's
// scripts. Cross-fades switch at once (there is no blending).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class AnimationEvent
    {
        public string functionName = "";
        public float time;
    }

    public sealed class AnimationClip : Object
    {
        List<AnimationEvent> eventList = new List<AnimationEvent>();

        // Placeholder art: a named clip of the given length with its events.
        public AnimationClip(string name, float length, params AnimationEvent[] events)
        {
            this.name = name;
            this.length = length;
            eventList.AddRange(events);
        }

        public AnimationClip(string name, float length, bool loop, params AnimationEvent[] events) : this(name, length, events)
        {
            isLooping = loop;
        }

        public float length { get; private set; }

        internal bool isLooping { get; private set; }

        public AnimationEvent[] events
        {
            get { return eventList.ToArray(); }
            set { eventList = new List<AnimationEvent>(value); }
        }

        public void AddEvent(AnimationEvent evt)
        {
            eventList.Add(evt);
        }
    }

    public class RuntimeAnimatorController : Object
    {
        readonly AnimationClip[] clips;

        // Placeholder art: one state per clip, named after it; the first is the default state.
        public RuntimeAnimatorController(string name, params AnimationClip[] clips)
        {
            this.name = name;
            this.clips = clips;
        }

        internal AnimationClip[] animationClips
        {
            get { return clips; }
        }
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;

        public float normalizedTime { get; internal set; }

        public float length { get; internal set; }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
    }

    public struct AnimatorTransitionInfo
    {
        public float normalizedTime { get; internal set; }
    }

    // The Animator's Update Mode, set in a scene: UnscaledTime plays on while timeScale is 0.
    public enum AnimatorUpdateMode
    {
        Normal,
        UnscaledTime
    }

    public class Animator : Behaviour, IFrameWork
    {
        public AnimatorUpdateMode updateMode;

        public RuntimeAnimatorController runtimeAnimatorController;

        AnimationClip current;
        float stateTime;
        float lastEventTime;

        AnimationClip FindClip(string stateName)
        {
            if (runtimeAnimatorController == null)
            {
                return null;
            }
            foreach (AnimationClip c in runtimeAnimatorController.animationClips)
            {
                if (c.name == stateName)
                {
                    return c;
                }
            }
            return null;
        }

        // Enters a state at a normalized time; a state not in the controller is ignored.
        void Enter(string stateName, float normalizedTime)
        {
            AnimationClip clip = FindClip(stateName);
            if (clip == null)
            {
                Debug.LogError("Animator.GotoState: State could not be found: " + stateName);
                return;
            }
            current = clip;
            stateTime = (float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime) * clip.length;
            // Events exactly at the start time fire only when starting from 0.
            lastEventTime = stateTime == 0f ? -1e-6f : stateTime;
        }

        public void Play(string stateName)
        {
            Enter(stateName, 0f);
        }

        public void Play(string stateName, int layer)
        {
            Enter(stateName, 0f);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            Enter(stateName, normalizedTime);
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration)
        {
            Enter(stateName, 0f);
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer)
        {
            Enter(stateName, 0f);
        }

        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer)
        {
            Enter(stateName, 0f);
        }

        void EnsureState()
        {
            if (current == null && runtimeAnimatorController != null && runtimeAnimatorController.animationClips.Length > 0)
            {
                Enter(runtimeAnimatorController.animationClips[0].name, 0f);
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            EnsureState();
            AnimatorStateInfo info = new AnimatorStateInfo();
            if (current != null)
            {
                info.stateName = current.name;
                info.length = current.length;
                info.normalizedTime = current.length > 0f ? stateTime / current.length : 1f;
            }
            return info;
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            EnsureState();
            if (current == null)
            {
                return new AnimatorClipInfo[0];
            }
            AnimatorClipInfo info = new AnimatorClipInfo();
            info.clip = current;
            return new AnimatorClipInfo[] { info };
        }

        // Cross-fades are instant, so no transition is ever in progress.
        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex)
        {
            return new AnimatorTransitionInfo();
        }

        void IFrameWork.FrameWork()
        {
            EnsureState();
            if (current == null)
            {
                return;
            }
            float from = lastEventTime;
            stateTime += updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
            float to = stateTime;
            lastEventTime = to;
            AnimationClip clip = current;
            float len = clip.length;
            foreach (AnimationEvent e in clip.events)
            {
                if (clip.isLooping && len > 0f)
                {
                    // Every cycle passed in this frame (none before the first: an event at the
                    // clip's end fires when a cycle ends, not when the state is entered).
                    for (float k = Math.Max(0f, (float)Math.Floor(from / len)); k * len + e.time <= to; k++)
                    {
                        float at = k * len + e.time;
                        if (at > from && at <= to)
                        {
                            Fire(e);
                        }
                    }
                }
                else
                {
                    float at = Math.Min(e.time, len);
                    if (at > from && at <= to)
                    {
                        Fire(e);
                    }
                }
                if (current != clip || destroyed)
                {
                    return;
                }
            }
        }

        // Sends the event to every script on this object that has the method (0 or 1 argument).
        void Fire(AnimationEvent e)
        {
            foreach (Component c in gameObject.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb == null)
                {
                    continue;
                }
                MethodInfo m = Engine.FindMethod(mb.GetType(), e.functionName);
                if (m == null)
                {
                    continue;
                }
                object[] args = null;
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1)
                {
                    Type pt = ps[0].ParameterType;
                    args = new object[] { pt == typeof(AnimationEvent) ? e : null };
                }
                try
                {
                    m.Invoke(mb, args);
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }
        }
    }
}
