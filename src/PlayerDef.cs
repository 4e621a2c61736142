// Player constants.
public static class PlayerDef
{
    public const uint MAX_PLAYER_LEVEL = 100;
}
