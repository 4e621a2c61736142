/*
 * Bag grid cell that shows an Item's icon, quality frame, strengthen level and stack count
 * whenever the slot's data is reset.
 */
using UnityEngine;

public class ShowItemSlot : ZalleVik.UIItemSlot
{
    public UISprite itemIcon;
    public UISprite itemQualitySpr;
    public UILabel lblStrenth;
    public UILabel lblCount;

    [HideInInspector]
    public Item pitem;

    void Awake()
    {
        // Labels start blank before any item is assigned.
        if (lblStrenth != null)
        {
            lblStrenth.text = string.Empty;
        }

        if (lblCount != null)
        {
            lblCount.text = string.Empty;
        }
    }

    protected override void OnReset()
    {
        base.OnReset();
        pitem = this.GetItemData<Item>();

        if (pitem != null)
        {
            DataManager.GetIconPath(pitem.GetIconId(), itemIcon, true);
            DataManager.GetItemQualitySprite(pitem.GetItemId(), itemQualitySpr);

            if (lblStrenth != null)
            {
                // A strengthen level of 0 shows nothing, and level 3 shows '+3'.
                lblStrenth.text = pitem.GetEquipStrengthenLevel() == 0 ? string.Empty : "+" + pitem.GetEquipStrengthenLevel();
            }

            if (lblCount != null)
            {
                lblCount.text = pitem.GetOverlap().ToString();
            }
        }
    }
}
