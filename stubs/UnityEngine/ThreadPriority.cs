// Stand-in for the Unity engine: the ThreadPriority enum.
namespace UnityEngine
{
    public enum ThreadPriority
    {
        Normal = 2,
        High = 4
    }
}
