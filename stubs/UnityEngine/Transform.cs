// Stand-in for UnityEngine.Transform: parent and ordered children, local position/rotation/scale,
// and world values composed simply (position = parent.position + parent.rotation * (scale * local)).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }

    public class Transform : Component
    {
        internal Transform parentRef;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos = Vector3.zero;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;

        internal Transform()
        {
        }

        // A RectTransform replacing the plain Transform takes its place in the hierarchy.
        internal void TakeOver(Transform old)
        {
            parentRef = old.parentRef;
            if ((object)parentRef != null)
            {
                parentRef.children[parentRef.children.IndexOf(old)] = this;
            }
            children.AddRange(old.children);
            foreach (Transform c in children)
            {
                c.parentRef = this;
            }
            localPos = old.localPos;
            localRot = old.localRot;
            localScl = old.localScl;
        }

        public Transform parent
        {
            get { return parentRef; }
        }

        public Transform root
        {
            get { return (object)parentRef == null ? this : parentRef.root; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Vector3 localPosition
        {
            get { return localPos; }
            set { localPos = value; }
        }

        public Quaternion localRotation
        {
            get { return localRot; }
            set { localRot = value; }
        }

        public Vector3 localScale
        {
            get { return localScl; }
            set { localScl = value; }
        }

        internal Vector3 lossyScale
        {
            get { return (object)parentRef == null ? localScl : Vector3.Scale(parentRef.lossyScale, localScl); }
        }

        public Vector3 position
        {
            get
            {
                if ((object)parentRef == null)
                {
                    return localPos;
                }
                return parentRef.position + parentRef.rotation * Vector3.Scale(parentRef.lossyScale, localPos);
            }
            set
            {
                if ((object)parentRef == null)
                {
                    localPos = value;
                    return;
                }
                Vector3 v = Quaternion.Inverse(parentRef.rotation) * (value - parentRef.position);
                Vector3 s = parentRef.lossyScale;
                localPos = new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
            }
        }

        static float Div(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        public Quaternion rotation
        {
            get { return (object)parentRef == null ? localRot : parentRef.rotation * localRot; }
            set { localRot = (object)parentRef == null ? value : Quaternion.Inverse(parentRef.rotation) * value; }
        }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }

        // Keeps the world position, rotation and scale (Unity's default).
        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        // worldPositionStays false keeps the local values instead.
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if ((object)p == (object)parentRef)
            {
                return;
            }
            if (!worldPositionStays)
            {
                bool was = gameObject.activeInHierarchy;
                Link(p);
                Engine.ActiveChanged(gameObject, was);
                return;
            }
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scl = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            Link(p);
            position = pos;
            rotation = rot;
            if ((object)p != null)
            {
                Vector3 ps = p.lossyScale;
                localScl = new Vector3(Div(scl.x, ps.x), Div(scl.y, ps.y), Div(scl.z, ps.z));
            }
            else
            {
                localScl = scl;
            }
            Engine.ActiveChanged(gameObject, wasActive);
        }

        void Link(Transform p)
        {
            if ((object)parentRef != null)
            {
                parentRef.children.Remove(this);
            }
            parentRef = p;
            if ((object)p != null)
            {
                p.children.Add(this);
            }
        }

        // Finds a child by name, or by path "a/b/c"; inactive children count.
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform found = null;
                foreach (Transform c in t.children)
                {
                    if (c.gameObject.name == part)
                    {
                        found = c;
                        break;
                    }
                }
                if ((object)found == null)
                {
                    return null;
                }
                t = found;
            }
            return t;
        }

        public int GetSiblingIndex()
        {
            // A root transform always gives 0 here, while Unity gives its index among the scene's
            // root objects.
            return (object)parentRef == null ? 0 : parentRef.children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            // A root transform is left where it is in this stub, whereas Unity moves it within the
            // scene's list of root objects.
            if ((object)parentRef == null)
            {
                return;
            }
            List<Transform> list = parentRef.children;
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localRot = localRot * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        public void Rotate(Vector3 eulers)
        {
            Rotate(eulers.x, eulers.y, eulers.z);
        }

        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            if (relativeTo == Space.Self)
            {
                localRot = localRot * Quaternion.AngleAxis(angle, axis);
            }
            else
            {
                rotation = Quaternion.AngleAxis(angle, axis) * rotation;
            }
        }

        // Turns the forward axis toward a world point.
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (d.magnitude > 1e-6f)
            {
                rotation = Quaternion.LookRotation(d);
            }
        }
    }
}
