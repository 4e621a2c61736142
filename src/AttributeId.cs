// Indexes of the hero's own value array (Hero.selfValueMaskObject) that attribute-change listeners test; the same field has the same index in every field set.
public enum AttributeId
{
    ATT_MONEY_MONEY_BIND = 92,
    ATT_MONEY_MONEY_CARD = 91,
    ATT_MONEY_MONEY_NOBIND = 93,
    EA_EXPERIENCE = 14,
    EA_COPPER_MONEY = 73,
    EA_SILVER_MONEY = 74,
    EA_GOLD_MONEY = 72,
    EA_NAME = 94,
    EA_CUR_JIFEN_NUM = 95,
}
