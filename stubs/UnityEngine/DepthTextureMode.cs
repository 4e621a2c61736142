// Stand-in for the Unity engine: the DepthTextureMode enum.
namespace UnityEngine
{
    public enum DepthTextureMode
    {
        None = 0
    }
}
