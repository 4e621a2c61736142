// Bounds of the backpack box, passed to ItemStorage.CheckAllNewEquip; 0 is that method's "no filter", so the whole backpack is checked.
public static class GLOBAL_CACHE_BOX
{
    public const uint BOX_CHARACTER_BACKPACK_BEGIN = 0;
    public const uint BOX_CHARACTER_BACKPACK_END = 0;
}
