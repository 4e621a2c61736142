/// <summary>
/// Purchase kinds; BUY_DIAMONDITEM carries the explicit value 8.
/// </summary>
public enum BuyType
{
    BUY_DIAMONDITEM = 8,
}
