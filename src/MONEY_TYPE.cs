// Currencies for Hero.GetMoney; the numbers of CurrencyType.
public static class MONEY_TYPE
{
    public const uint MT_SILVER = (uint)CurrencyType.eSilver;
}
