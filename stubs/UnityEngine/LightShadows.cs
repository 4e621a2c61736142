// Stand-in for the Unity engine: the LightShadows enum.
namespace UnityEngine
{
    public enum LightShadows
    {
        None = 0
    }
}
