// Stand-in for the Unity engine: AnimationClip, a placeholder with a name, length and wrap mode.
namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        public WrapMode wrapMode { get; set; }
        public float length { get; set; }
    }
}
