/*
 * Grid item data that carries one set of NPC flags.
 */
using ZalleVik;

public class UINpcDailogItemData : UIItemData
{
    public NpcPrototype.NPCFlags flags;
}
