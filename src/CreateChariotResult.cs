// Result codes of creating a gang chariot.
public enum CreateChariotResult
{
    CREATE_CHARIOT_SUCCESS = 0,
    CREATE_CHARIOT_NOT_ENOUGH_GOLD = 1,
    CREATE_CHARIOT_GANG_CHARIOT_MAX = 2,
    CREATE_CHARIOT_TIME_DONT_ARRIVE = 3,
}
