// The league's battle map areas as the map table's sub type gives them: 0 the main battlefield (MainView's commander button).
public enum LEAGUE_AREA_SUBTYPE
{
    AREA_CENTER = 0,
}
