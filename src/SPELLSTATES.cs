/// <summary>
/// Spell state values; only the empty state, zero, is defined.
/// </summary>
public enum SPELLSTATES
{
    SPELL_NONE = 0,
}
