// Indexes of the hero's own value array (Hero.selfValueMaskObject); the same field has the same index in every field set.
public static class UpdateFields
{
    public enum EPlayerFields
    {
        PLAYER_FIELD_CREATE_TIME = 71,
    }
}
