// Stand-in for NGUI: UIStretch, which sizes a widget. FitVideo (this project's style) fits the widget to the video's
// aspect ratio within its current size.
using UnityEngine;

public class UIStretch : MonoBehaviour
{
    public enum Style { None, Horizontal, Vertical, Both, BasedOnHeight, FillKeepingRatio, FitInternalKeepingRatio, FitVideo }

    public Style style = Style.None;
    public Vector2 videoSize;

    public void MustUpdate()
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (style != Style.FitVideo || widget == null || videoSize.x <= 0f || videoSize.y <= 0f) return;
        float scale = Mathf.Min(widget.width / videoSize.x, widget.height / videoSize.y);
        widget.SetDimensions(Mathf.RoundToInt(videoSize.x * scale), Mathf.RoundToInt(videoSize.y * scale));
    }
}
