// Bits of an npc prototype's NpcType.
[System.Flags]
public enum NpcType : uint
{
    NPC_TYPE_GANG_GOODS_MGR = 0x1,
}
