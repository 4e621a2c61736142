// Length of a fight-attribute array: the FIGHT_ATTRIBUTES ids and the fight power (ITEM_ATT_TYPE.IAT_ATTACK_POWER) after them.
public enum eFightPropType
{
    PropType_Count = (int)global::FIGHT_ATTRIBUTES.ATT_COUNT + 1,
}
