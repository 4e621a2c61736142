/*
 * Tab entry in the area map; it shows the entry's iconName as the sprite and name as the label.
 */
using ZalleVik;
using UnityEngine;
public class AreaMapNpcTypeSlot : UIItemSlot
{
    public UISprite npcTypeIcon;
    public UILabel npcTypeName;
    protected override void OnReset()
    {
        base.OnReset();
        NpcMapData itemData = this.GetItemData<NpcMapData>();
        this.npcTypeIcon.spriteName = itemData.iconName;
        this.npcTypeName.text = itemData.name;
    }
}
