/// <summary>
/// Ways of entering the arena; PVP_RANDOM, with value 0, is the only one.
/// </summary>
public enum ArenadEnter
{
    PVP_RANDOM = 0,
}
