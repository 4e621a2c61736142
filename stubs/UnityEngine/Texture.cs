// Stand-in for the Unity engine: Texture, a blank placeholder (art is missing); it keeps its size and settings.
namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }
}
