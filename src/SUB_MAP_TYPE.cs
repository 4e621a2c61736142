// Map sub types as the map table gives them, numbered from 1.
public enum SUB_MAP_TYPE
{
    SUB_MAP_GANG_BUILD = 1,
}
