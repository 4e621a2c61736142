// Stand-in for the Unity engine: the WrapMode enum.
namespace UnityEngine
{
    public enum WrapMode
    {
        Once = 1,
        Loop = 2,
        Default = 0,
        ClampForever = 8
    }
}
