/// <summary>
/// Numeric module ids: Spell is 137, and the others are 1 to 3.
/// </summary>
public enum EModuleId
{
    Spell = 137,
    Belief = 1,
    Contribution = 2,
    Wing = 3,
}
