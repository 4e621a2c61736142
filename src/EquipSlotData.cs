/*
 * Grid item data for one equipment part: the equipped item, its current and next star level,
 * progress percentages and fighting value.
 */
using ZalleVik;

public class EquipSlotData : UIItemData
{
    public uint partId;
    public Item equipedItem;
    public CharacterStarEquip currenetStar;
    public CharacterStarEquip nextStarLevel;
    public int currentPercent;
    public int maxPercent;
    public int currentFighting;
}
