// Stand-in for NGUI: UIScrollView, the scrolled content of a clipped panel (on the same object). It keeps where it was scrolled to; its
// bounds are those of the widgets under it.
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
    public UIProgressBar verticalScrollBar;
    [SerializeField] Vector2 mDragAmount;
    [SerializeField] int mDragIndex;

    public UIPanel panel { get { return GetComponent<UIPanel>(); } }

    public Bounds bounds { get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform); } }

    public void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        mDragAmount = new Vector2(Mathf.Clamp01(x), Mathf.Clamp01(y));
        if (updateScrollbars && verticalScrollBar != null) verticalScrollBar.value = mDragAmount.y;
    }

    public void SetDragAmount(float index)
    {
        mDragIndex = Mathf.Max(0, Mathf.RoundToInt(index));
    }

    public void ResetPosition()
    {
        mDragAmount = Vector2.zero;
        mDragIndex = 0;
    }

    public void CalculateEnable() { }

    public bool RestrictWithinBounds(bool instant)
    {
        return false;
    }
}
