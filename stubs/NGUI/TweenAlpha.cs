// Stand-in for NGUI: TweenAlpha, a tween of the alpha of the object's panel, or of its widget (or first widget below).
using UnityEngine;

/// <summary>
/// Only a UIPanel or UIWidget fades here; NGUI's TweenAlpha can also fade a SpriteRenderer or a
/// renderer's material, which this stub ignores, keeping mAlpha.
/// </summary>
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    float mAlpha = 1f;

    public float value
    {
        get
        {
            UIPanel panel = GetComponent<UIPanel>();
            if (panel != null) return panel.alpha;
            UIWidget widget = Widget();
            return widget != null ? widget.alpha : mAlpha;
        }
        set
        {
            mAlpha = value;
            UIPanel panel = GetComponent<UIPanel>();
            UIWidget widget = panel == null ? Widget() : null;
            if (panel != null) panel.alpha = value;
            else if (widget != null) widget.alpha = value;
        }
    }

    UIWidget Widget()
    {
        UIWidget widget = GetComponent<UIWidget>();
        return widget != null ? widget : GetComponentInChildren<UIWidget>();
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Mathf.Lerp(from, to, factor);
    }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha comp = UITweener.Begin<TweenAlpha>(go, duration);
        comp.from = comp.value;
        comp.to = alpha;
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}
