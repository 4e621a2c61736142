// Stand-in for the Unity engine: AudioListener; hears nothing.
namespace UnityEngine
{
    public sealed class AudioListener : Behaviour
    {
    }
}
