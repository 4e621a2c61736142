// Stand-in for NGUI: UIButton. A click on its object (UICamera.Click) calls its onClick delegates while it is enabled.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();
    [SerializeField] bool mIsEnabled = true;

    public bool isEnabled { get { return enabled && mIsEnabled; } set { mIsEnabled = value; } }

    protected virtual void OnClick()
    {
        if (!isEnabled) return;
        UIButton previous = current;
        current = this;
        try
        {
            EventDelegate.Execute(onClick);
        }
        finally
        {
            current = previous;
        }
    }
}
