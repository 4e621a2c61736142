/*
 * Drag handler for team member cells. Dropping onto another TeamMemberDragItem swaps the original
 * item and the target between their parents and local positions and updates both cached mParent
 * values. It resets the target's mTouchID from whether its slot holds Data, marks both parents
 * changed, and refreshes the fighting totals of the enclosing TeamChangeSlot rows. The dragged
 * object itself is destroyed on every release where originItem is set.
 */
using UnityEngine;

public class TeamMemberDragItem : UIDragDropItem
{
    protected override void OnDragDropRelease(GameObject surface)
    {
        if (originItem == null)
            return;

        // Unity's bool conversion treats a missing or destroyed surface as false.
        var dragItem = surface ? surface.GetComponent<TeamMemberDragItem>() : null;

        if (dragItem != null)
        {
            Vector3 pos = originItem.mTrans.localPosition;
            originItem.mTrans.parent = dragItem.mParent;
            originItem.mTrans.localPosition = dragItem.mTrans.localPosition;
            dragItem.mTrans.parent = originItem.mParent;
            dragItem.mTrans.localPosition = pos;

            // The cached parents must follow the new transforms, or later drags would still use
            // the old rows.
            originItem.mParent = originItem.mTrans.parent;
            dragItem.mParent = dragItem.mTrans.parent;

            dragItem.mTouchID = int.MaxValue;

            var slot = surface.GetComponent<TeamMemberChangeSlot>();

            if (slot != null && slot.Data != null)
            {
                dragItem.mTouchID = int.MinValue;
            }

            NGUITools.MarkParentAsChanged(originItem.gameObject);
            NGUITools.MarkParentAsChanged(surface);
                        
            var teamSlot1 = originItem.GetComponentInParent<TeamChangeSlot>();
            var teamSlot2 = dragItem.GetComponentInParent<TeamChangeSlot>();

            if (teamSlot1 != null)
            {
                teamSlot1.RefreshFighting();
            }
            // Both rows are refreshed because a swap across teams changes two totals; within one
            // row, that row is refreshed twice.
            if(teamSlot2 != null)
            {
                teamSlot2.RefreshFighting();
            }
        }

        NGUITools.Destroy(gameObject);
    }
}
