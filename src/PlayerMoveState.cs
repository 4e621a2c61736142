/// <summary>
/// Movement modes, free or following, valued 0 and 1.
/// </summary>
public enum PlayerMoveState
{
    MOVE_FREE = 0,
    MOVE_FOLLOW,
}
