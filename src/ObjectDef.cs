// Object guids and kinds. A guid holds its object type in the high 32 bits and the object id in the low 32. A type is a set of
// kind bits: every object has 0x2, units (players, creatures, escort carts, statues) add 0x8, and each kind adds its own bit,
// so a player is 0x80A (2058), a creature 0x100A (4106), an npc 0x4002 (16386) and a switch object 0x40002, the numbers the code uses.
public static class ObjectDef
{
    public const uint TYPE_PLAYER = (uint)OBJECT_TYPE.TYPE_PLAYER;
    // A team member's guid, as the team packet carries it.
    public const uint TYPEID_UNIT = (uint)OBJECT_TYPE.TYPE_PLAYER;

    public enum OBJECT_TYPE : uint
    {
        TYPE_NPC = 0x4002,
        TYPE_CREATURE = 0x100A,
        TYPE_TELEPORTOBJECT = 0x0012,
        TYPE_ITEM_AGENT = 0x0022,
        TYPE_MINE = 0x0042,
        TYPE_PLAYER = 0x080A,
        TYPE_OBJECT = 0x0002,
        TYPE_MINEOBJECT = 0x0082,
        TYPE_BIAOJU = 0x020A,
        TYPE_STATUE = 0x010A,
    }

    public enum TYPE_MASK : uint
    {
        ITEM = 0x0006,
        UNIT = 0x000A,
    }

    public enum GUID_HIGH : uint
    {
        HUMAN = (uint)OBJECT_TYPE.TYPE_PLAYER,
    }

    // The values index UnitDef.GameMode and go into unit value 35.
    public enum PLAYER_PK_MODE
    {
        PK_MODE_PIECE = 0,
        PK_MODE_XIAYI = 1,
        PK_MODE_BAD = 2,
    }

    // Indexes of the unit value array.
    public enum UnitField
    {
        OBJ_UINT_F_SPEED = 40,
        OBJ_UINT_CURRENT_HP = 5,
        OBJ_UINT_MAX_HP = 41,
        OBJ_INT_LEVEL = 42,
        OBJ_UINT_SIGHT_RANGE = 43,
        OBJ_UINT_BASE_ATK_RANGE = 44,
    }

    public static ulong MAKE_GUID(ulong type, ulong low)
    {
        return (type << 32) | (low & 0xFFFFFFFFUL);
    }

    public static uint GET_LOW_GUID(ulong guid)
    {
        return (uint)(guid & 0xFFFFFFFFUL);
    }

    public static uint GET_TYPE(ulong guid)
    {
        return (uint)(guid >> 32);
    }

    public static bool IS_TYPE(uint type, uint typeId)
    {
        return type == typeId;
    }

    public static bool IS_KIND_OF(uint type, uint mask)
    {
        return (type & mask) == mask;
    }
}
