// Indexes of the hero's own value array (Hero.selfValueMaskObject) that attribute-change listeners test; the same field has the same index in every field set.
public enum HUMAN_U32_UPDATE_FIELD
{
    FIELD_U32_GANG_DINE_DONATE = 11,
    FIELD_U32_CARD_GOLD = 91,
    FIELD_U32_GOLD = 72,
    FIELD_U32_SILVER = 73,
}
