// Map categories as the map table gives them (see MapType).
public static class MapDef
{
    public enum MAP_CATEGORY
    {
        MAPCAT_UNION_CASTLLE = 11,
        MAPCAT_UNION_COMMON = 5,
        MAPCAT_NORMAL = 1,
    }
}
