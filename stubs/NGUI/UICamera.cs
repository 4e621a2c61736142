// Stand-in for NGUI: UICamera, which turns touches into messages sent to the object under the touch. Nothing is drawn
// or hit-tested here: the start and the tests name the object and call Click, Press, Submit or DragDrop, which send
// the same messages (OnPress, OnClick, OnDragStart, OnDrag, OnDragEnd, OnDrop) to it. An inactive object, or one whose
// collider is disabled, cannot be touched.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 pos;
        public Vector2 delta;
        public GameObject current;
        public GameObject pressed;
        public GameObject dragged;
    }

    public static MouseOrTouch currentTouch;
    public static GameObject hoveredObject;
    public static RaycastHit lastHit;

    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go != null && go.activeInHierarchy) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }

    public static bool CanTouch(GameObject go)
    {
        if (go == null || !go.activeInHierarchy) return false;
        Collider collider = go.GetComponent<Collider>();
        return collider == null || collider.enabled;
    }

    static MouseOrTouch StartTouch(GameObject go)
    {
        MouseOrTouch touch = new MouseOrTouch();
        touch.current = go;
        touch.pressed = go;
        touch.pos = go.transform.position;
        lastHit = new RaycastHit();
        lastHit.point = go.transform.position;
        currentTouch = touch;
        hoveredObject = go;
        return touch;
    }

    public static bool Press(GameObject go, bool isPressed)
    {
        if (!CanTouch(go)) return false;
        StartTouch(go);
        Notify(go, "OnPress", isPressed);
        currentTouch = null;
        return true;
    }

    public static bool Click(GameObject go)
    {
        return go != null && Click(go, go.transform.position);
    }

    public static bool Click(GameObject go, Vector3 worldPos)
    {
        if (!CanTouch(go)) return false;
        StartTouch(go);
        lastHit.point = worldPos;
        Notify(go, "OnPress", true);
        Notify(go, "OnPress", false);
        Notify(go, "OnClick", null);
        currentTouch = null;
        return true;
    }

    public static bool Submit(GameObject go)
    {
        UIInput input = CanTouch(go) ? go.GetComponentInChildren<UIInput>() : null;
        if (input == null) return false;
        input.Submit();
        return true;
    }

    public static bool DragDrop(GameObject go, GameObject surface)
    {
        if (!CanTouch(go)) return false;
        MouseOrTouch touch = StartTouch(go);
        touch.dragged = go;
        Notify(go, "OnPress", true);
        Notify(go, "OnDragStart", null);
        GameObject dragged = touch.dragged;
        hoveredObject = surface;
        touch.current = surface;
        if (surface != null)
        {
            touch.delta = (Vector2)(surface.transform.position - dragged.transform.position);
            touch.pos = surface.transform.position;
        }
        Notify(dragged, "OnDrag", touch.delta);
        Notify(dragged, "OnDragEnd", null);
        if (surface != null) Notify(surface, "OnDrop", dragged);
        Notify(go, "OnPress", false);
        currentTouch = null;
        return true;
    }
}
