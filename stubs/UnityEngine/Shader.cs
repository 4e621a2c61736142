// Stand-in for the Unity engine: Shader, a placeholder with a name. Global values and keywords are kept.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<string, object> s_Globals = new Dictionary<string, object>();
        static readonly HashSet<string> s_Keywords = new HashSet<string>();

        public static int globalMaximumLOD { get; set; } = int.MaxValue;

        public bool isSupported { get { return true; } }

        public static Shader Find(string name)
        {
            lock (s_Shaders)
            {
                Shader shader;
                // Any name gives a shader, made on first request and kept for later ones, while
                // Unity's Find returns null for a shader it does not have.
                if (!s_Shaders.TryGetValue(name, out shader))
                {
                    shader = new Shader();
                    shader.name = name;
                    s_Shaders[name] = shader;
                }
                return shader;
            }
        }

        public static void SetGlobalTexture(string propertyName, Texture tex) { lock (s_Globals) s_Globals[propertyName] = tex; }
        public static void SetGlobalMatrix(string propertyName, Matrix4x4 mat) { lock (s_Globals) s_Globals[propertyName] = mat; }
        public static void EnableKeyword(string keyword) { lock (s_Keywords) s_Keywords.Add(keyword); }
        public static void DisableKeyword(string keyword) { lock (s_Keywords) s_Keywords.Remove(keyword); }
    }
}
