// Indexes of the unit value array (faction) and of the hero's own value array (demon stone); the same field has the same index in every field set.
public enum PlayerInt
{
    PLAYER_FIELD_BATTLEFIELD_FACTION = 12,
    LEG_VALUE_INT32_DEMON_STONE = 55,
}
