// Stand-in for NGUI: UIInput, a text field. It keeps its value (shown by its label, if it has one), calls onChange
// when the value changes and onSubmit when it is submitted (UICamera.Submit).
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public static UIInput current;

    public UILabel label;
    public string defaultText = "";
    public int characterLimit;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    [SerializeField] string mValue = "";

    public string value
    {
        get { return mValue; }
        set
        {
            if (!SetValue(value)) return;
            UIInput previous = current;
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

    public void OnValueChangeWithoutCallFunc(string text)
    {
        SetValue(text);
    }

    bool SetValue(string text)
    {
        if (text == null) text = "";
        if (characterLimit > 0 && text.Length > characterLimit) text = text.Substring(0, characterLimit);
        if (label != null) label.text = string.IsNullOrEmpty(text) ? defaultText : text;
        if (mValue == text) return false;
        mValue = text;
        return true;
    }

    public void Submit()
    {
        if (!enabled) return;
        UIInput previous = current;
        current = this;
        try
        {
            EventDelegate.Execute(onSubmit);
        }
        finally
        {
            current = previous;
        }
    }
}
