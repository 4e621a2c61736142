/// <summary>
/// Outcome codes for a shop action: too late or succeeded.
/// </summary>
public enum SHOP_ERR_RE
{
    ERR_TOO_LATE = 0,
    ERR_SUCCEED = 1,
}
