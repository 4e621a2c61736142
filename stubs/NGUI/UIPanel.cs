// Stand-in for NGUI: UIPanel, the area a group of widgets is drawn and clipped in. It keeps alpha, depth and the clip
// region; nothing is drawn.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public bool widgetsAreStatic;
    [SerializeField] float mAlpha = 1f;
    [SerializeField] int mDepth;
    [SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
    [SerializeField] Vector2 mClipOffset = Vector2.zero;
    [SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);

    public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
    public int depth { get { return mDepth; } set { mDepth = value; } }
    public UIDrawCall.Clipping clipping { get { return mClipping; } set { mClipping = value; } }
    public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }
    public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }
    public GameObject cachedGameObject { get { return gameObject; } }
    public Transform cachedTransform { get { return transform; } }

    public Vector4 finalClipRegion
    {
        get
        {
            if (mClipping == UIDrawCall.Clipping.None) return new Vector4(0f, 0f, Screen.width, Screen.height);
            return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w);
        }
    }

    public Vector3[] worldCorners
    {
        get
        {
            Vector4 r = finalClipRegion;
            float x0 = r.x - r.z * 0.5f, y0 = r.y - r.w * 0.5f, x1 = x0 + r.z, y1 = y0 + r.w;
            return new Vector3[] {
                transform.TransformPoint(x0, y0, 0f), transform.TransformPoint(x0, y1, 0f),
                transform.TransformPoint(x1, y1, 0f), transform.TransformPoint(x1, y0, 0f) };
        }
    }

    public Vector2 GetViewSize()
    {
        Vector4 r = finalClipRegion;
        return new Vector2(r.z, r.w);
    }

    /// <summary>
    /// Refresh does nothing in this stub, unlike NGUI, where it makes the panel rebuild its draw
    /// calls.
    /// </summary>
    public void Refresh() { }
}
