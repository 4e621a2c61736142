/*
 * Pairs a Unity AudioSource with the volume it started at, default 1.
 */
using UnityEngine;

public class SceneAudioSource
{
    public AudioSource m_src;
    public float OriginalVolume = 1f;
}
