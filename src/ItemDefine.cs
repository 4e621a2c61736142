// Coin kinds of the gacha; the numbers of CurrencyType: gold coins, diamonds (blue) and bound diamonds.
public static class ItemDefine
{
    public enum E_SubCoin
    {
        E_SC_GOLD = (int)CurrencyType.eSilver,
        E_SC_BLUE = (int)CurrencyType.eGold,
        E_SC_BIND = (int)CurrencyType.eBindGold,
    }
}
