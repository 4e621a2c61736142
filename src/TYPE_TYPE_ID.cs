// Object types and kind masks for ObjectDef.IS_TYPE and IS_KIND_OF; TYPE_PK is a player's fighting double (kind bit 0x2000).
public enum TYPE_TYPE_ID : uint
{
    TYPE_PK = 0x280A,
    TYPE_UNIT = (uint)ObjectDef.TYPE_MASK.UNIT,
    TYPE_PLAYER = (uint)ObjectDef.OBJECT_TYPE.TYPE_PLAYER,
}
