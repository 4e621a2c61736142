// Stand-in for the Unity engine: how Resources.Load builds a prefab. The prefab file names the component
// classes of the root object, one a line (blank lines and lines starting with # are skipped); a line
// "child/path: Class Class" puts components on the child object at that path under the root (made when
// missing), and a path that starts with '-' leaves that child inactive, as a template in a prefab is.
// The result is an inactive template, no Awake run, as a prefab asset is. Its serialized fields get what
// the editor would have given them: strings "", arrays and lists empty (an array the code sizes itself
// gets a child an element), [Serializable] classes and structs their fields, and each Component or
// GameObject field (not hidden from the inspector) a child object named after the field that carries
// that component, wired the same way down to MaxDepth levels.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class PrefabLoader
    {
        const int MaxDepth = 3;
        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

        internal static GameObject Load(string name, string[] lines)
        {
            GameObject root = new GameObject(name, true);
            List<string> children = new List<string>();
            foreach (string raw in lines)
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (line.IndexOf(':') > 0)
                {
                    children.Add(line);
                    continue;
                }
                AddScript(root, line, name, 0);
            }
            foreach (string line in children)
            {
                int colon = line.IndexOf(':');
                string path = line.Substring(0, colon).Trim();
                bool inactive = path.StartsWith("-");
                GameObject child = Child(root, inactive ? path.Substring(1) : path);
                foreach (string script in line.Substring(colon + 1).Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    AddScript(child, script, name, 1);
                }
                if (inactive) child.SetActive(false);
            }
            return root;
        }

        static void AddScript(GameObject go, string script, string prefab, int depth)
        {
            Type type = FindType(script);
            if (type == null)
            {
                Debug.LogWarning("The referenced script '" + script + "' on prefab '" + prefab + "' is missing!");
                return;
            }
            if (go.GetComponent(type) == null) Fill(Add(go, type), go, depth);
        }

        static GameObject Child(GameObject root, string path)
        {
            GameObject go = root;
            foreach (string part in path.Split('/'))
            {
                Transform found = go.transform.Find(part);
                if (found == null)
                {
                    GameObject child = new GameObject(part, true);
                    child.transform.m_Parent = go.transform;
                    go.transform.m_Children.Add(child.transform);
                    found = child.transform;
                }
                go = found.gameObject;
            }
            return go;
        }

        internal static Type FindType(string name)
        {
            lock (s_Types)
            {
                Type found;
                if (s_Types.TryGetValue(name, out found)) return found;
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try
                    {
                        types = assembly.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        types = e.Types;
                    }
                    foreach (Type t in types)
                    {
                        if (t == null || t.IsAbstract || !typeof(Component).IsAssignableFrom(t)) continue;
                        if (t.FullName == name || t.Name == name)
                        {
                            found = t;
                            break;
                        }
                    }
                    if (found != null) break;
                }
                if (found != null) s_Types[name] = found;
                return found;
            }
        }

        static Component Add(GameObject go, Type type)
        {
            if (type == typeof(Transform)) return go.transform;
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type t in new Type[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (t != null && !t.IsAbstract && go.GetComponent(t) == null) Add(go, t);
                }
            }
            return go.CreateComponent(type);
        }

        // An array the code sizes itself gets one child an element, named after the field and the index.
        static void FillArray(Array array, string name, GameObject owner, int depth)
        {
            Type et = array.GetType().GetElementType();
            if (et != typeof(GameObject) && (!typeof(Component).IsAssignableFrom(et) || et.IsAbstract)) return;
            for (int i = 0; i < array.Length; i++)
            {
                if ((Object)array.GetValue(i)) continue;
                GameObject child = new GameObject(name + i, true);
                child.transform.m_Parent = owner.transform;
                owner.transform.m_Children.Add(child.transform);
                if (et == typeof(GameObject))
                {
                    array.SetValue(child, i);
                    continue;
                }
                Component c = Add(child, et);
                array.SetValue(c, i);
                Fill(c, child, depth + 1);
            }
        }

        static void Fill(object target, GameObject owner, int depth)
        {
            if (!(target is MonoBehaviour) && target is Component) return;
            foreach (FieldInfo f in ObjectCloner.SerializedFields(target.GetType()))
            {
                Type ft = f.FieldType;
                object value = f.GetValue(target);
                if (ft == typeof(string))
                {
                    if (value == null) f.SetValue(target, "");
                }
                else if (ft.IsArray)
                {
                    if (value == null) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (depth < MaxDepth && !f.IsDefined(typeof(HideInInspector), true)) FillArray((Array)value, f.Name, owner, depth);
                }
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                {
                    if (value == null) f.SetValue(target, Activator.CreateInstance(ft));
                }
                else if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
                {
                    if ((Object)value || depth >= MaxDepth || f.IsDefined(typeof(HideInInspector), true)) continue;
                    if (ft != typeof(GameObject) && ft.IsAbstract) continue;
                    GameObject child = new GameObject(f.Name, true);
                    child.transform.m_Parent = owner.transform;
                    owner.transform.m_Children.Add(child.transform);
                    if (ft == typeof(GameObject))
                    {
                        f.SetValue(target, child);
                        continue;
                    }
                    Component c = Add(child, ft);
                    f.SetValue(target, c);
                    Fill(c, child, depth + 1);
                }
                else if (ft.IsValueType && !ft.IsPrimitive && !ft.IsEnum && depth < MaxDepth && ft.IsDefined(typeof(SerializableAttribute), false))
                {
                    Fill(value, owner, depth + 1);
                    f.SetValue(target, value);
                }
                else if (!ft.IsValueType && value == null && depth < MaxDepth && ft.IsDefined(typeof(SerializableAttribute), false))
                {
                    object instance;
                    try
                    {
                        instance = Activator.CreateInstance(ft, true);
                    }
                    catch (MissingMethodException)
                    {
                        continue;
                    }
                    f.SetValue(target, instance);
                    Fill(instance, owner, depth + 1);
                }
            }
        }
    }
}
