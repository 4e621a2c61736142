// Sub types of a team map.
public enum SubMap
{
    SINGLE = 0,
    TEAM = 1,
}
