// Object kinds for ObjectDef.MAKE_GUID, as their callers look the objects up: a quest's hidden NPC, a team member.
public static class TypeId
{
    public const uint TYPEID_UNIT = (uint)ObjectDef.OBJECT_TYPE.TYPE_NPC;
    public const uint TYPEID_OBJECT = (uint)ObjectDef.OBJECT_TYPE.TYPE_PLAYER;
}
