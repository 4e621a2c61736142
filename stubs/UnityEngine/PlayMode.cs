// Stand-in for the Unity engine: the PlayMode enum.
namespace UnityEngine
{
    public enum PlayMode
    {
        StopAll = 4
    }
}
