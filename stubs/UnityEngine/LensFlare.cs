// Stand-in for the Unity engine: LensFlare; keeps its settings.
namespace UnityEngine
{
    public sealed class LensFlare : Behaviour
    {
        public float fadeSpeed { get; set; } = 3f;
    }
}
