/*
 * Turns an item's BoxCollider on or off by whether it sits vertically inside the soft-clipped area
 * of its parent UIPanel. Start finds the panel and the collider, converts the panel's clip region
 * to a world rectangle once, and schedules Clip every half second. Clip builds the collider's
 * world rectangle the same way and compares only the y edges.
 */
using UnityEngine;
// 自动删除boxCollider,控制滚动区域中的item的boxCollider是否可用
public class AutoBoxClider : MonoBehaviour
{
    private UIPanel m_targetPanel;
    public BoxCollider bc; // item的boxCollider
    private const float ClipInterval = 0.5f;

    private Vector4 clipArea;

    void Start()
    {
        // Any early return below leaves Clip unscheduled, so the collider keeps whatever enabled
        // state it had.
        m_targetPanel = GetComponentInParent<UIPanel>();
        if (m_targetPanel == null)
        {
            return;
        }

        if (m_targetPanel.clipping != UIDrawCall.Clipping.SoftClip)
        {
            return;
        }

        if (bc == null)
        {
            bc = GetComponent<BoxCollider>();
        }
        if (bc == null)
        {
            return;
        }

        // clipArea is computed only here, so every later Clip compares against the panel's world
        // rectangle as it stood at Start.
        clipArea = CalcClipArea();
        if (!IsInvoking("Clip"))
        {
            InvokeRepeating("Clip", 0f, ClipInterval); // ClipInterval:时间间隔
        }
    }

    Vector4 CalcBcArea()
    {
        Vector4 localRect = new Vector4(bc.center.x - bc.size.x / 2, bc.center.y - bc.size.y / 2, bc.center.x + bc.size.x / 2, bc.center.y + bc.size.y / 2);
        Vector3 worldMin = this.transform.TransformPoint(new Vector3(localRect.x, localRect.y));
        Vector3 worldMax = this.transform.TransformPoint(new Vector3(localRect.z, localRect.w));
        return new Vector4(worldMin.x, worldMin.y, worldMax.x, worldMax.y);
    }

    Vector4 CalcClipArea()
    {
        Vector4 finalClipRegion = m_targetPanel.finalClipRegion;
        // finalClipRegion holds center and size; e.g. center (0, 0) with size (400, 300) gives
        // local min (-200, -150) and max (200, 150), packed as (minX, minY, maxX, maxY).
        Vector4 localRect = new Vector4(finalClipRegion.x - finalClipRegion.z / 2f, finalClipRegion.y - finalClipRegion.w / 2f, finalClipRegion.x + finalClipRegion.z / 2f, finalClipRegion.y + finalClipRegion.w / 2f);
        Vector3 worldMin = m_targetPanel.transform.TransformPoint(new Vector3(localRect.x, localRect.y));
        Vector3 worldMax = m_targetPanel.transform.TransformPoint(new Vector3(localRect.z, localRect.w));
        return new Vector4(worldMin.x, worldMin.y, worldMax.x, worldMax.y);
    }

    void Clip()
    {
        Vector4 itemVector = CalcBcArea();
        // Ends are inclusive; a collider taller than the clip area that overhangs it at both top
        // and bottom matches neither test and is disabled.
        bool ver_valid = (itemVector.y >= clipArea.y && itemVector.y <= clipArea.w) || (itemVector.w >= clipArea.y && itemVector.w <= clipArea.w);
        if (!bc.enabled && ver_valid)
        {
            bc.enabled = true;
        }
        else if (bc.enabled && !ver_valid)
        {
            bc.enabled = false;
        }
    }

    void OnDestroy()
    {
        CancelInvoke("Clip");
    }
}
