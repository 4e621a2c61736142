public enum EModuleId
{
    Spell = 0,
    Belief = 1,
    Contribution = 2,
    Wing = 3,
}
