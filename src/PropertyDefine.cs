// Attribute ids the listeners test: money and pet values of the hero's own array, looks (EQUIPMENT, HAIR, BODY) of the unit array; the same field has the same index in every field set, so GOLD and ePropertySilver, DIAMOND and ePropertyGold, BIND_DIAMOND and ePropertyBindGold are one field each.
public enum PropertyDefine
{
    VALUE_PET = 84,
    VALUE_PETSPELL = 85,
    VALUE_PETSPELLARR = 86,
    VALUE_PETSPELLLIST = 87,
    GOLD = 73,
    DIAMOND = 72,
    BIND_DIAMOND = 74,
    EQUIPMENT = 17,
    HAIR = 26,
    BODY = 27,
    ePropertySilver = 73,
    ePropertyBindGold = 74,
    ePropertyGold = 72,
    eGangContribute = 88,
    eArenaCurrency = 89,
    eDemonScore = 90,
}
