// Indexes of the hero's own value array (Hero.selfValueMaskObject); the same field has the same index in every field set.
public enum valueMaskDef
{
    CDOBJ_FAST_MEDICINE = 5,
}
