// Stand-in part of UnityEngine.Object.Instantiate: copies an object. A GameObject is copied with
// its whole hierarchy and every component's fields; references into the copied hierarchy are
// remapped to the copy (also inside arrays, lists and serializable classes), other references kept.
// Scripts' fields follow Unity's serialization (public, of a serializable type); the stand-ins' own components copy all their fields but [NonSerialized] ones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject srcGo = original as GameObject;
            Component srcComp = original as Component;
            if ((object)srcGo == null && (object)srcComp == null)
            {
                Object copy = original.Copy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            if ((object)srcComp != null)
            {
                srcGo = srcComp.gameObject;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root;
            Engine.BeginDefer();
            try
            {
                root = CopyTree(srcGo.transform, map).gameObject;
                root.name = srcGo.name + "(Clone)";
                // The copy is a root where the original is in the world.
                Transform st = srcGo.transform;
                if ((object)st.parent != null)
                {
                    root.transform.localPosition = st.position;
                    root.transform.localRotation = st.rotation;
                    root.transform.localScale = st.lossyScale;
                }
                if (place)
                {
                    root.transform.localPosition = position;
                    root.transform.localRotation = rotation;
                }
                foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
                {
                    if (pair.Key is Component)
                    {
                        CopyFields((Component)pair.Key, (Component)pair.Value, map);
                    }
                }
            }
            finally
            {
                Engine.EndDefer();
            }
            return (object)srcComp != null ? (Object)map[srcComp] : root;
        }

        static Transform CopyTree(Transform src, Dictionary<object, object> map)
        {
            GameObject s = src.gameObject;
            GameObject d = new GameObject(s.name);
            d.tag = s.tag;
            d.SetActiveRaw(s.activeSelf);
            if (src.GetType() != typeof(Transform))
            {
                d.AddComponent(src.GetType());
            }
            Transform dt = d.transform;
            dt.localPosition = src.localPosition;
            dt.localRotation = src.localRotation;
            dt.localScale = src.localScale;
            map[s] = d;
            map[src] = dt;
            foreach (Component c in s.components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour)
                {
                    ((Behaviour)nc).SetEnabledRaw(((Behaviour)c).enabled);
                }
                d.AttachComponent(nc);
                map[c] = nc;
            }
            // Lifecycle for the new scripts waits until the whole copy exists (deferred).
            foreach (Component c in d.components)
            {
                if (!(c is Transform))
                {
                    Engine.ComponentAdded(c);
                }
            }
            foreach (Transform child in src.children)
            {
                Transform nt = CopyTree(child, map);
                nt.parentRef = dt;
                dt.children.Add(nt);
            }
            return dt;
        }

        static bool IsCoreType(Type t)
        {
            return t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component)
                || t == typeof(Transform) || t == typeof(Object) || t == typeof(object);
        }

        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); !IsCoreType(t); t = t.BaseType)
            {
                CopyDeclaredFields(t, src, dst, map, 0);
            }
        }

        static void CopyDeclaredFields(Type t, object src, object dst, Dictionary<object, object> map, int depth)
        {
            bool stubType = t.Assembly == typeof(Object).Assembly;
            foreach (FieldInfo f in t.GetFields(Fields))
            {
                if (f.IsLiteral || f.IsNotSerialized)
                {
                    continue;
                }
                // Private script fields marked [SerializeField] are skipped here because of the
                // IsPublic check, although Unity's serializer copies them.
                if (!stubType && (f.IsInitOnly || !f.IsPublic || !Serializable(f.FieldType)))
                {
                    continue;
                }
                f.SetValue(dst, Map(f.GetValue(src), map, depth));
            }
        }

        // The field types Unity's serializer keeps.
        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            // Nested containers such as List<List<int>> or arrays of arrays pass this check
            // recursively and get copied, although Unity's serializer does not keep them.
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Serializable(t.GetGenericArguments()[0]);
            }
            if (t.Namespace == "UnityEngine" && t.IsValueType)
            {
                return true;
            }
            return !t.IsAbstract && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t)
                && t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object Map(object v, Dictionary<object, object> map, int depth)
        {
            // A null field of a [Serializable] class type stays null in the copy, whereas Unity's
            // serializer gives such a field a new instance.
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum)
            {
                return v;
            }
            Object o = v as Object;
            if ((object)o != null)
            {
                object m;
                return map.TryGetValue(o, out m) ? m : v;
            }
            if (depth > 16)
            {
                return v;
            }
            Type t = v.GetType();
            if (t.IsArray && t.GetArrayRank() == 1)
            {
                Array a = (Array)v;
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    na.SetValue(Map(a.GetValue(i), map, depth + 1), i);
                }
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)v;
                IList nl = (IList)Activator.CreateInstance(t);
                foreach (object e in list)
                {
                    nl.Add(Map(e, map, depth + 1));
                }
                return nl;
            }
            if (t.Namespace == "UnityEngine" && t.IsValueType)
            {
                return v;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t))
            {
                object copy = t.IsValueType ? v : (t.GetConstructor(Type.EmptyTypes) != null
                    ? Activator.CreateInstance(t) : RuntimeHelpers.GetUninitializedObject(t));
                for (Type bt = t; bt != null && bt != typeof(object) && bt != typeof(ValueType); bt = bt.BaseType)
                {
                    CopyDeclaredFields(bt, v, copy, map, depth + 1);
                }
                return copy;
            }
            return v;
        }
    }
}
