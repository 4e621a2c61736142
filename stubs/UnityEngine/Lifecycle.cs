// Stand-in for the Unity engine: how MonoBehaviour messages are found (reflection, cached per type) and called
// as objects are added, activated, deactivated and destroyed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Cache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        internal static MethodInfo FindMessage(Type type, string name)
        {
            Dictionary<string, MethodInfo> methods;
            if (!s_Cache.TryGetValue(type, out methods))
            {
                methods = new Dictionary<string, MethodInfo>();
                s_Cache[type] = methods;
            }
            MethodInfo found;
            if (methods.TryGetValue(name, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                found = t.GetMethod(name, Flags, null, Type.EmptyTypes, null);
                if (found != null) break;
            }
            methods[name] = found;
            return found;
        }

        internal static MethodInfo FindMethod(Type type, string name, object value)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0) return m;
                    if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) return m;
                }
            }
            return null;
        }

        internal static object Call(MonoBehaviour target, string message)
        {
            MethodInfo m = FindMessage(target.GetType(), message);
            if (m == null) return null;
            return Invoke(target, m, null);
        }

        internal static object Invoke(Object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, target);
            }
            catch (Exception e)
            {
                Debug.LogException(e, target);
            }
            return null;
        }

        internal static void Awake(MonoBehaviour mb)
        {
            if (mb.m_Awoken || mb.m_Destroyed) return;
            mb.m_Awoken = true;
            Call(mb, "Awake");
        }

        internal static void Enable(MonoBehaviour mb)
        {
            if (mb.m_Destroyed) return;
            if (!mb.m_Awoken) Awake(mb);
            if (mb.m_Destroyed || !mb.m_Enabled || mb.m_EnableCalled) return;
            if (ReferenceEquals(mb.m_GameObject, null) || !mb.m_GameObject.activeInHierarchy) return;
            mb.m_EnableCalled = true;
            Call(mb, "OnEnable");
        }

        internal static void Disable(MonoBehaviour mb)
        {
            if (!mb.m_EnableCalled) return;
            mb.m_EnableCalled = false;
            Call(mb, "OnDisable");
        }

        internal static void Start(MonoBehaviour mb)
        {
            if (mb.m_Started) return;
            mb.m_Started = true;
            IEnumerator routine = Call(mb, "Start") as IEnumerator;
            if (routine != null) EngineLoop.StartCoroutine(mb, routine, "Start");
        }

        internal static void Activated(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed) continue;
                Awake(mb);
                if (mb.m_Destroyed) continue;
                if (go.activeInHierarchy) Enable(mb);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf && child.m_GameObject.activeInHierarchy) Activated(child.m_GameObject);
            }
        }

        internal static void Deactivated(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null) continue;
                Disable(mb);
                EngineLoop.StopAllCoroutines(mb);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf) Deactivated(child.m_GameObject);
            }
        }
    }
}
