/// <summary>
/// Two freight states: not filled (0) and filled (1).
/// </summary>
public enum FREIGHT_STATE
{
    FSS_NOT_FILL = 0,
    FSS_FILLED = 1,
}
