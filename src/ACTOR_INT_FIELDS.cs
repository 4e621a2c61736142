// Indexes of the unit value array (Unit.GetI32Value); the same field has the same index in every field set.
public enum ACTOR_INT_FIELDS
{
    ACTOR_FIELD_INT_MOUNTID = 23,
}
