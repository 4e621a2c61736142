// Indexes of the hero's own value array (Hero.selfValueMaskObject) that attribute-change listeners test; the same field has the same index in every field set.
public enum enumBaseAttribute
{
    CURRENCY_MONEY = 73,
    CURRENCY_BANG_CONTRIBUTION = 88,
    CURRENCY_RMB = 72,
}
