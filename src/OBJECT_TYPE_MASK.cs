// Object kinds for guids (see ObjectDef).
public enum OBJECT_TYPE_MASK : uint
{
    TYPE_MASK_PLAYER = (uint)ObjectDef.OBJECT_TYPE.TYPE_PLAYER,
}
