/*
 * Exposes a value from 0 to 1. Setting it clamps the value and applies it as the scroll view's
 * vertical drag amount.
 */
using UnityEngine;

public class UIScrollArrow : MonoBehaviour
{
    public UIScrollView scrollView;

    private float m_Value = 0f;

    public float value
    {
        get { return m_Value; }
        set
        {
            m_Value = Mathf.Clamp01(value);
            if (scrollView != null)
            {
                scrollView.SetDragAmount(0f, m_Value, false);
            }
        }
    }
}
