// Map sub types as the map table gives them, numbered from 1.
public enum LEAGUE_AREA_SUBTYPE
{
    AREA_CENTER = 1,
}
