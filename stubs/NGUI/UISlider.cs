// Stand-in for NGUI: UISlider, a progress bar the player drags. valueNotOnChange sets the value without calling onChange.

public class UISlider : UIProgressBar
{
    public float valueNotOnChange
    {
        get { return mValue; }
        set { OnValueChangeWithoutCallFunc(value); }
    }
}
