/*
 * Displays an ItemBlueprintBook entry's item as a quality frame, icon and name tinted by quality.
 */
using UnityEngine;
using ZalleVik;

public class ItemGetSlot : UIItemSlot
{
    public UISprite itemQuality;
    public UISprite itemIcon;
    public UILabel itemName;
    ItemBlueprintBook item;
    protected override void OnReset()
    {
        base.OnReset();
        item = GetItemData<ItemBlueprintBook>();
        // Non-blueprint data leaves the widgets as they were.
        if (item == null)
            return;
        DataManager.GetItemQualitySprite(item.itemid, itemQuality);
        DataManager.GetItemIconPath(item.itemid, itemIcon);
        itemName.text = DataManager.GetItemName(item.itemid);
        itemName.color = DataManager.GetItemQualityTextColor(DataManager.GetItemQuality(item.itemid));
    }
	
}
