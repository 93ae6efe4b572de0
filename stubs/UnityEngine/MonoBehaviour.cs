// Stand-in for UnityEngine.MonoBehaviour: a script component; Engine calls its Awake, OnEnable,
// Start, Update, OnDisable and OnDestroy by name, and runs its coroutines.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // Lifecycle state kept by Engine.
        internal bool awoken;
        internal bool onEnabled;
        internal bool started;
        internal bool pending;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Coroutines.Start(this, routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Coroutines.Stop(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Coroutines.Stop(this, routine);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
