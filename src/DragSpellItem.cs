/*
 * Dropping this drag item on a SkillContainerSlot calls OnClickItem on the parent SkillItemSlot,
 * then on that slot, and destroys the dragged object. Any other drop uses the base release.
 */
using UnityEngine;

public class DragSpellItem : UIDragDropItem
{
    public GameObject prefab;
	
	protected override void OnDragDropRelease(GameObject surface)
    {
        if (surface != null)
        {
            SkillContainerSlot _surface = surface.GetComponent<SkillContainerSlot>();
            if (_surface != null)
            {
                GetComponentInParent<SkillItemSlot>().OnClickItem();
                _surface.OnClickItem();

                NGUITools.Destroy(this.gameObject);
                return;
            }
        }
        base.OnDragDropRelease(surface); 
    }
}
