// Stand-in for the Unity engine: the AnimationCullingType enum.
namespace UnityEngine
{
    public enum AnimationCullingType
    {
        AlwaysAnimate = 0,
        BasedOnRenderers = 1
    }
}
