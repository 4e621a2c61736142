/*
 * Calls onPressListeners on press and again every interval seconds while the button is held: with
 * 0.2, a press at 1.0 fires at 1.0, 1.2, 1.4 and so on. Release stops the repeats. Timing uses
 * RealTime, not Time.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIRepeatButton : MonoBehaviour
{
    public float interval = 0.2f;
    public List<EventDelegate> onPressListeners = new List<EventDelegate>();

    private bool m_IsPressed = false;
    private float m_NextTime = 0f;

    void OnPress(bool isPressed)
    {
        m_IsPressed = isPressed;
        if (isPressed)
        {
            Fire();
            m_NextTime = RealTime.time + interval;
        }
    }

    void Update()
    {
        if (m_IsPressed && RealTime.time >= m_NextTime)
        {
            Fire();
            m_NextTime = RealTime.time + interval;
        }
    }

    private void Fire()
    {
        EventDelegate.Execute(onPressListeners);
    }
}
