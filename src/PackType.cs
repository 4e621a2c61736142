// Item type and sub type of the blind-box gem (item prototype type and subType).
public static class PackType
{
    public enum ItemEnum
    {
        e_gem = 0,
    }

    public enum GemSubType
    {
        eBlindBox = 0,
    }
}
