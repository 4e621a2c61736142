// Currencies for Hero.GetMoney; the numbers of CurrencyType.
public static class Money
{
    public static class MoneyType
    {
        public const uint SpellPoint = (uint)CurrencyType.eSpellEnergy;
        public const uint exp = (uint)CurrencyType.eExp;
    }
}
