// Indexes of the unit value array (Unit.GetI32Value); the same field has the same index in every field set.
public static class EPlayerFields
{
    public const uint PLAYER_FIELD_PKMODE = 35;
}
