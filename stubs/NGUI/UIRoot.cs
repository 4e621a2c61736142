// Stand-in for NGUI: UIRoot, the top of a UI tree, laid out in screen pixels (so one unit is one pixel). Every enabled root
// is in UIRoot.list.
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public static List<UIRoot> list = new List<UIRoot>();

    public float pixelSizeAdjustment { get { return 1f; } }

    protected virtual void OnEnable() { list.Add(this); }

    protected virtual void OnDisable() { list.Remove(this); }
}
