// Object kinds for ObjectDef.IS_KIND_OF.
public static class DefType
{
    public const uint TYPE_PLAYER = (uint)ObjectDef.OBJECT_TYPE.TYPE_PLAYER;
    public const uint TYPE_ITEM = (uint)ObjectDef.TYPE_MASK.ITEM;
}
