// Item and gang values as the gang bank tests them: bind types, item qualities (ItemPrototype.ITEM_QUALITY) and the gang right to
// delete bank items, the bag right of GANG_TITLE_AUTHORITY_TYPE typed as the GANG_TITLE_AUTHORITY mask it is tested against.
public static class GameProtocol
{
    public enum PROTO_ENUM_BOOLTYPE
    {
        PROTO_ENUM_BOOLTYPE_TRUE = 1,
    }

    public enum PROTO_ENUM_ITEM_QUALITY
    {
        PROTO_ENUM_ITEM_QUALITY_EPIC = (int)ItemPrototype.ITEM_QUALITY.IQ_PURPLE,
    }

    public static class GANG_TITLE_AUTHORITY
    {
        public const global::GANG_TITLE_AUTHORITY GTAUTHORITY_DELETE_GANG_ITEM = (global::GANG_TITLE_AUTHORITY)GANG_TITLE_AUTHORITY_TYPE.TAT_GANGBAG;
    }
}
