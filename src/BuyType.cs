public enum BuyType
{
    BUY_DIAMONDITEM = 0,
}
