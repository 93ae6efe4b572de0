// Stand-in only (no Unity counterpart): the host side of the stand-in engine. The player and the
// tests register scene and prefab builders, step frames and feed the mouse and pointer events;
// the object model calls in here for lifecycle messages, destroys and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    // Built-in components that do work every frame (Animator, AudioSource, NavMeshAgent...).
    internal interface IFrameWork
    {
        void FrameWork();
    }

    public static class Engine
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        static Dictionary<string, GameObject> prefabAssets = new Dictionary<string, GameObject>();
        static List<GameObject> live = new List<GameObject>();
        static List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
        static List<Object> destroyQueue = new List<Object>();
        static List<AsyncOperation> sceneLoads = new List<AsyncOperation>();
        static string pendingScene;
        static int deferDepth;
        static int assetDepth;
        static bool inFrame;
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        // The PlayerPrefs file.
        public static string prefsPath { get; set; }

        internal static string activeScene = "";

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        public static void RegisterPrefab(string path, Func<GameObject> build)
        {
            prefabs[path] = build;
        }

        // Destroys every live object and clears time, input, pending loads, the PlayerPrefs cache
        // and the log settings; registrations stay.
        public static void Reset()
        {
            destroyQueue.Clear();
            foreach (GameObject go in live.ToArray())
            {
                if (!go.destroyed && (object)go.transform.parent == null)
                {
                    DestroyGameObject(go);
                }
            }
            live = new List<GameObject>();
            pendingAwake = new List<MonoBehaviour>();
            destroyQueue = new List<Object>();
            sceneLoads = new List<AsyncOperation>();
            prefabAssets = new Dictionary<string, GameObject>();
            pendingScene = null;
            deferDepth = 0;
            assetDepth = 0;
            inFrame = false;
            activeScene = "";
            Coroutines.Clear();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Unload();
            Debug.unityLogger.logEnabled = true;
            Application.ResetLog();
        }

        // One frame of dt seconds: Start, Update, coroutines, built-in work, end of frame,
        // destroys, then a requested scene load.
        public static void Frame(float dt)
        {
            inFrame = true;
            try
            {
                live.RemoveAll(g => g.destroyed);
                Time.Advance(dt);
                Input.BeginFrame();
                GameObject[] objs = live.ToArray();
                foreach (GameObject go in objs)
                {
                    foreach (Component c in go.components.ToArray())
                    {
                        MonoBehaviour mb = c as MonoBehaviour;
                        if ((object)mb != null && mb.onEnabled && !mb.started && !mb.destroyed)
                        {
                            mb.started = true;
                            Call(mb, "Start");
                        }
                    }
                }
                foreach (GameObject go in objs)
                {
                    foreach (Component c in go.components.ToArray())
                    {
                        MonoBehaviour mb = c as MonoBehaviour;
                        if ((object)mb != null && mb.onEnabled && mb.started && !mb.destroyed)
                        {
                            Call(mb, "Update");
                        }
                    }
                }
                // Start and Update are the only messages sent in this loop; unlike Unity's player
                // loop, FixedUpdate, LateUpdate and OnGUI are not called on scripts here.
                Coroutines.RunFrame();
                foreach (GameObject go in live.ToArray())
                {
                    if (go.destroyed || !go.activeInHierarchy)
                    {
                        continue;
                    }
                    foreach (Component c in go.components.ToArray())
                    {
                        IFrameWork w = c as IFrameWork;
                        if (w != null && !c.destroyed && (!(c is Behaviour) || ((Behaviour)c).enabled))
                        {
                            try
                            {
                                w.FrameWork();
                            }
                            catch (Exception e)
                            {
                                Debug.LogException(e);
                            }
                        }
                    }
                }
                Coroutines.RunEndOfFrame();
                FlushDestroys();
                EndOfFrameLoads();
            }
            finally
            {
                inFrame = false;
            }
        }

        public static void SetMouse(Vector3 screenPos, bool held)
        {
            Input.mousePosition = screenPos;
            Input.mouseHeld = held;
        }

        // Pointer events, with ExecuteEvents semantics: the first object from go up its parents
        // that has a handler gets the event; the pointer is at Input.mousePosition.
        public static void PointerDown(GameObject go)
        {
            pressPosition = Input.mousePosition;
            Pointer(go, ExecuteEvents.pointerDownHandler);
        }

        public static void PointerUp(GameObject go)
        {
            Pointer(go, ExecuteEvents.pointerUpHandler);
        }

        public static void PointerClick(GameObject go)
        {
            Pointer(go, ExecuteEvents.pointerClickHandler);
        }

        static Vector2 pressPosition;

        static void Pointer<T>(GameObject go, ExecuteEvents.EventFunction<T> handler) where T : IEventSystemHandler
        {
            PointerEventData data = new PointerEventData(EventSystem.current);
            data.position = Input.mousePosition;
            data.pressPosition = pressPosition;
            data.button = PointerEventData.InputButton.Left;
            data.pointerEnter = go;
            data.pointerPress = ExecuteEvents.GetEventHandler<T>(go);
            ExecuteEvents.ExecuteHierarchy(go, data, handler);
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (GameObject go in live.ToArray())
            {
                if (!go.destroyed)
                {
                    yield return go;
                }
            }
        }

        // ---- object model ----

        internal static void Created(GameObject go)
        {
            if (assetDepth > 0)
            {
                go.isAsset = true;
            }
            else
            {
                live.Add(go);
            }
        }

        internal static void ComponentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)mb == null || c.gameObject.isAsset)
            {
                return;
            }
            if (deferDepth > 0)
            {
                mb.pending = true;
                pendingAwake.Add(mb);
                return;
            }
            Sync(mb);
        }

        // Awake/OnEnable of objects made meanwhile wait until the outermost EndDefer.
        internal static void BeginDefer()
        {
            deferDepth++;
        }

        internal static void EndDefer()
        {
            deferDepth--;
            if (deferDepth > 0)
            {
                return;
            }
            deferDepth = 0;
            List<MonoBehaviour> list = pendingAwake;
            pendingAwake = new List<MonoBehaviour>();
            foreach (MonoBehaviour mb in list)
            {
                mb.pending = false;
            }
            foreach (MonoBehaviour mb in list)
            {
                Sync(mb);
            }
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (go.isAsset || go.destroyed || go.activeInHierarchy == wasActive)
            {
                return;
            }
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            CollectBehaviours(go.transform, list);
            foreach (MonoBehaviour mb in list)
            {
                Sync(mb);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if ((object)mb != null)
            {
                Sync(mb);
            }
        }

        static void CollectBehaviours(Transform t, List<MonoBehaviour> list)
        {
            foreach (Component c in t.gameObject.components)
            {
                if (c is MonoBehaviour)
                {
                    list.Add((MonoBehaviour)c);
                }
            }
            foreach (Transform child in t.children.ToArray())
            {
                CollectBehaviours(child, list);
            }
        }

        // Brings a script's Awake/OnEnable/OnDisable state in line with its object.
        static void Sync(MonoBehaviour mb)
        {
            GameObject go = mb.gameObject;
            if (mb.destroyed || mb.pending || go.isAsset)
            {
                return;
            }
            bool active = go.activeInHierarchy;
            if (active && !mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
                if (mb.destroyed)
                {
                    return;
                }
                active = go.activeInHierarchy;
            }
            bool want = active && mb.enabled;
            if (want && !mb.onEnabled)
            {
                mb.onEnabled = true;
                Call(mb, "OnEnable");
            }
            else if (!want && mb.onEnabled)
            {
                mb.onEnabled = false;
                Call(mb, "OnDisable");
            }
            if (!go.activeInHierarchy)
            {
                Coroutines.StopAll(mb);
            }
        }

        // Calls a message method (any access, declared on the script or a base) if it has one.
        static void Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null)
            {
                return;
            }
            try
            {
                object r = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new object[] { null });
                // Any message that returns an IEnumerator is started as a coroutine here, Update
                // included. Unity runs only certain messages, such as Start, as coroutines and
                // logs an error for an Update written as an iterator.
                if (r is IEnumerator && !mb.destroyed)
                {
                    mb.StartCoroutine((IEnumerator)r);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            Dictionary<string, MethodInfo> byName;
            if (!methods.TryGetValue(type, out byName))
            {
                byName = new Dictionary<string, MethodInfo>();
                methods[type] = byName;
            }
            MethodInfo found;
            if (byName.TryGetValue(name, out found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                    {
                        if (found == null || m.GetParameters().Length < found.GetParameters().Length)
                        {
                            found = m;
                        }
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            byName[name] = found;
            return found;
        }

        // ---- destroy ----

        internal static void QueueDestroy(Object obj)
        {
            GameObject go = obj as GameObject;
            if ((object)go != null)
            {
                if (go.destroyQueued)
                {
                    return;
                }
                go.destroyQueued = true;
            }
            destroyQueue.Add(obj);
        }

        static void FlushDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                List<Object> list = destroyQueue;
                destroyQueue = new List<Object>();
                foreach (Object o in list)
                {
                    DestroyNow(o);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj.destroyed)
            {
                obj.DoDestroy();
            }
        }

        internal static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed)
            {
                return;
            }
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            CollectBehaviours(go.transform, list);
            foreach (MonoBehaviour mb in list)
            {
                if (mb.onEnabled)
                {
                    mb.onEnabled = false;
                    Call(mb, "OnDisable");
                }
            }
            foreach (MonoBehaviour mb in list)
            {
                Coroutines.StopAll(mb);
                if (mb.awoken && !mb.destroyed)
                {
                    Call(mb, "OnDestroy");
                }
            }
            Transform p = go.transform.parent;
            if ((object)p != null)
            {
                p.children.Remove(go.transform);
            }
            MarkDestroyed(go.transform);
        }

        static void MarkDestroyed(Transform t)
        {
            GameObject go = t.gameObject;
            go.destroyed = true;
            foreach (Component c in go.components)
            {
                c.destroyed = true;
            }
            foreach (Transform child in t.children)
            {
                MarkDestroyed(child);
            }
        }

        internal static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)mb != null)
            {
                if (mb.onEnabled)
                {
                    mb.onEnabled = false;
                    Call(mb, "OnDisable");
                }
                Coroutines.StopAll(mb);
                if (mb.awoken)
                {
                    Call(mb, "OnDestroy");
                }
            }
            if ((object)c.gameObject != null && !(c is Transform))
            {
                c.gameObject.components.Remove(c);
            }
            c.destroyed = true;
        }

        // ---- scenes and prefabs ----

        // Takes effect at the end of the frame, or at once outside a frame.
        internal static void LoadScene(string name)
        {
            if (inFrame)
            {
                pendingScene = name;
            }
            else
            {
                LoadNow(name);
            }
        }

        internal static AsyncOperation LoadSceneAsync(string name)
        {
            AsyncOperation op = new AsyncOperation(name);
            sceneLoads.Add(op);
            return op;
        }

        static void EndOfFrameLoads()
        {
            foreach (AsyncOperation op in sceneLoads.ToArray())
            {
                sceneLoads.Remove(op);
                LoadNow(op.sceneName);
                op.isDone = true;
            }
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadNow(name);
            }
        }

        static void LoadNow(string name)
        {
            Action build;
            if (!scenes.TryGetValue(name, out build))
            {
                // An unregistered scene throws here, unlike Unity, which logs an error that the
                // scene is not in the build settings and does not throw.
                throw new ArgumentException("Scene '" + name + "' is not registered with Engine.RegisterScene.");
            }
            FlushDestroys();
            foreach (GameObject go in live.ToArray())
            {
                if (!go.destroyed && (object)go.transform.parent == null && !go.dontDestroy)
                {
                    DestroyGameObject(go);
                }
            }
            live.RemoveAll(g => g.destroyed);
            activeScene = name;
            Time.LevelLoaded();
            BeginDefer();
            try
            {
                build();
            }
            finally
            {
                EndDefer();
            }
        }

        // A prefab builder runs once, in asset mode: its objects get no lifecycle and are not found.
        internal static GameObject LoadPrefab(string path)
        {
            GameObject asset;
            if (prefabAssets.TryGetValue(path, out asset))
            {
                return asset;
            }
            Func<GameObject> build;
            if (!prefabs.TryGetValue(path, out build))
            {
                return null;
            }
            assetDepth++;
            try
            {
                asset = build();
            }
            finally
            {
                assetDepth--;
            }
            prefabAssets[path] = asset;
            return asset;
        }
    }
}
