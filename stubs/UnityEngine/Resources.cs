// Stand-in for the Unity engine: Resources. Assets are read from a folder, RootPath (by default the folder
// Resources beside the running program):
//   <path>.prefab.txt  a prefab: the component class names of its root object, one a line (see PrefabLoader);
//   <path>.<any ext>   a TextAsset with the file's text and bytes.
// Art (textures, sounds, materials, shaders, fonts...) is missing: it loads as a blank placeholder. A prefab
// or text that is not there loads as null.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        const string PrefabExtension = ".prefab.txt";
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        static string s_RootPath;

        public static string RootPath
        {
            get { return s_RootPath ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
            set
            {
                s_RootPath = value;
                lock (s_Cache) s_Cache.Clear();
            }
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path)) return null;
            path = path.Replace('\\', '/').Trim('/');
            string key = systemTypeInstance.FullName + ":" + path;
            Object asset;
            lock (s_Cache)
            {
                if (s_Cache.TryGetValue(key, out asset) && asset) return asset;
            }
            asset = LoadUncached(path, systemTypeInstance);
            if (!ReferenceEquals(asset, null))
            {
                lock (s_Cache) s_Cache[key] = asset;
            }
            return asset;
        }

        static Object LoadUncached(string path, Type type)
        {
            bool anyType = type == typeof(Object);
            string name = Path.GetFileName(path);
            if (anyType || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                string file = FindFile(path, PrefabExtension);
                if (file != null)
                {
                    GameObject prefab = PrefabLoader.Load(name, File.ReadAllLines(file));
                    if (anyType || type == typeof(GameObject)) return prefab;
                    return prefab.GetComponent(type);
                }
                if (!anyType) return null;
            }
            if (anyType || type == typeof(TextAsset))
            {
                string file = FindFile(path, null);
                return file != null ? new TextAsset(name, File.ReadAllBytes(file)) : null;
            }
            return Placeholder(type, name);
        }

        static Object Placeholder(Type type, string name)
        {
            if (type.IsAbstract) return null;
            Object placeholder;
            if (type == typeof(Shader)) return Shader.Find(name);
            if (type == typeof(Material)) placeholder = new Material((Shader)null);
            else
            {
                try
                {
                    placeholder = (Object)Activator.CreateInstance(type, true);
                }
                catch (MissingMethodException)
                {
                    return null;
                }
            }
            placeholder.name = name;
            return placeholder;
        }

        static string FindFile(string path, string extension)
        {
            string dir = Path.GetDirectoryName(Path.Combine(RootPath, path));
            string name = Path.GetFileName(path);
            if (!Directory.Exists(dir)) return null;
            if (extension != null)
            {
                string exact = Path.Combine(dir, name + extension);
                if (File.Exists(exact)) return exact;
            }
            foreach (string file in Directory.GetFiles(dir))
            {
                string fileName = Path.GetFileName(file);
                bool prefab = fileName.EndsWith(PrefabExtension, StringComparison.OrdinalIgnoreCase);
                if (extension != null)
                {
                    if (prefab && string.Equals(fileName, name + extension, StringComparison.OrdinalIgnoreCase)) return file;
                }
                else if (!prefab && !fileName.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)
                    && string.Equals(Path.GetFileNameWithoutExtension(fileName), name, StringComparison.OrdinalIgnoreCase))
                {
                    return file;
                }
            }
            return null;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            lock (s_Cache)
            {
                foreach (KeyValuePair<string, Object> pair in new List<KeyValuePair<string, Object>>(s_Cache))
                {
                    if (ReferenceEquals(pair.Value, assetToUnload)) s_Cache.Remove(pair.Key);
                }
            }
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is unloaded and the operation is done at once, while Unity's frees assets
            // that are no longer referenced, over later frames.
            AsyncOperation op = new AsyncOperation();
            op.isDone = true;
            return op;
        }

        /// <summary>
        /// The result is a placeholder named by the file name without its extension, so
        /// "Default.mat" gives one named "Default", while Unity returns the built-in asset itself.
        /// </summary>
        public static Object GetBuiltinResource(Type type, string path) { return Placeholder(type, Path.GetFileNameWithoutExtension(path)); }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            List<T> result = new List<T>();
            // Only scene objects and their components are searched, while Unity's
            // FindObjectsOfTypeAll also returns loaded assets such as materials and textures.
            foreach (GameObject go in EngineLoop.SceneObjects())
            {
                if (go is T) result.Add((T)(Object)go);
                foreach (Component c in go.m_Components)
                {
                    if (!c.m_Destroyed && c is T) result.Add((T)(Object)c);
                }
            }
            return result.ToArray();
        }
    }
}
