// Indexes of the unit value array (Unit.GetI32Value); the same field has the same index in every field set.
public enum HeroField
{
    eAttrField_IsSafeArea = 21,
    eAttrField_PLAYER_CLASS = 16,
}
