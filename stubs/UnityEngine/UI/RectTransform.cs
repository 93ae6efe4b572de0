// Stand-in for UnityEngine.RectTransform: a Transform with a rectangle laid out in its parent's
// rectangle by anchors, pivot and size. anchoredPosition is kept in the Transform's localPosition
// (pivot position less the anchor reference point), so both views of the position agree.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        Vector2 anchorMinValue = new Vector2(0.5f, 0.5f);
        Vector2 anchorMaxValue = new Vector2(0.5f, 0.5f);
        Vector2 pivotValue = new Vector2(0.5f, 0.5f);
        Vector2 sizeDeltaValue = new Vector2(100f, 100f);

        internal RectTransform()
        {
        }

        public Vector2 anchoredPosition
        {
            get
            {
                Vector3 p = localPosition;
                return new Vector2(p.x, p.y) - AnchorReference();
            }
            set
            {
                Vector2 r = AnchorReference();
                localPosition = new Vector3(value.x + r.x, value.y + r.y, localPosition.z);
            }
        }

        public Vector3 anchoredPosition3D
        {
            get
            {
                Vector2 a = anchoredPosition;
                return new Vector3(a.x, a.y, localPosition.z);
            }
            set
            {
                Vector2 r = AnchorReference();
                localPosition = new Vector3(value.x + r.x, value.y + r.y, value.z);
            }
        }

        // The size less the part given by the anchors.
        public Vector2 sizeDelta
        {
            get { return sizeDeltaValue; }
            set
            {
                if (!Same(sizeDeltaValue, value))
                {
                    KeepChildren(() => sizeDeltaValue = value);
                }
            }
        }

        // Changing anchors or pivot keeps anchoredPosition and sizeDelta. Any change of the
        // rectangle keeps the anchoredPosition of the RectTransforms below (they move with it).
        public Vector2 anchorMin
        {
            get { return anchorMinValue; }
            set
            {
                if (!Same(anchorMinValue, value))
                {
                    Vector2 a = anchoredPosition;
                    KeepChildren(() => anchorMinValue = value);
                    anchoredPosition = a;
                }
            }
        }

        public Vector2 anchorMax
        {
            get { return anchorMaxValue; }
            set
            {
                if (!Same(anchorMaxValue, value))
                {
                    Vector2 a = anchoredPosition;
                    KeepChildren(() => anchorMaxValue = value);
                    anchoredPosition = a;
                }
            }
        }

        public Vector2 pivot
        {
            get { return pivotValue; }
            set
            {
                if (!Same(pivotValue, value))
                {
                    Vector2 a = anchoredPosition;
                    KeepChildren(() => pivotValue = value);
                    anchoredPosition = a;
                }
            }
        }

        // Upper-right corner relative to the upper-right anchor.
        public Vector2 offsetMax
        {
            get { return anchoredPosition + Mul(sizeDelta, Vector2.one - pivot); }
            set
            {
                Vector2 offset = value - offsetMax;
                sizeDelta = sizeDelta + offset;
                anchoredPosition = anchoredPosition + Mul(offset, pivot);
            }
        }

        // Width and height of the rectangle.
        internal Vector2 RectSize
        {
            get
            {
                RectTransform p = parent as RectTransform;
                if ((object)p == null)
                {
                    return sizeDelta;
                }
                return Mul(p.RectSize, anchorMax - anchorMin) + sizeDelta;
            }
        }

        // Lower-left corner in local space (the pivot is the origin).
        internal Vector2 RectMin
        {
            get { return -Mul(RectSize, pivot); }
        }

        // Where the pivot sits in the parent's local space when anchoredPosition is zero.
        Vector2 AnchorReference()
        {
            RectTransform p = parent as RectTransform;
            if ((object)p == null)
            {
                return Vector2.zero;
            }
            Vector2 anchor = anchorMin + Mul(anchorMax - anchorMin, pivot);
            return p.RectMin + Mul(p.RectSize, anchor);
        }

        void KeepChildren(System.Action change)
        {
            List<KeyValuePair<RectTransform, Vector2>> kept = new List<KeyValuePair<RectTransform, Vector2>>();
            Collect(this, kept);
            change();
            foreach (KeyValuePair<RectTransform, Vector2> k in kept)
            {
                k.Key.anchoredPosition = k.Value;
            }
        }

        // Parents before their children, so each is placed in its parent's new rectangle.
        static void Collect(Transform t, List<KeyValuePair<RectTransform, Vector2>> kept)
        {
            foreach (Transform c in t.children)
            {
                RectTransform r = c as RectTransform;
                if ((object)r != null)
                {
                    kept.Add(new KeyValuePair<RectTransform, Vector2>(r, r.anchoredPosition));
                }
                Collect(c, kept);
            }
        }

        static bool Same(Vector2 a, Vector2 b)
        {
            return a.x == b.x && a.y == b.y;
        }

        static Vector2 Mul(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x * b.x, a.y * b.y);
        }
    }
}
