// Kind masks for ObjectDef.IS_KIND_OF.
public enum TYPEMASKID : uint
{
    TYPEMASK_UNIT = (uint)ObjectDef.TYPE_MASK.UNIT,
}
