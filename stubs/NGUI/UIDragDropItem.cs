// Stand-in for NGUI: UIDragDropItem, an object the player drags and drops (UICamera.DragDrop). The dragged object is a
// copy of the item (originItem points back at the item) that is destroyed on release, or the item itself, which is
// then moved into the UIDragDropContainer it was dropped on.
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
    public bool cloneOnDrag = true;
    public UIDragDropItem originItem;
    public Transform mTrans;
    public Transform mParent;
    public int mTouchID = int.MinValue;

    protected virtual void Start()
    {
        mTrans = transform;
        if (mParent == null) mParent = mTrans.parent;
    }

    protected virtual void OnDragStart()
    {
        if (!enabled || mTouchID != int.MinValue) return;
        if (mTrans == null) Start();
        if (cloneOnDrag)
        {
            GameObject clone = NGUITools.AddChild(mParent != null ? mParent.gameObject : null, gameObject);
            clone.transform.localPosition = mTrans.localPosition;
            UIDragDropItem item = clone.GetComponent<UIDragDropItem>();
            item.cloneOnDrag = true;
            item.originItem = this;
            item.mTrans = clone.transform;
            item.mParent = mParent;
            if (UICamera.currentTouch != null) UICamera.currentTouch.dragged = clone;
            item.mTouchID = 0;
            item.OnDragDropStart();
        }
        else
        {
            mTouchID = 0;
            OnDragDropStart();
        }
    }

    protected virtual void OnDragDropStart() { }

    protected virtual void OnDrag(Vector2 delta)
    {
        if (!enabled || mTouchID == int.MinValue) return;
        mTrans.localPosition += new Vector3(delta.x, delta.y, 0f);
    }

    protected virtual void OnDragEnd()
    {
        if (!enabled || mTouchID == int.MinValue) return;
        OnDragDropRelease(UICamera.hoveredObject);
    }

    protected virtual void OnDragDropRelease(GameObject surface)
    {
        if (originItem != null)
        {
            NGUITools.Destroy(gameObject);
            return;
        }
        mTouchID = int.MinValue;
        UIDragDropContainer container = surface != null ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;
        if (container != null) mParent = container.reparentTarget != null ? container.reparentTarget : container.transform;
        mTrans.SetParent(mParent, true);
        UIGrid grid = mParent != null ? mParent.GetComponent<UIGrid>() : null;
        if (grid != null) grid.Reposition();
        NGUITools.MarkParentAsChanged(gameObject);
    }
}
