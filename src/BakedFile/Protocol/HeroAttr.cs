namespace BakedFile.Protocol
{
    // The hero's base attributes, by the attribute id that a change of them reports.
    public enum HeroAttr
    {
        HA_STR = 0,
        HA_DEX = 1,
        HA_INT = 2,
    }
}
