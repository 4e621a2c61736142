// Indexes of the unit value array (Unit.GetI32Value); the same field has the same index in every field set.
public enum UNIT_FIELD_ID
{
    UNIT_FIELD_HP = 5,
    UNIT_FIELD_CLASS = 16,
    UNIT_FIELD_HP_PERCENT = 51,
    UNIT_FIELD_SHIELD = 31,
    UNIT_FIELD_MAXSHIELD = 32,
}
