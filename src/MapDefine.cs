// Map type and sub type of the evil-pretend PK map (see MapType, MapSubType).
public static class MapDefine
{
    public enum EMapType
    {
        NpcFuncMap = 11,
    }

    public enum EMapSubType
    {
        EvilPretendPKMap = 1,
    }
}
