// Stand-in for the Unity engine: how Resources.Load and AssetBundle build a prefab. The prefab file names the component
// classes of the root object, one a line (blank lines and lines starting with # are skipped); a line
// "child/path: Class Class" puts components on the child object at that path under the root (made when
// missing), and a path that starts with '-' leaves that child inactive, as a template in a prefab is.
// The result is an inactive template, no Awake run, as a prefab asset is. Its serialized fields get what
// the editor would have given them: strings "", arrays and lists empty (an array the code sizes itself
// gets a child an element), [Serializable] classes and structs their fields (a struct's as deep as its holder's own), and each Component or
// GameObject field (not hidden from the inspector) a child object named after the field that carries
// that component, wired the same way down to MaxDepth levels; but a field that holds one of the game's
// controllers (a class of the game named ...Controller: a unit, the camera) stays empty, as the game
// makes those at run time, unless a line of the prefab names the field's path. A line
// "child/path/field[N]: Class" sizes the array field of that name on the child's components to N, as the
// inspector does, each element a child "fieldI" wired like a field and carrying the classes named, if
// any. A line "child/path/field[N].member: v0 v1" gives a list or array of structs or plain classes N
// elements and sets that member of each (a TableForm's tabs, an atlas's sprites; "s.field[N].member", the list
// inside the struct field s). A line
// "child/path/field = new/path" moves the object that the field holds to that path ("field[I] = new/path"
// element I of an array; or sets a string, number or enum field to that value; "child/path/size = x y z" sizes
// the box collider there); "child/path/field = none"
// leaves the field unassigned, "child/path/field = ." points it at the root; where that path already holds an
// object with the field's type (any object, for a GameObject field), the field refers to it (an input's label
// that its form reads too). A line
// "child/path/onChange = Method" adds to that event list (onChange, onSubmit, ...) a call of the method on the
// nearest component up the path that has it, the form, as a saved prefab's event entry does.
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
        [ThreadStatic] static List<string> s_Named;

        internal static GameObject Load(string name, string[] lines)
        {
            GameObject root = new GameObject(name, true);
            List<string> children = new List<string>();
            s_Named = new List<string>(Array.ConvertAll(lines, l => l.Split(':', '=')[0].Trim().TrimStart('-')));
            foreach (string raw in lines)
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (line.IndexOf(':') > 0 || line.IndexOf('=') > 0)
                {
                    children.Add(line);
                    continue;
                }
                AddScript(root, line, name, 0);
            }
            foreach (string line in children)
            {
                if (line.IndexOf('=') > 0 && line.IndexOf(':') < 0)
                {
                    Move(root, line, name);
                    continue;
                }
                int colon = line.IndexOf(':');
                string path = line.Substring(0, colon).Trim();
                if (path.Contains("]."))
                {
                    SetElements(root, path, line.Substring(colon + 1), name);
                    continue;
                }
                if (path.EndsWith("]"))
                {
                    SizeArray(root, path, line.Substring(colon + 1), name);
                    continue;
                }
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

        static void SizeArray(GameObject root, string path, string scripts, string prefab)
        {
            int open = path.LastIndexOf('[');
            int slash = path.LastIndexOf('/', open);
            string field = path.Substring(slash + 1, open - slash - 1);
            int size = int.Parse(path.Substring(open + 1, path.Length - open - 2));
            GameObject owner = slash < 0 ? root : Child(root, path.Substring(0, slash));
            foreach (Component c in owner.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null) continue;
                FieldInfo f = Array.Find(ObjectCloner.SerializedFields(mb.GetType()), x => x.Name == field && x.FieldType.IsArray);
                if (f == null) continue;
                Array array = Array.CreateInstance(f.FieldType.GetElementType(), size);
                f.SetValue(mb, array);
                FillArray(array, field, owner, 1);
                for (int i = 0; i < size; i++)
                {
                    foreach (string script in scripts.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        AddScript(owner.transform.Find(field + i).gameObject, script, prefab, 1);
                    }
                }
                return;
            }
            Debug.LogWarning("No array '" + field + "' at '" + path + "' on prefab '" + prefab + "'");
        }

        // "child/field[N].member: v0 v1 ...": the list or array field gets N elements (kept when it has them),
        // each wired like a field under a child "fieldI", and element i's member is set to vi; "child/s.field[N]..."
        // reaches the list inside the component's struct or class field s.
        static void SetElements(GameObject root, string path, string values, string prefab)
        {
            int dot = path.LastIndexOf("].");
            string member = path.Substring(dot + 2);
            int open = path.LastIndexOf('[', dot);
            int slash = path.LastIndexOf('/', open);
            string field = path.Substring(slash + 1, open - slash - 1);
            int size = int.Parse(path.Substring(open + 1, dot - open - 1));
            string[] parts = values.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            GameObject owner = slash < 0 ? root : Child(root, path.Substring(0, slash));
            string[] names = field.Split('.');
            field = names[names.Length - 1];
            foreach (Component c in owner.m_Components.ToArray())
            {
                FieldInfo outer;
                object holds;
                FieldInfo f = MemberField(c, names, out outer, out holds);
                if (f == null) continue;
                Type et = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.GetGenericArguments()[0];
                IList list = (IList)f.GetValue(holds);
                if (list == null || list.Count != size)
                {
                    list = f.FieldType.IsArray ? Array.CreateInstance(et, size) : (IList)Activator.CreateInstance(f.FieldType);
                    for (int i = 0; i < size; i++)
                    {
                        object element = !typeof(Object).IsAssignableFrom(et) && et != typeof(string) ? Activator.CreateInstance(et) : null;
                        GameObject holder = Child(owner, field + i);
                        if (element != null) Fill(element, holder, 1);
                        if (f.FieldType.IsArray) list[i] = element; else list.Add(element);
                    }
                    f.SetValue(holds, list);
                    if (outer != null) outer.SetValue(c, holds);
                }
                FieldInfo m = et.GetField(member, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                for (int i = 0; i < size && i < parts.Length; i++)
                {
                    object element = list[i];
                    m.SetValue(element, m.FieldType == typeof(string) ? parts[i] : m.FieldType.IsEnum ? Enum.Parse(m.FieldType, parts[i]) : Convert.ChangeType(parts[i], m.FieldType));
                    list[i] = element;
                }
                return;
            }
            Debug.LogWarning("No list '" + field + "' at '" + path + "' on prefab '" + prefab + "'");
        }

        // The serialized field names[last] of component c, or of its struct or class field names[0] ("s.field"):
        // outer is that field, holds the object that has the member (c itself for a plain name).
        static FieldInfo MemberField(Component c, string[] names, out FieldInfo outer, out object holds)
        {
            outer = names.Length > 1 && c is MonoBehaviour ? Array.Find(ObjectCloner.SerializedFields(c.GetType()), x => x.Name == names[0]) : null;
            holds = outer != null ? outer.GetValue(c) : c;
            string field = names[names.Length - 1];
            return c is MonoBehaviour && (outer != null || names.Length == 1) ? Array.Find(ObjectCloner.SerializedFields(holds.GetType()), x => x.Name == field) : null;
        }

        // "child/path/field = new/path": the object that the field holds moves to that path under the root (its
        // parents made when missing), as a prefab nests an object deeper than the component that refers to it;
        // "field[i] = new/path" moves element i of an array field; a string, number or enum field gets the value
        // written; "= null" leaves an object field unset (its child goes); "= ." points it at the root;
        // "s.field = new/path" moves the object of the member field of the component's struct or class field s.
        static void Move(GameObject root, string line, string prefab)
        {
            int eq = line.IndexOf('=');
            string left = line.Substring(0, eq).Trim(), to = line.Substring(eq + 1).Trim();
            int slash = left.LastIndexOf('/');
            GameObject owner = slash < 0 ? root : Child(root, left.Substring(0, slash));
            string field = left.Substring(slash + 1);
            int index = -1;
            if (field.EndsWith("]"))
            {
                index = int.Parse(field.Substring(field.IndexOf('[') + 1).TrimEnd(']'));
                field = field.Substring(0, field.IndexOf('['));
            }
            string[] names = field.Split('.');
            field = names[names.Length - 1];
            foreach (Component c in owner.m_Components.ToArray())
            {
                if (c is BoxCollider && field == "size")
                {
                    float[] v = Array.ConvertAll(to.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries), float.Parse);
                    ((BoxCollider)c).size = new Vector3(v[0], v[1], v[2]);
                    return;
                }
                FieldInfo outer;
                object holds;
                FieldInfo f = MemberField(c, names, out outer, out holds);
                if (f != null && to == "none" && !f.FieldType.IsValueType)
                {
                    f.SetValue(c, null);
                    return;
                }
                if (f != null && f.FieldType == typeof(List<EventDelegate>))
                {
                    for (Transform t = owner.transform; t != null; t = t.m_Parent)
                    {
                        MonoBehaviour target = Array.Find(t.gameObject.m_Components.ToArray(), x => x is MonoBehaviour && x.GetType().GetMethod(to, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null) as MonoBehaviour;
                        if (target == null) continue;
                        ((List<EventDelegate>)f.GetValue(c)).Add(new EventDelegate(target, to));
                        return;
                    }
                }
                if (f != null && (f.FieldType == typeof(string) || f.FieldType.IsPrimitive || f.FieldType.IsEnum))
                {
                    f.SetValue(c, f.FieldType == typeof(string) ? to : f.FieldType.IsEnum ? Enum.Parse(f.FieldType, to) : Convert.ChangeType(to, f.FieldType));
                    return;
                }
                object value = f != null ? f.GetValue(holds) : null;
                if (index >= 0) value = value is Array && index < ((Array)value).Length ? ((Array)value).GetValue(index) : null;
                if ((to == "null" || to == ".") && index < 0 && value is Object)
                {
                    f.SetValue(c, to == "null" ? null : f.FieldType == typeof(GameObject) ? (object)root : root.GetComponent(f.FieldType));
                    Transform t = value is Component ? ((Component)value).transform : ((GameObject)value).transform;
                    t.m_Parent.m_Children.Remove(t);
                    t.m_Parent = null;
                    return;
                }
                GameObject go = value is GameObject ? (GameObject)value : value is Component ? ((Component)value).gameObject : null;
                if (go == null) continue;
                Transform there = root.transform.Find(to);
                Object same = there == null || index >= 0 ? null : value is Component ? (Object)there.gameObject.GetComponent(f.FieldType) : there.gameObject;
                if (same != null && same != value)
                {
                    f.SetValue(c, same);
                    go.transform.m_Parent.m_Children.Remove(go.transform);
                    go.transform.m_Parent = null;
                    return;
                }
                int cut = to.LastIndexOf('/');
                Transform parent = cut < 0 ? root.transform : Child(root, to.Substring(0, cut)).transform;
                go.transform.m_Parent.m_Children.Remove(go.transform);
                go.transform.m_Parent = parent;
                parent.m_Children.Add(go.transform);
                go.name = to.Substring(cut + 1);
                return;
            }
            Debug.LogWarning("No field '" + field + "' at '" + left + "' on prefab '" + prefab + "'");
        }

        // A line of the prefab names the path of the owner's field, or a path under it.
        static bool Named(GameObject owner, string field)
        {
            for (Transform t = owner.transform; t.m_Parent != null; t = t.m_Parent) field = t.name + "/" + field;
            return s_Named.Exists(p => p == field || p.StartsWith(field + "/"));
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
            Component added = go.CreateComponent(type);
            // A renderer's material is art: it gets a blank one.
            if (added is Renderer) ((Renderer)added).sharedMaterial = new Material((Shader)null);
            return added;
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
                    if (ft.Name.EndsWith("Controller") && ft.Assembly != typeof(Component).Assembly && !Named(owner, f.Name)) continue;
                    // A field of the component's own kind is a reference to it, which no child stands for.
                    if (ft.IsAssignableFrom(target.GetType())) continue;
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
                    Fill(value, owner, depth);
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
