// Item qualities; the numbers of ItemPrototype.ITEM_QUALITY.
public enum ITEM_QUALITY
{
    ITEM_QUALITY_GREEN = (int)ItemPrototype.ITEM_QUALITY.IQ_GREEN,
}
