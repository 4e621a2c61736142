// Stand-in for the Unity engine: ParticleSystem. It keeps its play state and emits nothing.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        bool m_Playing = true;

        public bool isStopped { get { return !m_Playing; } }
        public float playbackSpeed { get; set; } = 1f;
        public bool enableEmission { get; set; } = true;
        public float startSize { get; set; } = 1f;
        public float startSpeed { get; set; } = 5f;

        public void Play() { m_Playing = true; }
        public void Stop() { m_Playing = false; }
    }
}
