/*
 * Shows one picked-up item in a grid slot: on each reset it reads the slot's data as a pickup
 * record and, when present, fills in the name, count, quality frame and icon from its item id
 * through DataManager.
 */
using UnityEngine;
using ZalleVik;

public class PickupItemSlot : UIItemSlot
{
    public UILabel lbl_name;

    public UILabel lbl_count;

    public UISprite spr_quality;

    public UISprite spr_icon;

    public ItemHandler.PickupItem pickupitem = new ItemHandler.PickupItem();

    protected override void OnReset()
    {
        base.OnReset();
        this.pickupitem = this.GetItemData<ItemHandler.PickupItem>();
        if (this.pickupitem != null)
        {
            this.lbl_name.text = DataManager.GetItemName(pickupitem.itemid);
            this.lbl_count.text = pickupitem.count.ToString();
            DataManager.GetItemQualitySprite(pickupitem.itemid, spr_quality);
            DataManager.GetItemIconPath(pickupitem.itemid, spr_icon);
        }
    }
}
