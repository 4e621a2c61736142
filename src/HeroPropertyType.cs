// Indexes of the unit value array (Unit.GetI32Value); the same field has the same index in every field set.
public static class HeroPropertyType
{
    public const uint HERO_PT_CAMP = 12;
}
