// Indexes of the hero's own value array (Hero.selfValueMaskObject) that attribute-change listeners test; the same field has the same index in every field set.
public enum AttributeType
{
    atGold = 72,
    atSilver = 73,
    atBindGold = 74,
}
