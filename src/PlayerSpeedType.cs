/// <summary>
/// Speed kinds numbered one to six, with run and swim paired with their backward counterparts.
/// </summary>
public enum PlayerSpeedType
{
    RUN = 1,
    RUNBACK,
    SWIM,
    SWIMBACK,
    WALK,
    FLY
}
