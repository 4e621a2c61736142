/// <summary>
/// Trade message kinds with explicit values 0 and 1.
/// </summary>
public enum PlayerTradeMsg
{
    MSG_TYPE_CONFIRMDOWN = 0,
    MSG_TYPE_ERRORCODE = 1,
}
