// Shop classes of the buy form; a class is the currency it sells for, a number of CurrencyType.
public enum ShopClass
{
    SHOP_CLASS_BINDGOLD = (int)CurrencyType.eBindGold,
}
