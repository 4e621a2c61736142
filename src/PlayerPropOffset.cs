// Indexes of the hero's own value array (Hero.selfValueMaskObject) that attribute-change listeners test; the same field has the same index in every field set.
public enum PlayerPropOffset
{
    JEWEL = 72,
    MONEY = 73,
    GANG_DEVOTION = 88,
}
