/*
 * Data item that pairs a player name with an item id for one gacha record row.
 */
using ZalleVik;

public class GachaRecord : UIItemData
{
    public string name;
    public uint itemid;
}
