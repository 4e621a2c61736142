// Map types as the map table gives them; the code itself fixes 1 (open field), 2 (dungeon), 3 (arena), 4 (town) and 5 (gang map), and the other types follow from 11.
public enum MAP_TYPE
{
    MAP_TYPE_BUILD = 5,
    MAP_TYPE_BOSS = 11,
    MAP_TYPE_WILD = 1,
    MAP_TYPE_TOWN = 4,
}
