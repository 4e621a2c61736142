/// <summary>
/// Movement codes numbered one through four, so zero matches no member.
/// </summary>
public enum PlayerMoveMentType
{
    MOVE_ROOT = 1,
    MOVE_UNROOT,
    MOVE_WATER_WALK,
    MOVE_LAND_WALK,
}
