// Stand-in for UnityEngine.GameObject: a named, tagged holder of components with a Transform,
// active or inactive; lifecycle messages go to its MonoBehaviours through Engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        internal bool dontDestroy;
        internal bool destroyQueued;
        bool activeSelfFlag = true;
        string tagName = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            Engine.Created(this);
            AttachComponent(new Transform());
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag
        {
            get { return tagName; }
            // Any string is accepted as a tag here, unlike Unity, whose setter throws for a tag
            // that is not defined in the Tag Manager.
            set { tagName = value; }
        }

        public bool activeSelf
        {
            get { return activeSelfFlag; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeSelfFlag)
                {
                    return false;
                }
                Transform p = transform.parent;
                return (object)p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (destroyed || activeSelfFlag == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            activeSelfFlag = value;
            Engine.ActiveChanged(this, wasActive);
        }

        internal void SetActiveRaw(bool value)
        {
            activeSelfFlag = value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type componentType)
        {
            Component c;
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                // A RectTransform takes the place of the plain Transform.
                Transform old = transform;
                if (componentType.IsInstanceOfType(old))
                {
                    return old;
                }
                Transform t = (Transform)Activator.CreateInstance(componentType, true);
                t.gameObject = this;
                t.TakeOver(old);
                components[0] = t;
                old.destroyed = true;
                return t;
            }
            c = (Component)Activator.CreateInstance(componentType, true);
            AttachComponent(c);
            Engine.ComponentAdded(c);
            return c;
        }

        internal void AttachComponent(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            return transform.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return transform.GetComponentsInChildren<T>(includeInactive);
        }

        // Finds an active object by name. A name with '/' is a path: "Arm/Hand" is a Hand whose
        // parent is Arm, "/Monster/Arm/Hand" one whose path starts at the root Monster.
        public static GameObject Find(string name)
        {
            string[] path = name.Split('/');
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.name == path[path.Length - 1] && go.activeInHierarchy && EndsWithPath(go.transform, path))
                {
                    return go;
                }
            }
            return null;
        }

        static bool EndsWithPath(Transform t, string[] path)
        {
            for (int i = path.Length - 1; i >= 0; i--)
            {
                if (i == 0 && path[0].Length == 0)
                {
                    // A leading '/': the path began at a root.
                    return t == null;
                }
                if (t == null || t.name != path[i])
                {
                    return false;
                }
                t = t.parent;
            }
            return true;
        }

        internal override void DoDestroy()
        {
            Engine.DestroyGameObject(this);
        }
    }
}
