// Currencies for Hero.GetMoney; the numbers of CurrencyType.
public enum COUNTER_TYPE
{
    eSilver = (int)CurrencyType.eSilver,
    eGold_Bindded = (int)CurrencyType.eBindGold,
}
