/*
 * Base class for grid row data, carrying a 64-bit guid.
 */
namespace ZalleVik
{
    public class UIItemData
    {
        public ulong guid;
    }
}
