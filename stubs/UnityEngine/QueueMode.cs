// Stand-in for the Unity engine: the QueueMode enum.
namespace UnityEngine
{
    public enum QueueMode
    {
        CompleteOthers = 0
    }
}
