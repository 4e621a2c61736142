/*
 * Plays sound effects and one music track through cached AudioSources, one per clip name loaded
 * from Resources, with a volume multiplier per category. GetSource builds a source on first use
 * and reuses it after that, and Play sets its volume from the Sfx category. PlayMusic keeps a
 * single looping source whose volume follows the music category. PauseAll, UnPauseAll, Stop and
 * IsPlaying act on the cached sources, while DisableAudio only blocks new Play and PlayMusic
 * calls.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioController : SingletonMonoBehaviour<AudioController>
{
    public const string MusicCategory = "Immediate Music ";
    public const string SfxCategory = "Sfx";

    public bool DisableAudio = false;

    /// <summary>
    /// A category that was never set reads as 1 in CategoryVolume.
    /// </summary>
    private Dictionary<string, float> m_CategoryVolumes = new Dictionary<string, float>();
    /// <summary>
    /// Keyed by clip name. An entry whose object was destroyed compares equal to null under Unity's
    /// rules, and GetSource rebuilds it.
    /// </summary>
    private Dictionary<string, AudioSource> m_Sources = new Dictionary<string, AudioSource>();
    private AudioSource m_Music;
    private string m_MusicName = string.Empty;

    private AudioSource GetSource(string name, Transform parent)
    {
        AudioSource source;
        // The null test catches sources destroyed with their scene, such as those made by the
        // positional Play.
        if (!m_Sources.TryGetValue(name, out source) || source == null)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent;
            source = go.AddComponent<AudioSource>();
            source.playOnAwake = false;
            // The clip name doubles as the Resources path and as the object's name.
            source.clip = Resources.Load<AudioClip>(name);
            // Loop is fixed when the source is made, so an environment sound also loops on every
            // later play.
            source.loop = IsEnvironmentSound(name);
            m_Sources[name] = source;
        }
        return source;
    }

    private float CategoryVolume(string category)
    {
        float volume;
        return m_CategoryVolumes.TryGetValue(category, out volume) ? volume : 1f;
    }

    public static void Play(string name)
    {
        Play(name, 1f);
    }

    public static void Play(string name, float volume)
    {
        if (string.IsNullOrEmpty(name) || Instance.DisableAudio)
        {
            return;
        }
        AudioSource source = Instance.GetSource(name, Instance.transform);
        // The requested volume is scaled by the Sfx category: 0.5 with Sfx at 0.8 plays at 0.4.
        source.volume = volume * Instance.CategoryVolume(SfxCategory);
        source.Play();
    }

    public static void Play(string name, Vector3 position)
    {
        if (string.IsNullOrEmpty(name) || Instance.DisableAudio)
        {
            return;
        }
        // A sound at a place in the map is made in the map's scene, and goes when the scene does.
        AudioSource source = Instance.GetSource(name, null);
        source.transform.position = position;
        // This overload takes no volume, so it plays at the Sfx category volume alone.
        source.volume = Instance.CategoryVolume(SfxCategory);
        source.Play();
    }

    // A map's environment sound (resource_sound_info) plays on until it is stopped.
    private static bool IsEnvironmentSound(string name)
    {
        // A linear scan of the table, run only when a source is first made. The name is compared
        // with the file name, without its extension, of each environment entry's path.
        foreach (ResourceSoundInfo info in ResourceSoundInfo.mTemplateList.Values)
        {
            if (info.type == (uint)ResourceSoundInfo.SOUND_TYPE.SOUND_TYPE_ENVIRONMENT && System.IO.Path.GetFileNameWithoutExtension(info.path) == name)
            {
                return true;
            }
        }
        return false;
    }

    public static void Stop(string name)
    {
        AudioSource source;
        if (!string.IsNullOrEmpty(name) && Instance.m_Sources.TryGetValue(name, out source) && source != null)
        {
            source.Stop();
        }
    }

    public static bool IsPlaying(string name)
    {
        AudioSource source;
        return !string.IsNullOrEmpty(name) && Instance.m_Sources.TryGetValue(name, out source) && source != null && source.isPlaying;
    }

    public static void PauseAll()
    {
        foreach (AudioSource source in Instance.m_Sources.Values)
        {
            if (source != null)
            {
                source.Pause();
            }
        }
        if (Instance.m_Music != null)
        {
            Instance.m_Music.Pause();
        }
    }

    public static void UnPauseAll()
    {
        foreach (AudioSource source in Instance.m_Sources.Values)
        {
            if (source != null)
            {
                source.UnPause();
            }
        }
        if (Instance.m_Music != null)
        {
            Instance.m_Music.UnPause();
        }
    }

    public static void PlayMusic(string name)
    {
        if (string.IsNullOrEmpty(name) || Instance.DisableAudio)
        {
            return;
        }
        if (Instance.m_Music == null)
        {
            GameObject go = new GameObject("Music");
            go.transform.parent = Instance.transform;
            Instance.m_Music = go.AddComponent<AudioSource>();
            Instance.m_Music.playOnAwake = false;
            Instance.m_Music.loop = true;
        }
        Instance.m_MusicName = name;
        Instance.m_Music.clip = Resources.Load<AudioClip>(name);
        Instance.m_Music.volume = Instance.CategoryVolume(MusicCategory);
        Instance.m_Music.Play();
    }

    public static void ResumeMusic()
    {
        // Plays again only if PlayMusic has set a name and the track is not already playing.
        if (Instance.m_Music != null && !string.IsNullOrEmpty(Instance.m_MusicName) && !Instance.m_Music.isPlaying)
        {
            Instance.m_Music.Play();
        }
    }

    public static void SetCategoryVolume(string category, float volume)
    {
        Instance.m_CategoryVolumes[category] = volume;
        // Live music volume is updated at once, while sound effect sources pick up a new Sfx
        // volume on their next Play.
        if (category == MusicCategory && Instance.m_Music != null)
        {
            Instance.m_Music.volume = volume;
        }
    }

    public static float GetCategoryVolume(string category)
    {
        return Instance.CategoryVolume(category);
    }
}
