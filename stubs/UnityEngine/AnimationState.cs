// Stand-in for the Unity engine: AnimationState, the play state of one clip in an Animation.
namespace UnityEngine
{
    public sealed class AnimationState
    {
        internal AnimationState() { }

        public string name { get; set; }
        public float speed { get; set; } = 1f;
        public float normalizedTime { get; set; }
    }
}
