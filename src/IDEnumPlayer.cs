// Indexes of player value fields.
public enum IDEnumPlayer
{
    PLAYER_FIELD_WINGID = 120,
}
