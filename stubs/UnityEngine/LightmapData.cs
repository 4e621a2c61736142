// Stand-in for the Unity engine: LightmapData; keeps its textures.
namespace UnityEngine
{
    public sealed class LightmapData
    {
        public Texture2D lightmapColor { get; set; }
        public Texture2D lightmapDir { get; set; }
    }
}
