// Stand-in for the Unity engine: AssetBundle. Bundles are built by the editor and are not here. In their place
// a bundle file is a blank placeholder written as a prefab text (PrefabLoader's format): its one GameObject,
// the model without its art, carrying the child objects the code looks up by name (bones, mount points). The
// bundle hands that object out, an inactive prefab asset, for whatever asset name it is asked (one object a
// name); it has no main asset and lists none. An empty file (a blank scene's bundle) holds nothing and loads as
// null. A scene's bundle that holds objects the code finds is a prefab text whose first line is "scene NAME":
// while it is loaded, the scene of that name, when it loads, holds the children of its root (SceneManager).
// A bundle of text assets (the client scripts) is a zip archive of their files: each entry is handed out as a
// TextAsset under its file name without extension.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        readonly string[] m_Lines;
        readonly Dictionary<string, GameObject> m_Assets = new Dictionary<string, GameObject>();
        readonly Dictionary<string, byte[]> m_Texts = new Dictionary<string, byte[]>();
        static readonly Dictionary<string, AssetBundle> s_Scenes = new Dictionary<string, AssetBundle>();
        string m_Scene;

        internal AssetBundle(byte[] binary)
        {
            if (binary.Length > 3 && binary[0] == 'P' && binary[1] == 'K' && binary[2] == 3 && binary[3] == 4)
            {
                using (ZipArchive zip = new ZipArchive(new MemoryStream(binary)))
                {
                    foreach (ZipArchiveEntry entry in zip.Entries)
                    {
                        MemoryStream bytes = new MemoryStream();
                        using (Stream s = entry.Open()) s.CopyTo(bytes);
                        m_Texts[Path.GetFileNameWithoutExtension(entry.Name)] = bytes.ToArray();
                    }
                }
                m_Lines = new string[0];
                return;
            }
            m_Lines = Encoding.UTF8.GetString(binary).Split('\n');
            string first = System.Array.Find(m_Lines, l => l.Trim().Length > 0 && !l.TrimStart().StartsWith("#"));
            if (first == null || !first.StartsWith("scene ")) return;
            m_Scene = first.Substring(6).Trim();
            m_Lines = System.Array.FindAll(m_Lines, l => l != first);
            s_Scenes[m_Scene] = this;
        }

        // The objects of the loaded bundle's scene of that name, made in the scene that is loading.
        internal static void BuildScene(string name)
        {
            AssetBundle bundle;
            if (!s_Scenes.TryGetValue(name, out bundle)) return;
            foreach (Transform t in PrefabLoader.Load(name, bundle.m_Lines).transform)
            {
                Instantiate(t.gameObject).name = t.name;
            }
        }

        internal static AssetBundle FromBytes(byte[] binary)
        {
            return binary != null && binary.Length > 0 ? new AssetBundle(binary) : null;
        }

        public Object mainAsset { get { return null; } }

        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
        {
            return new AssetBundleCreateRequest(FromBytes(binary));
        }

        public Object LoadAsset(string name)
        {
            if (m_Destroyed || string.IsNullOrEmpty(name)) return null;
            byte[] text;
            if (m_Texts.TryGetValue(name, out text)) return new TextAsset(name, text);
            GameObject asset;
            if (!m_Assets.TryGetValue(name, out asset))
            {
                asset = PrefabLoader.Load(name, m_Lines);
                m_Assets[name] = asset;
            }
            return asset;
        }

        public AssetBundleRequest LoadAssetAsync(string name)
        {
            Object asset = LoadAsset(name);
            return new AssetBundleRequest(asset != null ? new Object[] { asset } : new Object[0]);
        }

        public AssetBundleRequest LoadAllAssetsAsync<T>() { return new AssetBundleRequest(new Object[0]); }

        public void Unload(bool unloadAllLoadedObjects)
        {
            m_Destroyed = true;
            if (m_Scene != null && s_Scenes[m_Scene] == this) s_Scenes.Remove(m_Scene);
            if (!unloadAllLoadedObjects) return;
            foreach (GameObject asset in m_Assets.Values) asset.m_Destroyed = true;
            m_Assets.Clear();
        }
    }
}
