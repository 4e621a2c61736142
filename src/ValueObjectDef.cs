// Indexes of the unit value array, and CHANGE_TEAM_WISH of the hero's own values; the same field has the same index in every field set.
public enum ValueObjectDef
{
    A_I32_PK = 34,
    A_I32_PK_MODE = 35,
    A_I32_BATTLE_ID = 56,
    A_I32_LEVEL = 42,
    A_I32_CUR_HP = 5,
    A_I32_MAX_HP = 41,
    A_I32_CUR_ENERGY = 57,
    A_I32_MAX_ENERGY = 58,
    A_I32_BATTLE_MASK = 59,
    A_I32_CHANGE_TEAM_WISH = 60,
}
