// Indexes of the unit value array (Unit.GetI32Value); the same field has the same index in every field set.
public enum HERO_PROPERTY
{
    HERO_HARD_POINT = 54,
}
