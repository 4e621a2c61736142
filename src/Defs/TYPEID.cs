// Object types as a guid's high half holds them (see ObjectDef).
public enum TYPEID : uint
{
    TYPEID_CREATURE = (uint)ObjectDef.OBJECT_TYPE.TYPE_CREATURE,
    TYPEID_NPC = (uint)ObjectDef.OBJECT_TYPE.TYPE_NPC,
    TYPEID_ITEM = (uint)ObjectDef.TYPE_MASK.ITEM,
    TYPEID_GHOSTMAP_NPC = 0x4402,
}
