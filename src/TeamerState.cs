/// <summary>
/// Team member state codes: TEAMER_STATE_REPLAY is 0 and TEAMER_STATE_NOT_REPLAY is 1.
/// </summary>
public enum TeamerState
{
    TEAMER_STATE_REPLAY = 0,
    TEAMER_STATE_NOT_REPLAY = 1,
}
