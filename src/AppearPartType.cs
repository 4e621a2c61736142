/// <summary>
/// Kinds of appearance part; PART_WING, with value 0, is the only one.
/// </summary>
public enum AppearPartType
{
    PART_WING = 0,
}
