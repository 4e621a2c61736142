// Map types as the map table gives them; the code itself fixes 1 (open field), 2 (dungeon), 3 (arena), 4 (town) and 5 (gang map), and the other types follow from 11.
public enum ENUM_MAPTYPE
{
    MAPTYPE_GANG = 5,
    MAPTYPE_ARENA = 3,
    MAPTYPE_GANG_SIEGEWAR = 11,
    MAPTYPE_CITY = 4,
    MAPTYPE_VIE = 12,
    MAPTYPE_IMPRESSION = 13,
    MAPTYPE_SILVER_COIN_MAP_TYPE = 14,
}
