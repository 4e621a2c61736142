// Stand-in for the Unity engine: RuntimeAnimatorController, a blank placeholder with no clips.
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get { return new AnimationClip[0]; } }
    }
}
