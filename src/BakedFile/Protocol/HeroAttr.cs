namespace BakedFile.Protocol
{
    // The hero's base attributes, numbered as the attribute ids of UnitDef.FIGHT_ATTRIBUTES.
    public enum HeroAttr
    {
        HA_STR = 0,
        HA_DEX = 1,
        HA_INT = 2,
    }
}
