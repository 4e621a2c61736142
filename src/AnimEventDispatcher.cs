/*
 * Receives named animation events on an object with an Animation component and passes each string
 * to EffectEventDelegate.ParseEvent. Handlers call back into this component for delayed shakes and
 * sounds and read the cached LocatableController.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class AnimEventDispatcher : MonoBehaviour
{
    public delegate void AnimEvent(string eventName);

    public AnimEvent OnEvent;

    public LocatableController loctableController;

    void Start()
    {
        // Passing true includes inactive objects; the first match is kept, and the field stays
        // null when none exists.
        var locatableController = this.gameObject.GetComponentsInParent<LocatableController>(true);
        if (locatableController.Length > 0)
        {
            this.loctableController = locatableController[0];
        }
    }

    void Event(string eventName)
    {
        PraseEvent(eventName);
    }

    public void OnDestroy()
    {
    }

    void PraseEvent(string eventName)
    {
        EffectEventDelegate.ParseEvent(this, eventName);
    }

    public void OpenSfxShakeScreen(float time, SShakeScreen shakeScreen)
    {
        // The delay runs as a coroutine on this component, so deactivating or destroying its
        // object first drops the pending call.
        StartCoroutine(DelayOpenSfxShakeScreen(time, shakeScreen));
    }

    public IEnumerator DelayOpenSfxShakeScreen(float time, SShakeScreen shakeScreen)
    {
        yield return new WaitForSeconds(time);
        EffectManager.Instance.OpenSfxShakeScreen(shakeScreen);
    }

    public void StartParseSoundSfx(float time, string name, Vector3 pos)
    {
        StartCoroutine(DelayParseSoundSfx(time, name, pos));
    }

    public IEnumerator DelayParseSoundSfx(float time, string name, Vector3 pos)
    {
        yield return new WaitForSeconds(time);
        AudioController.Play(name, pos);
    }
};
