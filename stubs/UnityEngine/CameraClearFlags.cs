// Stand-in for the Unity engine: the CameraClearFlags enum.
namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        Color = 2,
        SolidColor = 2,
        Depth = 3
    }
}
