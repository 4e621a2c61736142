// Indexes of unit value fields.
public enum IDEnumUnit
{
    UNIT_FIELD__LAST_BUS_ROLE_ID = 60,
}
