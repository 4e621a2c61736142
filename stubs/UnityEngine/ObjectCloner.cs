// Stand-in for the Unity engine: what Object.Instantiate does. It copies an object tree, its components and
// their serialized fields (public or [SerializeField]), points references inside the tree at the copies, and
// then runs Awake/OnEnable on the copy as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class ObjectCloner
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        /// <summary>
        /// Nested [Serializable] class values at depth seven and beyond are not copied, so the
        /// clone's field refers to the original's own object. Unity's serializer goes ten levels
        /// deep before it stops.
        /// </summary>
        const int MaxDepth = 7;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null) || original.m_Destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject go = original as GameObject;
            Component comp = original as Component;
            if (go == null && comp != null) go = comp.gameObject;
            if (go == null)
            {
                // An object that is neither a GameObject nor a Component is copied with
                // MemberwiseClone, so its arrays, lists and class-typed fields stay shared with
                // the original. Unity's Instantiate copies such an object through its serialized
                // data, which gives the clone its own arrays and lists.
                Object copy = (Object)CloneShallow(original);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = CopyTree(go, map);
            clone.name = go.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
            {
                Component from = pair.Key as Component;
                if (from != null && !(from is Transform)) CopyFields(from, pair.Value, map, 0);
            }

            Transform t = clone.transform;
            Transform src = go.transform;
            if (position.HasValue)
            {
                Attach(t, parent);
                t.position = position.Value;
                t.rotation = rotation.Value;
                t.localScale = src.localScale;
            }
            else if (ReferenceEquals(parent, null))
            {
                t.localPosition = src.position;
                t.localRotation = src.rotation;
                t.localScale = src.localScale;
            }
            else if (worldPositionStays)
            {
                Vector3 p = src.position;
                Quaternion r = src.rotation;
                Attach(t, parent);
                t.position = p;
                t.rotation = r;
                t.localScale = src.localScale;
            }
            else
            {
                Attach(t, parent);
            }

            if (clone.activeInHierarchy) Lifecycle.Activated(clone);
            if (comp != null)
            {
                Object mapped;
                return map.TryGetValue(comp, out mapped) ? mapped : null;
            }
            return clone;
        }

        static void Attach(Transform t, Transform parent)
        {
            if (ReferenceEquals(parent, null)) return;
            t.m_Parent = parent;
            parent.m_Children.Add(t);
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject dst = new GameObject(src.name, false);
            dst.m_ActiveSelf = src.m_ActiveSelf;
            dst.layer = src.layer;
            dst.tag = src.tag;
            dst.hideFlags = src.hideFlags;
            map[src] = dst;
            Transform st = src.transform, dt = dst.transform;
            map[st] = dt;
            dt.localPosition = st.localPosition;
            dt.localRotation = st.localRotation;
            dt.localScale = st.localScale;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                map[c] = dst.CreateComponent(c.GetType());
            }
            foreach (Transform child in st.m_Children)
            {
                if (child.m_GameObject.m_Destroyed) continue;
                GameObject copy = CopyTree(child.m_GameObject, map);
                copy.transform.m_Parent = dt;
                dt.m_Children.Add(copy.transform);
            }
            return dst;
        }

        static object CloneShallow(Object original)
        {
            MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
            Object copy = (Object)memberwise.Invoke(original, null);
            copy.m_InstanceID = Object.NextInstanceID();
            return copy;
        }

        internal static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] cached;
            lock (s_Fields)
            {
                if (s_Fields.TryGetValue(type, out cached)) return cached;
            }
            List<FieldInfo> fields = new List<FieldInfo>();
            bool engineType = typeof(Component).IsAssignableFrom(type) && !typeof(MonoBehaviour).IsAssignableFrom(type);
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                List<FieldInfo> declared = new List<FieldInfo>();
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (engineType && !f.IsInitOnly) { declared.Add(f); continue; }
                    if (f.IsInitOnly) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (!IsSerializable(f.FieldType, 0)) continue;
                    declared.Add(f);
                }
                fields.InsertRange(0, declared);
            }
            cached = fields.ToArray();
            lock (s_Fields)
            {
                s_Fields[type] = cached;
            }
            return cached;
        }

        static bool IsSerializable(Type t, int depth)
        {
            if (depth > 1) return false;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType(), depth + 1);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0], depth + 1);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t == typeof(object)) return false;
            if (t.IsValueType) return t.Namespace == "UnityEngine" || IsMarked(t);
            return IsMarked(t) && !t.IsGenericType;
        }

        static bool IsMarked(Type t) { return t.IsDefined(typeof(SerializableAttribute), false); }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            Behaviour b = from as Behaviour;
            if (b != null) ((Behaviour)to).m_Enabled = b.m_Enabled;
            foreach (FieldInfo f in SerializedFields(from.GetType()))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null) return null;
            Object o = value as Object;
            if (!ReferenceEquals(o, null))
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string) return value;
            if (t.IsValueType)
            {
                if (depth >= MaxDepth || !IsMarked(t)) return value;
                object boxed = Activator.CreateInstance(t);
                CopyFields(value, boxed, map, depth + 1);
                return boxed;
            }
            if (t.IsArray)
            {
                Array src = (Array)value;
                Array dst = Array.CreateInstance(t.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++) dst.SetValue(CopyValue(src.GetValue(i), map, depth), i);
                return dst;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList src = (IList)value;
                IList dst = (IList)Activator.CreateInstance(t);
                foreach (object item in src) dst.Add(CopyValue(item, map, depth));
                return dst;
            }
            if (depth >= MaxDepth || !IsMarked(t) || typeof(Delegate).IsAssignableFrom(t)) return value;
            object copy;
            try
            {
                copy = Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                copy = RuntimeHelpers.GetUninitializedObject(t);
            }
            CopyFields(value, copy, map, depth + 1);
            return copy;
        }
    }
}
