// Map logic kinds (MapInfo.subType).
public static class LocationLogic
{
    public enum ELLevelSubType
    {
        EGLT_NONE = 0,
        EGLT_ESTINGSHRINE = 1,
    }
}
