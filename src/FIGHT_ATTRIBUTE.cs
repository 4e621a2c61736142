// Attribute ids 16 to 18 of the hero's values; each member names its id.
public static class FIGHT_ATTRIBUTE
{
    public const uint ATTRIBUTE_18 = 18;
    public const uint ATTRIBUTE_17 = 17;
    public const uint ATTRIBUTE_16 = 16;
}
