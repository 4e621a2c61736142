/*
 * Rotates target about its local Y axis from pointer input. NGUI drag deltas turn it step by step,
 * while MouseDown, MouseMove and MouseUp set the angle as an offset from the value recorded at
 * press time.
 */
using UnityEngine;

public class PanelWithMouse : MonoBehaviour
{
    public Transform target;


    private bool m_mouseDown;
    private Vector3 m_downVec;

    private float initY;

    void OnDrag(Vector2 delta) {
        if (target) {
            Vector3 v = target.transform.localEulerAngles;
            v.y -= delta.x;

            target.transform.localEulerAngles = v;
        }
    }
    void MouseMove(Vector3 delta) {
        if (m_mouseDown && target) {
            Vector3 v = target.transform.localEulerAngles;
            // Each call replaces the previous angle instead of adding to it, because delta is
            // subtracted from the angle recorded at press time.
            v.y = initY - delta.x;

            target.transform.localEulerAngles = v;
        }
    }

    void MouseDown(Vector3 mousePos) {
        m_mouseDown = true;
        if (target) {
            initY = target.transform.localEulerAngles.y;
        }
    }

    void MouseUp(Vector3 mousePos) {
        m_mouseDown = false;
    }
}
