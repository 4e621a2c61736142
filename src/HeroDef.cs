/// <summary>
/// Enum with one member, HERO_SEX_MODEL_COUNT, set to zero.
/// </summary>
public enum HeroDef
{
    HERO_SEX_MODEL_COUNT = 0,
}
