using ZalleVik;

// One slot of the gang bank: the item, its count, who put it in and its price.
public class GangItem : UIItemData
{
    public const int MAX_GANG_ITEMS = 45;

    public uint slotId;
    public uint itemId;
    public uint itemNum;
    public uint playerId;
    public uint price;
    public string playerName;
}
