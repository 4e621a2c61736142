// Stand-in for NGUI: UICenterOnChild, which springs the scroll view so that a chosen child sits in the middle of its panel.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
    public float springStrength = 8f;
    public SpringPanel.OnFinished onFinished;
    public GameObject lastCell;

    public void CenterOn(Transform target)
    {
        if (target == null) return;
        lastCell = target.gameObject;
        UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
        if (panel == null)
        {
            if (onFinished != null) onFinished();
            return;
        }
        Transform panelTrans = panel.cachedTransform;
        Vector3[] corners = panel.worldCorners;
        Vector3 center = panelTrans.InverseTransformPoint((corners[0] + corners[2]) * 0.5f);
        Vector3 offset = panelTrans.InverseTransformPoint(target.position) - center;
        offset.z = 0f;
        SpringPanel.Begin(panel.cachedGameObject, panelTrans.localPosition - offset, springStrength).onFinished = onFinished;
    }
}
