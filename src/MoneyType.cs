// Currencies for Hero.GetMoney and the buy form; the numbers of CurrencyType.
public static class MoneyType
{
    public const uint MoneyType_Gold = (uint)CurrencyType.eGold;
    public const uint MONEY_DEMON_SCORE = (uint)CurrencyType.eDemonScore;
    public const uint Diamond = (uint)CurrencyType.eDiamond;
}
