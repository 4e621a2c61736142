// Stand-in for the Unity engine: RenderTexture, a blank placeholder that keeps its size.
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
        }

        public bool isPowerOfTwo { get; set; }

        public void MarkRestoreExpected() { }
    }
}
