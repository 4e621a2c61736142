// Stand-in for the Unity engine: AudioClip, a blank placeholder.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
    }
}
