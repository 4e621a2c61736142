// Stand-in for NGUI: TweenRotation, a tween of the object's local rotation, by its Euler angles.
using UnityEngine;

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Quaternion value { get { return transform.localRotation; } set { transform.localRotation = value; } }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Quaternion.Euler(from + (to - from) * factor);
    }

    public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
    {
        return Begin(go, duration, rot.eulerAngles);
    }

    public static TweenRotation Begin(GameObject go, float duration, Vector3 euler)
    {
        TweenRotation comp = UITweener.Begin<TweenRotation>(go, duration);
        comp.from = comp.value.eulerAngles;
        comp.to = euler;
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}
