// Map types and sub types as the map table gives them (see MapType, MapSubType).
public static class SceneDef
{
    public enum Type
    {
        SUB_LEAGUE = 11,
        TYPE_SHILIANCHANG = 12,
        TYPE_LEAGUE = 13,
        TYPE_OCCUPYSTATUE = 14,
        TYPE_SMASH = 9,
        TYPE_CHAMPION = 15,
        TYPE_KILL = 16,
    }
}
