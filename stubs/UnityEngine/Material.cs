// Stand-in for the Unity engine: Material. It keeps its shader and the values set on it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_Values = new Dictionary<string, object>(source.m_Values);
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;

        public Vector2 mainTextureScale
        {
            get { return m_Values.ContainsKey("_MainTex_ST.scale") ? Get<Vector2>("_MainTex_ST.scale") : new Vector2(1f, 1f); }
            set { m_Values["_MainTex_ST.scale"] = value; }
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        T Get<T>(string name)
        {
            object v;
            return m_Values.TryGetValue(name, out v) && v is T ? (T)v : default(T);
        }

        public bool HasProperty(string name) { return m_Values.ContainsKey(name); }
        public void SetColor(string name, Color value) { m_Values[name] = value; }
        public Color GetColor(string name) { return Get<Color>(name); }
        public void SetTexture(string name, Texture value) { m_Values[name] = value; }
        Texture GetTexture(string name) { return Get<Texture>(name); }
        public void SetFloat(string name, float value) { m_Values[name] = value; }
        public void SetTextureOffset(string name, Vector2 value) { m_Values[name + "_ST.offset"] = value; }
    }
}
