// Places of the item storage.
public class BagDepot
{
    // First slot of each place; the bag follows the 20 equipment slots.
    public enum PackLocType
    {
        PACKLOC_EQUIP = 0,
        PACKLOC_BACK = 20,
    }
}
