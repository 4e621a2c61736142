// Object kinds for ObjectDef.IS_TYPE.
public static class ObjectType
{
    public const uint OBJECT_TYPE_UNIT = (uint)ObjectDef.TYPE_MASK.UNIT;
}
