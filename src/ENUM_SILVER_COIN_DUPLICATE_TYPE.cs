// Sub type of the silver-coin map; the member names the map, 10017.
public enum ENUM_SILVER_COIN_DUPLICATE_TYPE
{
    SILVER_COIN_MAP_TYPE_10017 = 10017,
}
