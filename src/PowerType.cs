/// <summary>
/// Power kinds numbered minus one through three, with zero meaning none.
/// </summary>
internal enum PowerType
{
    POWER_CURRENT = -1,
    POWER_NONE = 0,
    POWER_MANA,
    POWER_MORALE,
    POWER_ENEGY
}
