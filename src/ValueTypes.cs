// Indexes of the hero's own value array (Hero.selfValueMaskObject) that attribute-change listeners test; the same field has the same index in every field set.
public enum ValueTypes
{
    eCurCultivateLevel = 102,
    ATTR_MKK = 103,
    ATTR_WDH = 104,
    ATTR_MSW = 105,
    ATTR_BPSJ = 106,
    eI32Money = 73,
    eCurLifeTimes = 107,
    eVipLevel = 75,
    eLevel = 7,
}
