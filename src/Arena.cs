// Arena constants.
public static class Arena
{
    public const int WIN_ASYNC_ARENA_SCORE = 10;
}
