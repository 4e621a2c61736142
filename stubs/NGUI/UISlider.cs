// Stand-in for NGUI: UISlider, a progress bar the player drags. valueNotOnChange sets the value without calling onChange;
// value1 is the second bar of a two-layer slider.
using UnityEngine;

public class UISlider : UIProgressBar
{
    [SerializeField] float mValue1;

    public float valueNotOnChange
    {
        get { return mValue; }
        set { OnValueChangeWithoutCallFunc(value); }
    }

    public float value1 { get { return mValue1; } set { mValue1 = Mathf.Clamp01(value); } }
}
