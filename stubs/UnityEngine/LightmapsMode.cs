// Stand-in for the Unity engine: the LightmapsMode enum.
namespace UnityEngine
{
    public enum LightmapsMode
    {
        NonDirectional = 0,
        CombinedDirectional = 1
    }
}
