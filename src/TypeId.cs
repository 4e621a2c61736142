// Object kinds for ObjectDef.MAKE_GUID.
public static class TypeId
{
    public const uint TYPEID_UNIT = (uint)ObjectDef.TYPE_MASK.UNIT;
    public const uint TYPEID_OBJECT = (uint)ObjectDef.OBJECT_TYPE.TYPE_OBJECT;
}
