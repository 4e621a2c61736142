// Stand-in for the Unity engine: RenderSettings; keeps what is set.
namespace UnityEngine
{
    public static class RenderSettings
    {
        public static bool fog { get; set; }
    }
}
