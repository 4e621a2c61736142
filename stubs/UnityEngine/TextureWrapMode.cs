// Stand-in for the Unity engine: the TextureWrapMode enum.
namespace UnityEngine
{
    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1
    }
}
