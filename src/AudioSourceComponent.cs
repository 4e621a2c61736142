/*
 * Plays named sounds on the required AudioSource in response to animation events from an
 * AnimationComponent on the same object. Awake turns off playOnAwake and subscribes. An event
 * raised while "idle" or "run" is the current clip plays the AudioClip of the same name.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioSourceComponent : MonoBehaviour {
    public AudioClip[] AudioClips;
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// The first clip whose name matches is played; an unmatched name plays nothing.
    /// </summary>
    public void Play(string audioName)
    {
        foreach (AudioClip a in AudioClips)
        {
            if (a.name == audioName)
            {
                this.GetComponent<AudioSource>().clip = a;
                this.GetComponent<AudioSource>().Play();
                return;
            }
        }
    }

    void Awake()
    {
        this.GetComponent<AudioSource>().playOnAwake = false;
        AnimationComponent ac = this.gameObject.GetComponent<AnimationComponent>();
        if(ac != null)
        {
            ac.OnAnimEvent += this.OnAnimEvent;
        }
    }

    void OnDestroy()
    {
        
    }

    private void OnAnimEvent (GameObject sender, string curAnim, string eventName)
    {
        switch (curAnim)
        {
            case "idle":
                Play("idle");
                break;
            case "run":
                Play("run");
                break;
            default:
                break; 
        }

    }
}
