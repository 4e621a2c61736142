// Indexes of the hero's own value array (Hero.selfValueMaskObject) that attribute-change listeners test; the same field has the same index in every field set.
public enum AttributeCode
{
    eAttributeSilver = 73,
    eAttributeBindSilver = 92,
    eAttributeGold = 72,
    eAttributeMarvelSoul = 99,
}
