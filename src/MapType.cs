// Map types as the map table gives them; the code itself fixes 1 (open field), 2 (dungeon), 3 (arena), 4 (town) and 5 (gang map), and the other types follow from 11.
public enum MapType
{
    MAP_TYPE_PK = 11,
    MAP_TYPE_TOURNAMENT = 12,
    MAP_TYPE_VARIETY = 13,
    MAP_TYPE_GANGBATTLE = 14,
    MAP_SPECIAL = 15,
    MAP_DUNGEON = 2,
    MAP_GANG_DUNGEON = 16,
    MAPTYPE_GANGPUNISHBATTLE = 11,
    MapTypeCityWithoutSkill = 18,
    MapTypeLabour = 19,
    MapTypeGuildBattle = 20,
    MapTypeMarrige = 21,
    MapTypeMarriagePVP = 22,
}
