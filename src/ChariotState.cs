/// <summary>
/// Chariot states; CHARIOT_STATE_RUN is the only one, with value 0.
/// </summary>
public enum ChariotState
{
    CHARIOT_STATE_RUN = 0,
}
