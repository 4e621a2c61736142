// Indexes of the player's own value fields (selfValueMaskObject).
public enum EntityFieldsValue
{
    CHARACTEREFV_BIAOJUEXP = 20,
}
