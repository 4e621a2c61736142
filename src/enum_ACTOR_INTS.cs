// Indexes of actor int fields.
public enum enum_ACTOR_INTS
{
    ACTOR_INT_HERO_TYPE = (int)UnitDef.UNIT_FIELDS_I32.UNIT_FIELD_I32_HERO_TYPE,
}
