// Stand-ins for the built-in components the scripts hold without rendering or physics:
// Renderer, SkinnedMeshRenderer, TrailRenderer, ParticleSystem, Light, Collider, BoxCollider,
// Collider2D. Each keeps the values the scripts set; colliders never trigger.
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1,
        TwoSided = 2,
        ShadowsOnly = 3
    }
}

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
        public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;
    }

    public sealed class SkinnedMeshRenderer : Renderer
    {
    }

    public sealed class TrailRenderer : Renderer
    {
        // Drops the trail's points; there are none to keep.
        public void Clear()
        {
        }
    }

    public sealed class ParticleSystem : Component
    {
        float startSizeValue = 1f;
        bool playing;

        public struct MainModule
        {
            internal ParticleSystem system;

            public float startSize
            {
                get { return system.startSizeValue; }
                set { system.startSizeValue = value; }
            }
        }

        public MainModule main
        {
            get
            {
                MainModule m = new MainModule();
                m.system = this;
                return m;
            }
        }

        public bool isPlaying
        {
            get { return playing; }
        }

        public void Play()
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }
    }

    public sealed class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1f;
        public float range = 10f;
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public sealed class BoxCollider : Collider
    {
    }

    public class Collider2D : Behaviour
    {
    }
}
