// Indexes of the unit value array (Unit.GetI32Value); the same field has the same index in every field set.
public enum UnitFields
{
    MOUNTID = 23,
    MOUNTPOINT = 24,
}
