// Stand-in for the Unity engine: Animation, the legacy animation player. Clips are art and art is missing,
// so an Animation here holds no clips: a clip is never found and nothing plays.
using System.Collections;

namespace UnityEngine
{
    public sealed class Animation : Behaviour, IEnumerable
    {
        public AnimationCullingType cullingType { get; set; }

        public AnimationState this[string name] { get { return null; } }

        public AnimationClip GetClip(string name) { return null; }
        public bool IsPlaying(string name) { return false; }
        public void Play() { }
        public bool Play(string animation) { return false; }
        public bool Play(string animation, PlayMode mode) { return false; }
        public void CrossFade(string animation, float fadeLength) { }
        public void CrossFade(string animation, float fadeLength, PlayMode mode) { }
        public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue) { return null; }
        public void Stop() { }
        public void Stop(string name) { }
        public IEnumerator GetEnumerator() { return new AnimationState[0].GetEnumerator(); }
    }
}
