// Stand-in for NGUI: UIWidget, the base of what NGUI draws. It keeps colour, size, depth and pivot; nothing is drawn.
// Its parent is the nearest widget or panel above it, else the object it hangs under.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth;
    public bool autoResizeBoxCollider;
    public Transform anchorTarget;
    public UIDrawCall drawCall;

    public Color color { get { return mColor; } set { mColor = value; } }
    public float alpha { get { return mColor.a; } set { mColor.a = value; } }
    public virtual int width { get { return mWidth; } set { mWidth = Mathf.Max(value, 0); } }
    public virtual int height { get { return mHeight; } set { mHeight = Mathf.Max(value, 0); } }
    public int depth { get { return mDepth; } set { mDepth = value; } }
    public Pivot pivot { get { return mPivot; } set { mPivot = value; } }

    public Component parent
    {
        get
        {
            Transform p = transform.parent;
            for (Transform t = p; t != null; t = t.parent)
            {
                UIWidget w = t.GetComponent<UIWidget>();
                if (w != null) return w;
                UIPanel panel = t.GetComponent<UIPanel>();
                if (panel != null) return panel;
            }
            return p;
        }
    }

    public Vector2 pivotOffset
    {
        get
        {
            int p = (int)mPivot;
            return new Vector2((p % 3) * 0.5f, 1f - (p / 3) * 0.5f);
        }
    }

    public Vector3[] localCorners
    {
        get
        {
            Vector2 po = pivotOffset;
            float x0 = -po.x * width, y0 = -po.y * height;
            float x1 = x0 + width, y1 = y0 + height;
            return new Vector3[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
        }
    }

    public Vector3[] worldCorners
    {
        get
        {
            Vector3[] corners = localCorners;
            for (int i = 0; i < 4; i++) corners[i] = transform.TransformPoint(corners[i]);
            return corners;
        }
    }

    public void SetDimensions(int w, int h)
    {
        width = w;
        height = h;
    }

    public virtual void MakePixelPerfect() { }

    /// <summary>
    /// Invalidate, SetDirty and StartRefreshAnchors have empty bodies here, while NGUI's mark the
    /// widget for redrawing or re-anchoring.
    /// </summary>
    public void Invalidate(bool includeChildren) { }

    public void SetDirty() { }

    /// <summary>
    /// This stub only stores the target, while NGUI's SetAnchor points the widget's side anchors at
    /// it.
    /// </summary>
    public void SetAnchor(Transform t) { anchorTarget = t; }

    public void StartRefreshAnchors() { }
}
