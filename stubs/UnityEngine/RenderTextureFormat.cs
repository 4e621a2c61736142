// Stand-in for the Unity engine: the RenderTextureFormat enum.
namespace UnityEngine
{
    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Default = 7
    }
}
