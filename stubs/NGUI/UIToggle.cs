// Stand-in for NGUI: UIToggle, a check box. A click flips its value; a change of value calls its onChange delegates.
// Toggles that share a group number other than 0 act as radio buttons: turning one on turns the others off, and a
// click cannot turn the one that is on off unless optionCanBeNone is set.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    public static UIToggle current;
    static readonly List<UIToggle> s_Enabled = new List<UIToggle>();

    public int group;
    public bool optionCanBeNone;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] bool mIsActive;

    public bool value
    {
        get { return mIsActive; }
        set
        {
            if (mIsActive == value) return;
            mIsActive = value;
            if (value && group != 0)
            {
                foreach (UIToggle other in s_Enabled.ToArray())
                {
                    if (other != this && other.group == group) other.value = false;
                }
            }
            UIToggle previous = current;
            current = this;
            try
            {
                EventDelegate.Execute(onChange);
            }
            finally
            {
                current = previous;
            }
        }
    }

    protected virtual void OnEnable() { s_Enabled.Add(this); }

    protected virtual void OnDisable() { s_Enabled.Remove(this); }

    protected virtual void OnClick()
    {
        if (!enabled) return;
        if (mIsActive && group != 0 && !optionCanBeNone) return;
        value = !value;
    }
}
