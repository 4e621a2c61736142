// Indexes of the value arrays: the PK mode of the unit array, the creation time of the hero's own array; the same field has the same index in every field set.
public static class EPlayerFields
{
    public const uint PLAYER_FIELD_PKMODE = 35;
    public const uint PLAYER_FIELD_CREATE_TIME = 71;
}
