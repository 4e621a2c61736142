// Map types as the map table gives them; the code itself fixes 1 (open field), 2 (dungeon), 3 (arena), 4 (town) and 5 (gang map), and the other types follow from 11.
public enum EMapType
{
    COMPETITION = 3,
    DUNGEONS = 2,
}
