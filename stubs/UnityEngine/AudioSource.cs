// Stand-in for the Unity engine: AudioSource. It keeps its settings and plays no sound.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool playOnAwake { get; set; } = true;

        public void Play() { }
    }
}
