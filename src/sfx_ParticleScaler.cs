using UnityEngine;

// Scales the particle systems of an effect by particleScale (sizes and speeds), once, when the
// effect starts.
public class sfx_ParticleScaler : MonoBehaviour
{
    public float particleScale = 1f;

    void Start()
    {
        ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>(true);
        for (int i = 0; i < particles.Length; ++i)
        {
            particles[i].startSize *= particleScale;
            particles[i].startSpeed *= particleScale;
        }
    }
}
