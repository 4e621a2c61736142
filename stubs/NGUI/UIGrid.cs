// Stand-in for NGUI: UIGrid, which lays its children out in cells, in child order, maxPerLine to a line (0: one line).
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive = true;
    public bool repositionNow;
    public System.Comparison<Transform> onCustomSort;

    protected virtual void Start() { Reposition(); }

    protected virtual void Update()
    {
        if (!repositionNow) return;
        repositionNow = false;
        Reposition();
    }

    public void Reposition()
    {
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (!hideInactive || child.gameObject.activeSelf) children.Add(child);
        }
        // NGUI's UIGrid uses onCustomSort only under its Custom sorting mode; this stub has no
        // mode and sorts by it whenever it is set.
        if (onCustomSort != null) children.Sort(onCustomSort);
        for (int i = 0; i < children.Count; i++)
        {
            int line = maxPerLine > 0 ? i / maxPerLine : 0;
            int place = maxPerLine > 0 ? i % maxPerLine : i;
            int column = arrangement == Arrangement.Horizontal ? place : line;
            int row = arrangement == Arrangement.Horizontal ? line : place;
            float z = children[i].localPosition.z;
            children[i].localPosition = new Vector3(column * cellWidth, -row * cellHeight, z);
        }
    }
}
