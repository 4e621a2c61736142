// PK value is a unit value, the others are the hero's own values; the same field has the same index in every field set.
public enum HERO_VALUE_INDEX
{
    HERO_VALUE_PK_VALUE = 34,
    HERO_VALUE_CURR_EXP_OF_LEVEL = 14,
    HERO_VALUE_MAX_EXP_OF_LEVEL = 15,
    HERO_VALUE_MP = 62,
}
