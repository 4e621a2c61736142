// Stand-in for the Unity engine: Font, a blank placeholder.
namespace UnityEngine
{
    public sealed class Font : Object
    {
    }
}
