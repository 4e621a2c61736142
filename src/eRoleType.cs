// Object kinds for guids (see ObjectDef).
public enum eRoleType : uint
{
    Npc = (uint)ObjectDef.OBJECT_TYPE.TYPE_NPC,
    Creature = (uint)ObjectDef.OBJECT_TYPE.TYPE_CREATURE,
}
