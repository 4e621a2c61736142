// Object kinds for guids (see ObjectDef); a passenger is the player riding on another player's mount.
public static class EntityType
{
    public const uint ENTITY_TYPE_ACTOR_PLAYER = (uint)ObjectDef.OBJECT_TYPE.TYPE_PLAYER;
    public const int EntityType_Player = (int)ObjectDef.OBJECT_TYPE.TYPE_PLAYER;
    public const uint ENTITY_TYPE_CREATURE_TOWER = (uint)ObjectDef.OBJECT_TYPE.TYPE_CREATURE;

    public enum TypeId : uint
    {
        TYPEID_PASSENGER = (uint)ObjectDef.OBJECT_TYPE.TYPE_PLAYER,
    }
}
