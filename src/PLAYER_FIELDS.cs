// Indexes of the hero's own value array (Hero.selfValueMaskObject); the same field has the same index in every field set.
public enum PLAYER_FIELDS
{
    INT_ONLINE = 4,
    INT_COEFFICIENT_FIELD = 63,
    INT_COEFFICIENT_FIELD_1 = 64,
    INT_COEFFICIENT_FIELD_2 = 65,
}
