// Stand-in for the Unity engine: AudioSource. It keeps its settings and play state and plays no sound. Clips
// are blank, so only a looping clip goes on playing once started.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        bool m_Playing;
        bool m_Paused;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool playOnAwake { get; set; } = true;
        public bool loop { get; set; }

        public bool isPlaying { get { return m_Playing && !m_Paused && loop && clip != null; } }

        public void Play()
        {
            m_Playing = true;
            m_Paused = false;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
        }

        public void Pause()
        {
            if (m_Playing) m_Paused = true;
        }

        public void UnPause() { m_Paused = false; }
    }
}
