// Stand-in for NGUI: UITweener, the base of the tweens. While enabled it moves its factor from 0 to 1 over duration
// seconds of frame time (after delay), applies the value for it, and at the end (style Once) applies the final value,
// disables itself and calls onFinished and eventReceiver's callWhenFinished. Loop starts again; PingPong turns back.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }

    public static UITweener current;

    public Style style = Style.Once;
    public float delay;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    public GameObject eventReceiver;
    public string callWhenFinished;

    float mFactor;
    float mDirection = 1f;
    float mDelayLeft;
    bool mStarted;

    public float tweenFactor { get { return mFactor; } set { mFactor = Mathf.Clamp01(value); } }

    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        comp.mStarted = false;
        comp.mFactor = 0f;
        comp.mDirection = 1f;
        comp.duration = duration;
        comp.style = Style.Once;
        comp.eventReceiver = null;
        comp.callWhenFinished = null;
        comp.enabled = true;
        return comp;
    }

    protected virtual void Update()
    {
        // This is always scaled frame time, while NGUI's tweens use unscaled time by default
        // (ignoreTimeScale).
        float dt = Time.deltaTime;
        if (!mStarted)
        {
            mStarted = true;
            mDelayLeft = delay;
        }
        if (mDelayLeft > 0f)
        {
            mDelayLeft -= dt;
            if (mDelayLeft > 0f) return;
            dt = -mDelayLeft;
            mDelayLeft = 0f;
        }

        mFactor += duration > 0f ? mDirection * dt / duration : mDirection;
        bool finished = false;
        if (style == Style.Once)
        {
            finished = mDirection > 0f ? mFactor >= 1f : mFactor <= 0f;
            mFactor = Mathf.Clamp01(mFactor);
        }
        else if (style == Style.Loop)
        {
            mFactor -= Mathf.Floor(mFactor);
        }
        else
        {
            while (mFactor > 1f || mFactor < 0f)
            {
                mFactor = mFactor > 1f ? 2f - mFactor : -mFactor;
                mDirection = -mDirection;
            }
        }

        Sample(mFactor, finished);
        if (!finished) return;
        enabled = false;
        UITweener previous = current;
        current = this;
        try
        {
            EventDelegate.Execute(onFinished);
            if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
            {
                eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
            }
        }
        finally
        {
            current = previous;
        }
    }

    public void Sample(float factor, bool isFinished)
    {
        // The factor reaches OnUpdate only clamped, while NGUI's Sample first runs it through its
        // easing method and animationCurve.
        OnUpdate(Mathf.Clamp01(factor), isFinished);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    public void Play(bool forward)
    {
        mDirection = forward ? 1f : -1f;
        mStarted = false;
        enabled = true;
    }

    public void PlayForward() { Play(true); }

    public void PlayReverse() { Play(false); }

    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = mDirection < 0f ? 1f : 0f;
        Sample(mFactor, false);
    }

    public void ForceRestart()
    {
        mDirection = 1f;
        ResetToBeginning();
        enabled = true;
    }
}
