// Stand-in for the Unity engine: AnimatorStateInfo; nothing plays, so the time stays at the start.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public float normalizedTime { get { return 0f; } }
    }
}
