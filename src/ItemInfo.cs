// Item settings shown in the item tip.
public class ItemInfo
{
    // Bind types of an item (Item.GetBindType); only 3 counts as bound.
    public enum BIND_TYPE
    {
        BIND_NONE = 0,
        BIND_WHEN_PICKUP = 1,
        BIND_WHEN_EQUIP = 2,
        BIND_BOUND = 3,
    }
}
