// The sides of a league battle report, numbered from 1: the result slot finds a side's commander at color - 1.
public enum LeagueColor
{
    LEAGUE_COLOR_BLUE = 1,
    LEAGUE_COLOR_RED = 2,
}
