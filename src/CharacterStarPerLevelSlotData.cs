/*
 * Item data for one star-level slot: part, level, percent, and the current and next star.
 */
using ZalleVik;

public class CharacterStarPerLevelSlotData : UIItemData
{
    public uint partId;
    public int levelid;
    public int currentPercent;
    public CharacterStarEquip currecntStar;
    public CharacterStarEquip nextStar;
}
