public enum LeagueColor
{
    LEAGUE_COLOR_BLUE = 0,
    LEAGUE_COLOR_RED = 1,
}
